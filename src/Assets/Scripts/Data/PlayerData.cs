/*
 * Holds the player's saved state: coins, level progress, farm upgrades and the lists of owned
 * weapons and zombies. PlayerWeapon, PlayerZombie and FarmData each build a SimpleJSON object of
 * their fields, storing every value as a string and dates in round-trip "o" format.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class PlayerData {
	//COINS
	public int currency;

	//PROGRESS
	public PlayerLevel levelData;

	public FarmData farmData;
	public List<PlayerWeapon> weapons;
	public List<PlayerZombie> zombies;

	public PlayerData() {
		weapons = new List<PlayerWeapon>();
		zombies = new List<PlayerZombie>();
	}

	/// <summary>
	/// Reads through levelData, which the constructor leaves unset, so levelData must be assigned
	/// before this is used.
	/// </summary>
	public int level { get { return levelData.level; } }

	public void AddNewZombie(ZombieData z) {
		// Recreates the list if it became null after construction, so Add never runs on a null
		// list.
		if (zombies == null) {
			zombies = new List<PlayerZombie>();
		}
		// Stores the zombie's type as an int and flags it new; there is no duplicate check, so the
		// same type added twice gives two entries.
		zombies.Add(new PlayerZombie((int)z.type, true));
	}
}

[System.Serializable]
public class PlayerWeapon {
	public int id;
	public int useAmount;
	public int dayUses;

	public DateTime endRechargeTime;

	public bool bought;
	public bool isNew;

	public PlayerWeapon(int _id, int _useAmount, DateTime time, bool b, bool n) {
		id = _id;
		useAmount = _useAmount;
		endRechargeTime = time;
		bought = b;
		isNew = n;
	}

	public PlayerWeapon(int _id, int _useAmount, bool b, bool n) {
		id = _id;
		useAmount = _useAmount;
		// Takes the recharge end time from UnbiasedTime.Instance.Now() instead of a
		// caller-supplied value.
		endRechargeTime = UnbiasedTime.Instance.Now();
		bought = b;
		isNew = n;
	}

	public JSONNode ToJSON() {
		var node = new JSONClass();
		// Values are stored as strings, e.g. id 3 becomes "3" and true becomes "True"; dayUses is
		// not written.
		node["id"] = id.ToString();
		node["useAmount"] = useAmount.ToString();
		// The "o" format keeps date, time and kind so the value can be parsed back exactly.
		node["endtime"] = endRechargeTime.ToString("o");
		node["bought"] = bought.ToString();
		node["new"] = isNew.ToString();
		return node;
	}
}

[System.Serializable]
public class PlayerZombie {
	public int id;
	public bool isNew;

	public PlayerZombie(int _id, bool n) {
		id = _id;
		isNew = n;
	}

	public JSONNode ToJSON() {
		var node = new JSONClass();
		node["id"] = id.ToString();
		node["new"] = isNew.ToString();
		return node;
	}
}

[System.Serializable]
public class FarmData {
	public int chickenLevel;
	public int waterHoleLevel;
	public int orchardLevel;

	public bool luckyPig;

	public DateTime lastTakenDateTime;

	public FarmData(int cLevel, int whLevel, int oLevel, bool p, DateTime time) {
		chickenLevel = cLevel;
		waterHoleLevel = whLevel;
		orchardLevel = oLevel;
		luckyPig = p;
		lastTakenDateTime = time;
	}

	public JSONNode ToJSON() {
		var node = new JSONClass();
		// Uses the same "endtime" key as PlayerWeapon, here holding lastTakenDateTime.
		node["endtime"] = lastTakenDateTime.ToString("o");
		node["chicken_level"] = chickenLevel.ToString();
		node["waterhole_level"] = waterHoleLevel.ToString();
		node["orchard_level"] = orchardLevel.ToString();
		node["luckypig"] = luckyPig.ToString();
		return node;
	}
}
