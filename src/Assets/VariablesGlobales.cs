/*
 * Shared static values: a version string and a gold multiplier defaulting to 50.
 */
using UnityEngine;

public static class VariablesGlobales
{
	public static string currentVersion;
	public static int goldPerLevelMultiplier = 50;
}
