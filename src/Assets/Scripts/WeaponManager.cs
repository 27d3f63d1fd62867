/*
 * Keeps the weapon catalogue sorted by required level and answers lookups on it: by id, by unlock
 * state, a weapon for a given level, and the next weapon above the player's level. It also clears
 * a weapon's new flag once the weapon is seen. The instance persists across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponManager : MonoBehaviour 
{
	public static WeaponManager instance;

	public List<WeaponData> weapons;

	public GameObject weaponPickupPrefab;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		SortWeaponsList();
	}

	[ContextMenu("SortWeaponsList")]
	public void SortWeaponsList()
	{
		// Sorts in ascending order of requireLevel; NextWeaponAvailable relies on this order to
		// return the lowest qualifying level.
		weapons.Sort(delegate(WeaponData x, WeaponData y) {
			if(x.requireLevel > y.requireLevel)
			{
				return 1;
			}
			else if(x.requireLevel == y.requireLevel)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		});
	}

    public WeaponData GetWeaponById(int id)
    {
        return weapons.Find((WeaponData w) => {
			return w.weaponID == id;
		});
    }

	public bool IsUnlocked(int id)
	{
		return GetWeaponById(id).requireLevel <= PlayerProperties.instance.playerData.level;
	}

	//GET NEW WEAPON FOR LEVEL
	public WeaponData NewWeaponForLevel(int l)
	{
		Debug.Log("Get new weapon for level " + l);
		return weapons.Find((WeaponData w) => 
			{
				return w.requireLevel == l && w.availableInShop == true;
			});
	}

	public WeaponData NextWeaponAvailable()
	{
		WeaponData wd = null;
		// Returns the first shop weapon whose requireLevel exceeds the player's level, or null if
		// there is none.
		for (int i = 0; i < weapons.Count; i++) 
		{
			if(weapons[i].requireLevel > PlayerProperties.instance.playerData.levelData.level && weapons[i].availableInShop == true)
			{
				return weapons[i];
			}
		}

		return wd;
	}

	public void OnWeaponSeenInMarket(WeaponData wd)
	{
		// Only weapons the player owns are updated and saved; any other weapon is ignored.
		if(PlayerProperties.instance.playerData.weapons.Exists((PlayerWeapon w) => {
			return w.id == wd.weaponID;
		}))
		{
			PlayerProperties.instance.playerData.weapons.Find((PlayerWeapon w) => {
				return w.id == wd.weaponID;
			}).isNew = false;
			PlayerProperties.instance.SavePlayerData();
            MarketManager.instance.UpdateNotificationAmount();
		}
	}
}
