/*
 * Holds world dimension settings: Initialize picks a random width and derives a height that keeps
 * about the same block count, and PercentForLevel maps a level to a percent through level ranges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldSize
{
	[Header("Numero total de bloques")]
	public int blockAmount;
	[Header("Maximo de ancho")]
	public int maxWidth;
	[Header("Minimo de ancho")]
	public int minWidth;

	[Header("[Calculado] Numero de bloques de ancho")]
	public int width;

	[Header("[Calculado] Numero de bloques de largo")]
	public int height;

	[Header("Tamaño máximo de búnker")]
	public int maxBunkerSize;
	[Header("Tamaño mínimo de búnker")]
	public int minBunkerSize;

	public List<LevelSizePriority> priorityByLevel;

	public WorldSize(int w, int h)
	{
		this.width = w;
		this.height = h;
		this.minBunkerSize = 4;
		this.maxBunkerSize = 9;
		blockAmount = width * height;
	}

	public void Initialize()
	{
		// The + 1 makes maxWidth reachable. Height rounds blockAmount / w, e.g. 100 blocks with
		// width 7 gives 14, so 98 blocks in all.
		int w = UnityEngine.Random.Range (this.minWidth, this.maxWidth + 1);
		int h = Mathf.RoundToInt ((float)this.blockAmount / w);

		this.width = w;
		this.height = h;
	}

	public int PercentForLevel(int l)
	{
		// The first matching range in list order wins; 0 when none match.
		foreach (LevelSizePriority lsp in priorityByLevel) {
			if (lsp.Contains (l))
				return lsp.percent;
		}

		return 0;
	}

	public override string ToString ()
	{
		return string.Format ("[WorldSize SIZE = {0}]",this.blockAmount);
	}
}

[System.Serializable]
public class LevelSizePriority
{
	public int min;
	public int max;
	public int percent;

	public bool Contains(int level)
	{
		return (level >= min && level <= max);
	}
}
