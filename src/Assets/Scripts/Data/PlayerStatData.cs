/*
 * Serializable description of a player stat: its type, per-level values, base value and
 * multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerStatData {
	public PlayerStat statType;
	public List<PlayerStatLevel> levels;
	public float baseValue;
	public float multiplier;
}

[System.Serializable]
public class PlayerStatLevel {
	public int id;
	public float value;

	public PlayerStatLevel(int _id) {
		id = _id;
	}
}
