/*
 * Holds the authored settings for one kind of bunker obstacle as a ScriptableObject asset: name,
 * limits, height, mesh choices, rotation, particles, allowed placement and pool type. The two
 * computed properties resolve their random choices each time they are read, so repeated reads can
 * return different meshes or angles.
 */
using UnityEngine;
using System.Collections.Generic;

public class BunkerObstacleData : ScriptableObject
{
    [Header("Main properties")]
    public string obstacleName = "obstacle";

    public bool isDefault = true;

    public int maxAmount = 1;

    public int spaceAmount = 1;

    [Header("Transform settings")]
    public float height = 0.5f;

    [Header("Obstacle mesh")]
    public Mesh mesh;

    public List<Mesh> meshes;

    public GameObject prefab;

    public float angle;

    public bool randomAngle;

    public List<float> angles;

    public Mesh randomMesh
    {
        get
        {
            if (meshes != null && meshes.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any index from 0 to
                // Count-1 can be picked.
                return  meshes[Random.Range(0, meshes.Count)];
            }
            else
            {
                // With no meshes list, or an empty one, the single mesh field is returned, and
                // that may itself be null.
                return mesh;
            }

        }
    }

    public float randomAngleValue
    {
        get
        {
            // An empty or missing angles list falls back to the fixed angle even when randomAngle
            // is true.
            if (angles == null || angles.Count == 0)
            {
                return angle;
            }

            // When entries are present but randomAngle is false, the fixed angle is still returned
            // and the list is ignored.
            if (randomAngle)
            {
                return angles[Random.Range(0, angles.Count)];
            }

            return angle;
        }
    }

    [Header("Priority of obstacle")]
    public ObstaclePriority priority;

    [Header("Particles settings")]
    public bool hasParticles;
    public string particlesName;
    public Vector3 particlesOffset;

    /// <summary>
    /// position is a BunkerObstaclePosition value tagged with BitMask, so it can hold several flags
    /// at once.
    /// </summary>
    [Header("Obstacle position")]
    [BitMask(typeof(BunkerObstaclePosition))]
    public BunkerObstaclePosition position;

    public PoolItemType poolType;

    public int obstacleID;

    public bool containsGold;
}
