/*
 * Drives the pre-level start screen and the helicopter that carries the player in and out.
 * Initialize builds a weapon carousel: a "no weapon" entry first, then each shop weapon the player
 * owns data for and has either reached the level for or bought. It also builds quest target
 * widgets that depend on the level type, and slides in the banners. OnShowWindow refreshes every
 * carousel item and centres on the last available one. OnStartLevel saves the chosen weapon,
 * starts its recharge timer and calls the helicopter in. ShowHelicopterAnimation,
 * OnHelicopterFinishedArrive and OnHelicopterFinishedFly form a chain through Invoke callbacks
 * timed to the clip lengths. An arrival in a level triggers the departure straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class StartLevelManager : BaseWindow
{
	/// <summary>
	/// Singleton reference, assigned in Awake; StartWeaponUIItem reaches the selection and repair
	/// label through it.
	/// </summary>
	public static StartLevelManager instance;
	public GameObject select_weapon_ui_prefab;
	public GameObject zombie_quest_ui_prefab;
	public GameObject gold_ui_prefab;
	public GameObject survivor_quest_ui_prefab;

	public CanvasGroup cloudsCanvas;

	public GameObject helicopterParent;
	public Animation helicopter;
	public Animation deiverAnim;
	public Transform layout;
	public Transform questTargetsLayout;
	public Text startDayTxt;
	
	public List<StartWeaponUIItem> items;
	public List<ZombieQuestUIItem> zombie_items;
	public List<SurvivorQuestUIItem> survivor_items;
	public HorizontalScrollSnap scroll;
	/// <summary>
	/// Null means the player starts without a weapon.
	/// </summary>
	public WeaponData startWeaponSelected;
	public Text questDescriptionTxt;
	public GameObject playButton;
	public GameObject repairButton;
	public Text repairPriceLabel;
	public Text questTitleTxt;
	public Text goldAmountTxt;
	
	public GameObject clouds;
	public GameObject cloudsPlane;
	public Material cloudsPlaneMat;

	public RectTransform startBanner;
	public RectTransform weaponsBanner;
	public GameObject backButton;

	private void Awake()
	{
		instance = this;
		startWeaponSelected = null;
		InitClouds();
	}

	/// <summary>
	/// The no-weapon item is added first, so it is index 0 of items and the first child of layout.
	/// </summary>
	public void Initialize()
	{
		items = new List<StartWeaponUIItem>();
		zombie_items = new List<ZombieQuestUIItem>();
		//Creo sin arma
		items.Add(CreateStartWeaponUIItem());
		//Instancio UI de disponibles...
		foreach (WeaponData w in WeaponManager.instance.weapons)
		{
			if (w.availableInShop)
			{
				// Weapons with no player record are skipped before the level or bought check reads
				// that record.
				if (PlayerProperties.instance.GetPlayerWeaponData(w.weaponID) == null) continue;
				PlayerWeapon pw = PlayerProperties.instance.GetPlayerWeaponData(w.weaponID);
				if (w.requireLevel <= PlayerProperties.instance.playerData.level || pw.bought)
				{
					StartWeaponUIItem item = CreateStartWeaponUIItem(w);
					items.Add(item);
				}
			}
		}

		if(LevelManager.instance.GetLevelData().levelType == LevelType.ZOMBIEKILL)
		{
			foreach (LevelEditorZombie lez in LevelManager.instance.GetLevelData().zombies)
			{
				if(lez.questAmount > 0)
				{
					zombie_items.Add(CreateQuestZombieUIItem(lez));
				}
			}
		} else if(LevelManager.instance.GetLevelData().levelType == LevelType.RESCUE)
		{
			survivor_items.Add(CreateQuestSurvivorUIItem(SurvivorManager.instance.current_survivor));
		} else
		{
			CreateStartGoldUIItem(WorldGenerator.instance.totalGoldPickUpsAmount);
		}

		//Muestra la UI selecciona arma
		weaponsBanner.gameObject.SetActive(true);
		// Each banner starts one screen width plus 100 pixels off the left edge and slides to x =
		// 0 in 0.2 seconds after a 0.2 second delay.
		weaponsBanner.anchoredPosition = new Vector2(-Screen.width - 100, weaponsBanner.anchoredPosition.y);
		weaponsBanner.DOAnchorPosX(0, 0.2f).SetDelay(0.2f);

		//Muestra el banner de comenzar
		startBanner.gameObject.SetActive(true);
		startBanner.anchoredPosition = new Vector2(-Screen.width - 100, startBanner.anchoredPosition.y);
		startBanner.DOAnchorPosX(0, 0.2f).SetDelay(0.2f);
	}

	public void InitClouds()
	{
		cloudsPlaneMat.DOFade(1, 0.1f);
		clouds.GetComponent<Animation>().Play();
		clouds.SetActive(true);
		cloudsPlane.SetActive(true);
	}

	/// <summary>
	/// After a 2 second pause the helicopter arrives and the camera starts; one second later the
	/// money and life widgets appear.
	/// </summary>
	public IEnumerator StartMenu()
	{
		yield return new WaitForSeconds(2);
		ShowHelicopterAnimation(true);
		CameraBehaviour.instance.StartGame();

		yield return new WaitForSeconds(1);
		UIController.instance.ui_widgets[(int)UIWidgets.MONEY].Show();

		UIController.instance.ui_widgets[(int)UIWidgets.LIFE_INFO].Show();
	}

	/// <summary>
	/// The cloud plane fades out and the clouds move to z = -60 over 2 seconds. Both objects are
	/// deactivated only after that wait, so the fade can be seen.
	/// </summary>
	public IEnumerator HideClouds()
	{
		cloudsPlaneMat.DOFade(0, 2);
		clouds.GetComponent<Animation>().Stop();
		clouds.transform.DOMoveZ(-60, 2);
		yield return new WaitForSeconds(2);
		cloudsPlane.SetActive(false);
		clouds.SetActive(false);
	}

	/// <summary>
	/// Assumes the scroll's page index matches the child order under layout. The centred item
	/// becomes the selection, and the play or repair button is shown depending on whether the item
	/// is available.
	/// </summary>
	public void OnChangedCenteredItem()
	{
		StartWeaponUIItem item = layout.GetChild(scroll.CurrentPage).GetComponent<StartWeaponUIItem>();
		OnSelectStartWeapon(item);
		item.OnCentered();
		if(item.available)
		{
			playButton.SetActive(true);
			repairButton.SetActive(false);
		} else
		{
			playButton.SetActive(false);
			repairButton.SetActive(true);
		}
	}

	public StartGoldUIItem CreateStartGoldUIItem(int amount)
	{
		StartGoldUIItem sgi = Instantiate(gold_ui_prefab, questTargetsLayout).gameObject.GetComponent<StartGoldUIItem>();
		sgi.Initialize(amount);
		return sgi;
	}

	public StartWeaponUIItem CreateStartWeaponUIItem(WeaponData d = null)
	{
		StartWeaponUIItem item = Instantiate(select_weapon_ui_prefab, layout).gameObject.GetComponent<StartWeaponUIItem>();
		item.Initialize(d);
		return item;
	}

	public ZombieQuestUIItem CreateQuestZombieUIItem(LevelEditorZombie d)
	{
		ZombieQuestUIItem item = Instantiate(zombie_quest_ui_prefab, questTargetsLayout).gameObject.GetComponent<ZombieQuestUIItem>();
		item.Initialize(d);
		return item;

	}

	public SurvivorQuestUIItem CreateQuestSurvivorUIItem(SurvivorBehaviour s)
	{
		SurvivorQuestUIItem item = Instantiate(survivor_quest_ui_prefab, questTargetsLayout).gameObject.GetComponent<SurvivorQuestUIItem>();
		item.Initialize();
		return item;
	}

	public void OnNewWeaponBought(WeaponData data)
	{
		items.Add(CreateStartWeaponUIItem(data));
	}

	/// <summary>
	/// Each item's state is refreshed before centring, so the availability used to pick the centre
	/// is current. Quest types with no case here leave the description text unchanged.
	/// </summary>
	public override void OnShowWindow()
	{
		backButton.SetActive(true);
		window.SetActive(true);

		helicopter.Play("idle_fly");

		AudioManager.instance.PlaySound("slash");

		UIController.instance.ui_widgets[(int)UIWidgets.MONEY].Show();
		UIController.instance.ui_widgets[(int)UIWidgets.DIAMOND].Show();

		foreach (StartWeaponUIItem item in items)
		{
			item.UpdateState();
		}
		CenterOnLastAvailableWeapon();

		switch (GameManager.instance.currentLvlType)
		{
			case QuestType.COLLECT_ADN:
				questDescriptionTxt.text = LocalizationManager.GetTranslation("text_inicio_mision_adn");
				break;
			case QuestType.COLLECT_GOLD:
				questDescriptionTxt.text = LocalizationManager.GetTranslation("text_inicio_mision_oro");
				break;
			case QuestType.RESCUE_BLACKSMITH:
				questDescriptionTxt.text = LocalizationManager.GetTranslation("text_inicio_mision_res_h");
				break;
			case QuestType.RESCUE_FARMER:
				questDescriptionTxt.text = LocalizationManager.GetTranslation("text_inicio_mision_res_g");
				break;
			case QuestType.RESCUE_SCIENTIST:
				questDescriptionTxt.text = LocalizationManager.GetTranslation("text_inicio_mision_res_s");
				break;
		}
	}

	public override void OnShowWindowFinished()
	{
		
	}

	/// <summary>
	/// Walks backwards and stops at index 1, so the no-weapon item at index 0 is never picked here.
	/// If no weapon is available, neither the starting screen nor the selection changes.
	/// </summary>
	public void CenterOnLastAvailableWeapon()
	{
		for(int i = items.Count - 1; i > 0; i--)
		{
			if(items[i].available)
			{
				scroll.StartingScreen = items[i].transform.GetSiblingIndex();
				OnSelectStartWeapon(items[i]);
				break;
			}
		}
	}

	public void OnSelectedWeaponAvailable()
	{
		playButton.SetActive(true);
		repairButton.SetActive(false);
	}

	/// <summary>
	/// The window is deactivated only when the weapons banner finishes its slide off to the right,
	/// 0.5 seconds after the call (0.2 delay plus 0.3 duration).
	/// </summary>
	public override void OnHideWindow()
	{
		backButton.SetActive(false);
		UIController.instance.ui_widgets[(int)UIWidgets.MONEY].Show(false);
		UIController.instance.ui_widgets[(int)UIWidgets.DIAMOND].Show(false);

		weaponsBanner.DOAnchorPosX(Screen.width + 100, 0.3f).SetDelay(0.2f).OnComplete(OnFinishHide);
		startBanner.DOAnchorPosX(Screen.width + 100, 0.3f);
	}

	public void OnFinishHide()
	{
		window.SetActive(false);
	}

	/// <summary>
	/// Repair sets the recharge end to now, which makes the weapon usable at once, and charges the
	/// repairPrice that StartWeaponUIItem last computed. If the player cannot afford it, the
	/// purchase window opens instead.
	/// </summary>
	public void OnClickRepair() {
		if (PlayerProperties.instance.playerData.currency >= startWeaponSelected.repairPrice) {
			PlayerWeapon pw = PlayerProperties.instance.GetPlayerWeaponData(startWeaponSelected.weaponID);
			pw.endRechargeTime = UnbiasedTime.Instance.Now();
			PlayerProperties.instance.OnSpendCurrency(startWeaponSelected.repairPrice);
			playButton.SetActive(true);
			repairButton.SetActive(false);
		}
		else {
			IapsWindowController.instance.ShowWindow();
		}
	}

	public void OnClickBackToMenu()
	{
		GameManager.instance.worldType = WorldType.BASE;
		SceneLoader.instance.LoadScene((int)SceneType.BASE);
	}

	/// <summary>
	/// The recharge period in seconds is the weapon's rechargeTime minus the blacksmith reduction
	/// for the player's rescue level. For example, 300 minus 60 gives a TimeSpan of 240 seconds, so
	/// the weapon unlocks four minutes from now.
	/// </summary>
	public void OnStartLevel()
	{
		OnHideWindow();
		PlayerProperties.instance.startSelectedWeapon = startWeaponSelected;
		GameManager.instance.OnStartGame();
		ShowHelicopterAnimation(true);
		if (PlayerProperties.instance.startSelectedWeapon != null) {
			PlayerWeapon pw = PlayerProperties.instance.GetPlayerWeaponData(PlayerProperties.instance.startSelectedWeapon.weaponID);
			pw.endRechargeTime = UnbiasedTime.Instance.Now() + new TimeSpan(0, 0, PlayerProperties.instance.startSelectedWeapon.rechargeTime - GameManager.instance.blacksmithTimes[PlayerProperties.instance.playerData.levelData.rescueBlacksmithLevel]);
			PlayerProperties.instance.SavePlayerData();
		}
	}

	/// <summary>
	/// With arrive true the clouds clear and the helicopter is placed at the menu spot or beside
	/// the level's start point. In a level that spot is one cell further along the grid by (0, 1),
	/// raised 1 and shifted left 1.5. OnHelicopterFinishedArrive is then scheduled for the length
	/// of the arrive clip. With arrive false the helicopter departs and OnHelicopterFinishedFly is
	/// scheduled the same way.
	/// </summary>
	public void ShowHelicopterAnimation(bool arrive)
	{
		helicopterParent.gameObject.SetActive(true);
		if (arrive)
		{
			StartCoroutine("HideClouds");
			if(GameManager.instance.worldType == WorldType.BASE)
			{
				MusicManager.instance.PlayMusic(MusicScene.MENU, true);
				helicopterParent.transform.position = MenuManager.instance.helicopterPosition.position;
				PlayHelicopterAnimation("idle_fly", true);
			} else
			{
				MusicManager.instance.PlayMusic(MusicScene.GAME, true, 0.15f);
				PlayHelicopterAnimation("idle_fly", true, true);
				Block block = GridUtilities.GetBlockWithOperation(WorldGenerator.instance.startPointBlock, new Vector2(0, 1));
				helicopterParent.transform.position = block.transform.position + Vector3.up * 1 + Vector3.left * 1.5f;
			}
			
			helicopterParent.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("helicopter_arrive_animation");
			Invoke("OnHelicopterFinishedArrive", helicopterParent.transform.GetChild(0).gameObject.GetComponent<Animation>()["helicopter_arrive_animation"].length);
		}
		else
		{
			// In the base, a character standing on a block walks quickly to cell [2, 16] and
			// shrinks to nothing after 0.95 seconds. If the character has no block, any pending
			// arrival callback is cancelled.
			if (GameManager.instance.worldType == WorldType.BASE && CrossyController.instance != null) {
				if (CrossyController.instance.currentBlock != null) {
					CrossyController.instance.walkBehaviour.stepDuration = 0.15f;
					CrossyController.instance.OnSelectBlockTarget(WorldGenerator.instance.grid[2, 16]);
					CrossyController.instance.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.95f);
				}
				else {
					CancelInvoke("OnHelicopterFinishedArrive");
				}
				deiverAnim.Play("enter");
			}
			PlayHelicopterAnimation("start_fly", true, true);
			PlayHelicopterAnimation("idle_fly", true, true);
			helicopterParent.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("helicopter_start_fly_animation");
			Invoke("OnHelicopterFinishedFly", helicopterParent.transform.GetChild(0).gameObject.GetComponent<Animation>()["helicopter_start_fly_animation"].length);
		}
	}

	/// <summary>
	/// Playing resets the clip to its start at normal speed and either plays it now or queues it.
	/// Not playing sets the speed to 0 and plays from time 0, which holds the clip frozen on its
	/// first frame.
	/// </summary>
	public void PlayHelicopterAnimation(string animName, bool play, bool queued = false)
	{
		if (play)
		{
			helicopter[animName].speed = 1;
			helicopter[animName].normalizedTime = 0;
			if (queued)
			{
				helicopter.PlayQueued(animName);
			}
			else
			{
				helicopter.Play(animName);
			}
		}
		else
		{
			helicopter[animName].speed = 0;
			helicopter[animName].normalizedTime = 0;
			helicopter.Play(animName);
		}
	}

	/// <summary>
	/// In a level that is not completed, the helicopter parks at the heliport centre facing 180
	/// degrees. For example, originX 10 and width 4 give x = 10 + 2 - 0.5 = 11.5 at height 1.75. In
	/// every other case it is hidden.
	/// </summary>
	public void OnHelicopterFinishedFly()
	{
		if (GameManager.instance.worldType != WorldType.BASE)
		{
			helicopterParent.transform.GetChild(0).gameObject.GetComponent<Animation>().Stop("helicopter_start_fly_animation");
			helicopterParent.transform.GetChild(0).transform.localPosition = Vector3.zero;
			PlayHelicopterAnimation("start_fly", false);

			if (GameManager.instance.state != GameManager.GameState.Completed)
			{
				Vector3 heliportPos = new Vector3(WorldGenerator.instance.heliportZone.originX + WorldGenerator.instance.heliportZone.width / 2f - 0.5f, 1.75f,
					WorldGenerator.instance.heliportZone.originZ + WorldGenerator.instance.heliportZone.height / 2f);
				helicopterParent.transform.position = heliportPos;
				helicopterParent.transform.eulerAngles = new Vector3(0, 180, 0);
			} else
			{
				helicopterParent.gameObject.SetActive(false);
			}
		}
		else
		{
			helicopterParent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The player is initialized in both worlds. In a level, zombies and survivors start and the
	/// helicopter leaves at once, and OnGameReadyToPlay runs last. In the base, a won non-tutorial
	/// level brings in the rescued character after 1 second, and lastResult is cleared so this
	/// happens only once.
	/// </summary>
	public void OnHelicopterFinishedArrive()
	{
		CrossyController.instance.Initialize();

		if (GameManager.instance.worldType != WorldType.BASE)
		{
			CameraBehaviour.instance.canMove = true;
			ZombiesManager.instance.OnStartGame();
			SurvivorManager.instance.OnStartGame();
			PlayHelicopterAnimation("finish_fly", true);
			instance.ShowHelicopterAnimation(false);
		}
		else
		{
			PlayHelicopterAnimation("finish_fly", true);
			deiverAnim.Play("exit");

			if(!TutorialController.instance.tutorial_enabled && GameManager.instance.lastResult == LevelResult.WIN)
			{
				Invoke("OnAppearRescuedCharacter", 1);
			}
			GameManager.instance.lastResult = LevelResult.NONE;
		}

		if(TutorialController.instance.tutorial_enabled && TutorialController.instance.tutorialPlayerData.step == 0)
		{
			TutorialController.instance.OnCharacterArrived();
		}
		if (GameManager.instance.worldType != WorldType.BASE)
		{
			GameManager.instance.OnGameReadyToPlay();
		}
	}

	/// <summary>
	/// Each rescue quest type spawns its survivor at a fixed menu grid cell and sends it to its
	/// menu placement.
	/// </summary>
	public void OnAppearRescuedCharacter()
	{
		if(GameManager.instance.lastLevelType == QuestType.RESCUE_BLACKSMITH)
		{
			SurvivorBehaviour s = SurvivorManager.instance.CreateSurvivor(MenuManager.instance.grid[4, 16], true);
			s.MoveToMenuPlacement();
		} else if (GameManager.instance.lastLevelType == QuestType.RESCUE_FARMER)
		{
			SurvivorBehaviour s = SurvivorManager.instance.CreateSurvivor(MenuManager.instance.grid[4, 18], true);
			s.MoveToMenuPlacement();
		} else if (GameManager.instance.lastLevelType == QuestType.RESCUE_SCIENTIST)
		{
			SurvivorBehaviour s = SurvivorManager.instance.CreateSurvivor(MenuManager.instance.grid[4, 18], true);
			s.MoveToMenuPlacement();
		}
	}

	public bool OnSelectStartWeapon(StartWeaponUIItem item)
	{
		startWeaponSelected = item.data;
		return true;
	}

	/// <summary>
	/// Clears the selection only when the cancelled item's weapon is the one currently selected.
	/// </summary>
	public void OnCancelItem(StartWeaponUIItem item)
	{
		if (startWeaponSelected == item.data)
		{
			Debug.Log("Canceled weapon");
			startWeaponSelected = null;
		}
	}
}
