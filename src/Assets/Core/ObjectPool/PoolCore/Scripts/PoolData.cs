/*
 * Component that records which PoolItemType an object was spawned as.
 */
using UnityEngine;

public class PoolData : MonoBehaviour
{
    public PoolItemType type;
}
