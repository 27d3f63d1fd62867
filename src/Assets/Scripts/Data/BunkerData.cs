/*
 * Holds the meshes, door prefab and obstacle list for one bunker type. GetBunkerObstacle picks a
 * random obstacle of the requested priority, or a random one from the whole list when none has it.
 * GetRoofForHeight returns the first roof with that height, or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class BunkerData : ScriptableObject
{
    public float bunkerHeight = 0.15f;

    [Header("Tipo del búnker")]
    [BitMask(typeof(BunkerType))]
    public BunkerType bunkerType;

    /// <summary>
    /// Bunker_Wall_Block reads indices 0 and 1 of walls and corners, so each of these lists needs
    /// at least two meshes.
    /// </summary>
    public List<Mesh> walls;
    public List<Mesh> corners;
    public List<Mesh> floors;
    public List<BunkerRoof> roofs;
    public List<Mesh> details;

    public GameObject doorPrefab;
    public List<BunkerObstacleData> obstacles;

    public BunkerObstacleData GetBunkerObstacle(ObstaclePriority p)
    {
        var filter = obstacles.FindAll(o => o.priority == p);

        if (filter == null || filter.Count == 0)
        {
            return obstacles[Random.Range(0, obstacles.Count)];
        }

        return filter[Random.Range(0, filter.Count)];
    }

    public BunkerRoof GetRoofForHeight(int h)
    {
        return roofs.Find(r => r.height == h);
    }
}

[System.Serializable]
public class BunkerRoof
{
    public int height;
    public Mesh roof;
}
