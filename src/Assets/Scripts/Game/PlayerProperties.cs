/*
 * Owns the player's saved progress and per-level state. Awake loads playerData from PlayerPrefs,
 * or builds and saves a new player. Currency changes, completed levels and losses each write it
 * back as one JSON string. Life total and move speed come from stat data scaled by
 * playerData.level. During a level the class tracks lives, weapon uses and pickups, and pushes
 * each change to CrossyController and UIController.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class PlayerProperties : MonoBehaviour {

	public static PlayerProperties instance;

	const string saveKey = "player";

	public PlayerData playerData;

	public AttackMode attackState;

	public int lifes;
	public int currentStepAmount;

	public WeaponData startSelectedWeapon;

	/// <summary>
	/// Rounded to the nearest whole number because lives are counted in integers.
	/// </summary>
	public int totalLife {
		get { return Mathf.RoundToInt(StatValue(PlayerStat.LIFE)); }
	}

	public float moveSpeed {
		get { return StatValue(PlayerStat.SPEED); }
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		LoadPlayerData();
	}

	float StatValue(PlayerStat type) {
		PlayerStatData data = PlayerLevelManager.instance.GetStatData(type);
		// Stats grow linearly with level: baseValue 100 with multiplier 10 at level 3 gives 130.
		return data.baseValue + data.multiplier * playerData.level;
	}

	public void UpdateUI() {
		UIController.instance.UpdateCurrency(playerData.currency);
		UIController.instance.UpdateDays(playerData.level);
	}

	/// <summary>
	/// Each currency change is saved at once and shown in the UI.
	/// </summary>
	public void OnAddCurrency(int amount) {
		playerData.currency += amount;
		SavePlayerData();
		UpdateUI();
	}

	public void OnSpendCurrency(int amount) {
		playerData.currency -= amount;
		SavePlayerData();
		UpdateUI();
	}

	public PlayerWeapon GetPlayerWeaponData(int id) {
		return playerData.weapons.Find(w => w.id == id);
	}

	public void OnStartLevel() {
		// Every level starts at full life with attacks enabled.
		lifes = totalLife;
		attackState = AttackMode.Enabled;
		CrossyController.instance.UpdateLife(totalLife);

		// Without a preset starting weapon, the minimum weapon is equipped. A preset weapon first
		// has its owned use count reset to the asset's useAmount.
		WeaponData weapon = startSelectedWeapon != null ? startSelectedWeapon : CrossyController.instance.minWeapon;
		if (startSelectedWeapon != null) {
			GetPlayerWeaponData(weapon.weaponID).useAmount = weapon.useAmount;
		}
		CrossyController.instance.OnSelectWeapon(weapon);
	}

	public void OnCompleteLevel() {
		QuestType type = GameManager.instance.currentLvlType;
		playerData.levelData.OnCompleteLevel(type);

		if (type == QuestType.COLLECT_ADN) {
			//New day: its weapon and its zombie
			int day = playerData.level;
			WeaponData w = WeaponManager.instance.NewWeaponForLevel(day);
			// The player's level is read after levelData records the completion. A weapon the
			// player already owns is not added a second time.
			if (w != null && GetPlayerWeaponData(w.weaponID) == null) {
				playerData.weapons.Add(new PlayerWeapon(w.weaponID, w.useAmount, false, true));
			}
			if (ZombiesManager.instance.NewZombieForLevel(day)) {
				playerData.AddNewZombie(ZombiesManager.instance.zombies.Find(z => z.level == day));
			}
		}

		SavePlayerData();
	}

	public void OnLost() {
		SavePlayerData();
	}

	/// <summary>
	/// A floor weapon the player has never owned is added with zero uses before being filled.
	/// </summary>
	public void OnFillWeapon(FloorWeapon w) {
		PlayerWeapon pw = GetPlayerWeaponData(w.weaponID);
		if (pw == null) {
			pw = new PlayerWeapon(w.weaponID, 0, false, false);
			playerData.weapons.Add(pw);
		}

		// Picking up the equipped weapon adds to its uses and refreshes the bullet count: 3 left
		// plus 5 gives 8. For any other weapon the count is replaced, so 3 becomes 5, and the UI
		// is left alone.
		if (CrossyController.instance.selectedWeapon.weaponID == w.weaponID) {
			//Reload
			pw.useAmount += w.useAmount;
			UIController.instance.UpdateBulletsUI(pw.useAmount);
		} else {
			pw.useAmount = w.useAmount;
		}
	}

	public void OnUseWeapon(WeaponData w) {
		//The starting weapon never breaks
		if (w.weaponID == CrossyController.instance.minWeapon.weaponID) return;

		PlayerWeapon pw = GetPlayerWeaponData(w.weaponID);
		// Takes one use, floored at zero. Reaching zero tells CrossyController that the weapon is
		// spent.
		pw.useAmount = Mathf.Max(pw.useAmount - 1, 0);
		UIController.instance.UpdateBulletsUI(pw.useAmount);

		if (pw.useAmount == 0) {
			CrossyController.instance.OnCurrentWeaponFinished();
		}
	}

	public void OnFoundResource(ResourceType type, int amount) {
		switch (type) {
			case ResourceType.LIFES:
				// Clamps lives to 0..totalLife and passes the actual change, negated, to
				// OnLoseLifePoints. With 3 of 5 lives, +4 gives 5, so it receives -2.
				int before = lifes;
				lifes = Mathf.Clamp(lifes + amount, 0, totalLife);
				CrossyController.instance.life.OnLoseLifePoints(before - lifes);
				break;
			case ResourceType.TIME:
				// Time pickups extend the remaining time with no cap. The UI rounds it up, so 12.2
				// seconds shows as 13.
				TimeManager.instance.leftTime += amount;
				UIController.instance.UpdateTime(Mathf.CeilToInt(TimeManager.instance.leftTime));
				break;
		}
	}

	/// <summary>
	/// Writes currency as a string, then level and farm data plus weapon and zombie arrays, all
	/// under the player key. Lives and the equipped weapon are not part of the save.
	/// </summary>
	public void SavePlayerData() {
		var node = new JSONClass();
		node["currency"] = playerData.currency.ToString();
		node["level"] = playerData.levelData.ToJSON();
		node["farm"] = playerData.farmData.ToJSON();

		var weapons = new JSONArray();
		foreach (PlayerWeapon w in playerData.weapons) {
			weapons.Add(w.ToJSON());
		}
		node["weapons"] = weapons;

		var zombies = new JSONArray();
		foreach (PlayerZombie z in playerData.zombies) {
			zombies.Add(z.ToJSON());
		}
		node["zombies"] = zombies;

		PlayerPrefs.SetString(saveKey, node.ToString());
	}

	public void LoadPlayerData() {
		playerData = new PlayerData();

		if (!PlayerPrefs.HasKey(saveKey)) {
			//New player: owns the starting weapon
			playerData.levelData = new PlayerLevel();
			// A new farm starts with zero levels, no lucky pig and the current UnbiasedTime.
			playerData.farmData = new FarmData(0, 0, 0, false, UnbiasedTime.Instance.Now());
			playerData.weapons.Add(new PlayerWeapon(0, 0, true, false));
			// Saving at once means the next load takes the parsing path.
			SavePlayerData();
			return;
		}

		// Reads back the keys SavePlayerData writes. Each weapon entry must also carry id,
		// useAmount, endtime, bought and new fields.
		JSONNode node = JSON.Parse(PlayerPrefs.GetString(saveKey));
		playerData.currency = node["currency"].AsInt;
		playerData.levelData = new PlayerLevel(node["level"]);

		JSONNode farm = node["farm"];
		playerData.farmData = new FarmData(farm["chicken_level"].AsInt, farm["waterhole_level"].AsInt, farm["orchard_level"].AsInt,
			farm["luckypig"].AsBool, DateTime.Parse(farm["endtime"]));

		foreach (JSONNode w in node["weapons"].AsArray) {
			playerData.weapons.Add(new PlayerWeapon(w["id"].AsInt, w["useAmount"].AsInt, DateTime.Parse(w["endtime"]), w["bought"].AsBool, w["new"].AsBool));
		}
		foreach (JSONNode z in node["zombies"].AsArray) {
			playerData.zombies.Add(new PlayerZombie(z["id"].AsInt, z["new"].AsBool));
		}
	}
}
