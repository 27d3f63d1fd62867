/*
 * Weapon kinds and a ScriptableObject asset holding one weapon's data: identity and icons, how its
 * mesh sits in the player's hand, attack values and shop settings. WeaponType has only two
 * distinct values, because BODY and Body are aliases of Melee. PlayerProperties matches owned
 * weapons to these assets by weaponID.
 */
using UnityEngine;

public enum WeaponType
{
    Melee,
    BODY = Melee,
    Body = Melee,
    Distance
}

public class WeaponData : ScriptableObject
{
    public int weaponID;
    public string keyName;
    public string keyDesc;
    public Sprite icon;
    public Sprite smallIcon;

    [Header("Malla en la mano del jugador")]
    public Mesh weaponMesh;
    public Vector3 positionOffset;
    public Vector3 rotation;
    public float weaponScaler = 1f;

    [Header("Ataque")]
    public WeaponType weaponType;
    public int force;
    public int armor;
    public float attackRate;
    public float attackDistance;
    public int useAmount;
    public GameObject bulletPrefab;
    public GameObject effectPrefab;
    public float effectYOffset;
    public float effectZOffset;
    public string attackAnimationEffect;
    public string sound;

    [Header("Tienda")]
    public int requireLevel;
    public int weaponLevel;
    public bool availableInShop;
    public bool iap;
    public string bundleName;
    public int rechargeTime;
    public int repairPrice;
}
