/*
 * Creates scene objects by PoolItemType. Spawn takes the first prefab entry whose type matches,
 * instantiates a new copy at the given pose and returns its PoolData, adding one if missing and
 * tagging it with that type.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeplerPool : MonoBehaviour
{
    public static KeplerPool instance;

    [System.Serializable]
    public class PoolPrefab
    {
        public PoolItemType type;
        public GameObject prefab;
    }

    //Un prefab por tipo, se asignan en la escena
    public List<PoolPrefab> prefabs;

    void Awake()
    {
        instance = this;
    }

    public PoolData Spawn(PoolItemType type, Vector3 position, Quaternion rotation)
    {
        PoolPrefab item = prefabs.Find(p => p.type == type);
        GameObject go = Instantiate(item.prefab, position, rotation);

        PoolData data = go.GetComponent<PoolData>();
        if (data == null)
        {
            data = go.AddComponent<PoolData>();
        }
        data.type = type;
        return data;
    }
}
