/*
 * Zombie kinds and a ScriptableObject asset for one zombie: prefab, unlock level, text keys, look
 * and combat attributes. PlayerProperties finds the zombie unlocked on a new day by matching
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ZombieType
{
    _PALETO,
    GRANJERO,
    ESQUELETOS_ARQUEROS,
    MJ
}

public class ZombieData : ScriptableObject
{
    public ZombieType type;
    public GameObject prefab;
    public int level;
    public string keyName;
    public string descriptionKey;
    public Sprite icon;
    public Mesh mesh;
    public List<Mesh> zombie_addons;

    [Header("Atributos")]
    public int life;
    public int attackForce;
    public float attackSpeed;
    public int attackDistance;
    public float moveSpeed;
    public float seeDistance;
    public string effectAnimationName;
}
