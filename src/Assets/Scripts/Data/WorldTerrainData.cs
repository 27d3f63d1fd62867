/*
 * Asset holding lists of bunker data and bunker obstacle data.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldTerrainData : ScriptableObject
{
    public List<BunkerData> bunkers;

    public List<BunkerObstacleData> obstacles;
}
