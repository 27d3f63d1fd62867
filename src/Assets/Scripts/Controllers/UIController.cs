/*
 * Runs the game's HUD through one static instance. It spawns prefabs for hearts, pickups, attack
 * effects and floating messages, writes counters into text fields, and animates them with DOTween.
 * Quest HUDs are built per level type by OnCreateQuestTargetHUDs. While the game state is Playing,
 * the UIBehaviour coroutine moves them every frame, projecting world points through Camera.main to
 * the viewport and back through uiCamera; OnCompleteLevel stops it by name and hides them.
 * WidgetUI panels slide between startPos and endPos, shown by ShowUIByCurrentGameState and hidden
 * by HideAllEnabledUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A serialized slide-in panel; enabled records whether it was last sent to endPos, and the other
/// fields decide when ShowUIByCurrentGameState may send it there.
/// </summary>
[Serializable]
public class WidgetUI
{
    /// <summary>
    /// Read as a mask: the widget matches when every bit of the current game state is set here, so
    /// a mask of two states A|B matches while the state is A or B.
    /// </summary>
    [BitMask(typeof(GameManager.GameState))]
    public GameManager.GameState state;
    public GameObject ui;
    /// <summary>
    /// Only consulted for automatic widgets while the tutorial is on; false keeps the widget hidden
    /// during it.
    /// </summary>
    public bool enabled_in_tutorial;
    public bool enabled;
    public Vector2 startPos;
    public Vector2 endPos;
    /// <summary>
    /// Only automatic widgets are brought in by ShowUIByCurrentGameState; the others move only
    /// through Show or HideAllEnabledUI.
    /// </summary>
    public bool automatic;
    public float duration = 0.25f;


    /// <summary>
    /// The flag is set before the tween starts, so a later HideAllEnabledUI or
    /// ShowUIByCurrentGameState sees the new state at once; false slides the panel back to startPos
    /// over the same duration.
    /// </summary>
    public void Show(bool t = true)
    {
        enabled = t;
        ui.GetComponent<RectTransform>().DOAnchorPos(t == true ? endPos : startPos, duration);
    }
}

/// <summary>
/// Pairs a world object with its HUD object through the inherited referenceItem and hud fields.
/// </summary>
[Serializable]
public class ExitArrow : HUDBase
{
    public ExitArrow(GameObject r, GameObject h)
    {
        hud = h;
        referenceItem = r;
    }
}


public class UIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recent UIController to wake is the one every caller reaches.
    /// </summary>
    public static UIController instance;

    public UIState uiState;
    [SerializeField]
    public Color damageColor;

    [Header("Prefabs")]
    public GameObject heartPrefab;
    public GameObject winCoinsTxtPrefab;
    public GameObject removeStepTxtPrefab;
    public GameObject armorTxt_prefab;
    public GameObject weaponChangeTxt_prefab;
    public GameObject heartSpritePrefab;
    public GameObject loadingBarPrefab;
    public GameObject exit_arrow_prefab;
    public GameObject area_canvas_prefab;
    public GameObject zombie_hud_prefab;
    public GameObject target_hud_prefab;
    public GameObject survivor_hud_prefab;
    public GameObject gold_hud_prefab;
    public GameObject brokenWeaponTxtPrefab;
    public GameObject leftWeaponUseAmount_ui_prefab;
    public GameObject quest_piece_prefab;
    public GameObject attackEffect_prefab;

    [Header("UI PICKUPS")]
    public GameObject lifePickup_ui_prefab;
    public GameObject goldPickup_ui_prefab;
    public GameObject adn_ui_prefab;
    public GameObject survivor_ui_prefab;
    public GameObject weaponPickup_ui_prefab;

    [Header("PANELS")]
    public Canvas canvas;
    public Transform widgetsPanel;
    public Transform mainPanel;
    public Transform overallPanel;
    public Transform overUIPanel;
    public Transform questIconRef;
    public Transform lifeIconRef;
    public Transform playingBannersPanel;
    public GameObject startPanel;
    public GameObject shopMessage;
    public Transform questLayout;
    public Camera uiCamera;


    [Header("TEXT REFS")]
    public Text bulletsTotalAmountTxt;
    public Text bulletsCurrentAmountTxt;
    public Text stepsCurrentAmountTxt;
    public Text currentSecondsAmountTxt;
    public Text currencyAmountTxt;
    public Text daysAmountTxt;
    public Text addStepsTxt;
    public Text expAmountTxt;
    public Text zombieAmountTxt;
    public Text currentQuestInfoTxt;
    public Text currentDayTxt;
    public Text leftSecondsNotification;
    public Text ui_useAmountPlayerTxt;
    public TextMeshPro useAmountPlayerTxt;

    [Header("SPRITE REFS")]
    public Image weaponIcon;
    public Sprite crosshair_icon;
    public Sprite zombie_head_icon;
    public Sprite complete_quest_piece_sprite;
    public Sprite notCompleted_quest_piece_sprite;
    public Sprite yellowButton;

    public Image questIcon;
    public Image infinitoIcon;
    public GameObject hud_player_infinito;

    [Header("Optional UIs")]
    public List<WidgetUI> ui_widgets;

    public GameObject menuDragPanel;
    public GameObject inferiorBar;

    public Sprite attackEnabled;
    public Sprite attackDisabled;
    public Image attackModeButton;

    public Sprite goldIcon;
    public Sprite adnIcon;

    public SkeletonGraphic confetiGeneral;

    [Header("HUDS")]
    public ExitArrow helicopterIcon;
    public List<ZombieHUD> zombies_huds;
    public SurvivorHUD survivor_hud;
    public List<GoldHUD> gold_huds;
    public List<MenuOption> menu_huds;
    public TargetSelectedHUD selectedTarget;

    /// <summary>
    /// Clears the HUD references so UIBehaviour and UpdateTarget start tracking nothing. It then
    /// snaps each widget to its start position without a tween.
    /// </summary>
    private void Awake()
    {
        instance = this;
        helicopterIcon = null;
        selectedTarget = null;
        survivor_hud = null;
        zombies_huds = new List<ZombieHUD>();
        ResetMenuHUDs();
    }


    /// <summary>
    /// The heart is parented to widgetsPanel, and the widget is initialised before the character
    /// receives it.
    /// </summary>
    public void CreateHeartForCharacter(CharacterBehaviour character)
    {
        GameObject heart = Instantiate(heartPrefab, widgetsPanel);
        LifeWidgetBehaviour widget = heart.GetComponent<LifeWidgetBehaviour>();

        widget.Initialize(character, true);

        character.SetLifeWidget(widget);
    }

    public void CreateAttackEffect(CharacterBehaviour target, float height, string animationName)
    {
        GameObject ui = Instantiate(attackEffect_prefab, overUIPanel);

        var ae = ui.GetComponent<AttackEffectBehaviour>();
        ae.Initialize(target, animationName, height);
    }

    /// <summary>
    /// No parent is given, so the instance appears at the scene root and the caller must place it.
    /// </summary>
    public GameObject CreateUseAmountUI()
    {
        return Instantiate(leftWeaponUseAmount_ui_prefab);
    }

    public Slider CreateSliderForAction()
    {
        return Instantiate(loadingBarPrefab, widgetsPanel).GetComponent<Slider>();
    }

    public GameObject CreateAreaCanvas()
    {
        return Instantiate(area_canvas_prefab);
    }

    /// <summary>
    /// With 1 to 3 bullets the player counter blinks: a fade to 0 over 0.5s, yoyo, with -1 loops so
    /// it never stops. With 3 it blinks; with 0 or 4 it stays solid white. DOKill runs first in
    /// both branches so loops never stack, and the colour is reset to opaque white because a killed
    /// fade can stop half transparent.
    /// </summary>
    public void UpdateBulletsUI(int currentBullets)
    {
        bulletsCurrentAmountTxt.text = currentBullets.ToString();

        ui_useAmountPlayerTxt.text = currentBullets.ToString();
        if (currentBullets > 0 && currentBullets <= 3)
        {
            ui_useAmountPlayerTxt.DOKill();
            ui_useAmountPlayerTxt.color = Color.white;
            ui_useAmountPlayerTxt.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            ui_useAmountPlayerTxt.DOKill();
            ui_useAmountPlayerTxt.color = Color.white;
        }
    }

    public void UpdateStepsUI(int currentSteps)
    {
    }

    public void UpdateTime(int s)
    {
        currentSecondsAmountTxt.text = s.ToString();
    }

    /// <summary>
    /// Started by name with one argument. Overlapping calls run side by side, and each ends by
    /// writing its own total.
    /// </summary>
    public void UpdateCurrency(int coins)
    {
        StartCoroutine("UpdateCurrencyRoutine", coins);
    }

    public IEnumerator UpdateCurrencyRoutine(int coins)
    {
        // Precondition: the counter text must hold a plain integer, otherwise int.Parse throws and
        // the routine dies on its first step.
        int before = int.Parse(currencyAmountTxt.text);
        int now = coins;
        float timer = 0;
        float duration = 0.5f;
        // The counter counts up over 0.5s. From 100 to 200, at timer 0.25 it shows
        // (int)Lerp(100,200,0.5)=150. The loop may exit before t reaches 1, and the cast
        // truncates, so the exact total is written after it.
        while (timer / duration < 1)
        {
            currencyAmountTxt.text = ((int)Mathf.Lerp(before, now, (timer / duration))).ToString();
            timer += Time.deltaTime;
            yield return null;
        }
        currencyAmountTxt.text = coins.ToString();
    }

    public void UpdateDays(int days)
    {
        daysAmountTxt.text = "DIA " + days.ToString();
    }

    /// <summary>
    /// One timeline: pop from scale 0 to 1 in 0.2s, fly to the steps counter from 0.25s to 0.75s,
    /// shrink from 0.75s to 1.1s, then call OnAddStepAnimationFinished. DOKill on the transform
    /// cancels a previous roll's tweens so two rolls never fight over it.
    /// </summary>
    public void OnDiceResult(DiceSide diceResult)
    {
        addStepsTxt.gameObject.SetActive(true);
        addStepsTxt.transform.DOKill();
        addStepsTxt.transform.localScale = Vector3.zero;
        addStepsTxt.text = "+" + diceResult.stepCount;
        addStepsTxt.transform.DOScale(new Vector3(1,1,1), 0.2f);
        addStepsTxt.transform.DOMove(stepsCurrentAmountTxt.transform.position, 0.5f).SetEase(Ease.Linear).SetDelay(0.25f);
        addStepsTxt.transform.DOScale(new Vector3(0, 0, 0), 0.35f).SetDelay(0.75f).OnComplete(OnAddStepAnimationFinished);
    }

    public void OnAddStepAnimationFinished()
    {
        // The steps are read from DiceController's last result when the animation ends, not from
        // the side that started it, so a newer roll replaces the value added.
        int diceResult = DiceController.instance.lastResult.stepCount;
        PlayerProperties.instance.currentStepAmount += diceResult;

        UpdateStepsUI(PlayerProperties.instance.currentStepAmount);
        addStepsTxt.gameObject.SetActive(false);
    }

    public void OnStartGame()
    {
    }

    /// <summary>
    /// Builds the quest trackers that UIBehaviour moves each frame. KILL_ZOMBIES gets one HUD per
    /// quest zombie, RESCUE a single survivor HUD bound to its start block, and COLLECT_GOLD one
    /// per gold container. Any other level type gets none. Every HUD goes under overUIPanel.
    /// </summary>
    public void OnCreateQuestTargetHUDs()
    {
        if (WorldGenerator.instance.currentLevel.levelType == LevelType.KILL_ZOMBIES)
        {
            foreach (ZombieBehaviour z in ZombiesManager.instance.zombies_for_quest)
            {
                GameObject h = Instantiate(zombie_hud_prefab, overUIPanel);
                zombies_huds.Add(new ZombieHUD(z.gameObject, h));
            }
        }
        else if (WorldGenerator.instance.currentLevel.levelType == LevelType.RESCUE)
        {
            GameObject h = Instantiate(survivor_hud_prefab, overUIPanel);
            survivor_hud = new SurvivorHUD(SurvivorManager.instance.current_survivor.gameObject, h);
            survivor_hud.ConfigInput(SurvivorManager.instance.current_survivor.startBlock);
        }
        else if (WorldGenerator.instance.currentLevel.levelType == LevelType.COLLECT_GOLD)
        {
            OnCreateGoldHUDs();
        }
    }

    /// <summary>
    /// Only Bunker zones are scanned, which is what makes the BunkerZone cast hold. Each obstacle
    /// carrying GoldContainerObstacleBehaviour gets a GoldHUD wired to that container's block,
    /// appended to gold_huds.
    /// </summary>
    public void OnCreateGoldHUDs()
    {
        foreach(GridZone zone in WorldGenerator.instance.zones)
        {
            if(zone.type == ZoneType.Bunker)
            {
                foreach(GameObject obj in ((BunkerZone)zone).obstacle_instances)
                {
                    if (obj.GetComponent<GoldContainerObstacleBehaviour>())
                    {
                        GameObject h = Instantiate(gold_hud_prefab, overUIPanel);
                        GoldHUD goldhud = new GoldHUD(obj, h);
                        goldhud.ConfigInput(obj.GetComponent<GoldContainerObstacleBehaviour>().block);

                        gold_huds.Add(goldhud);
                    }
                }
            }
        }
    }

    public void ShowQuestUI()
    {
        startPanel.gameObject.SetActive(true);
    }

    public void UpdateMenuUI()
    {
        // The level is shown over a fixed denominator of 40.
        currentDayTxt.text = PlayerProperties.instance.playerData.level.ToString() + "/40";
        //Activate level play button
        inferiorBar.SetActive(true);
        FinishLevelManager.instance.UpdateState();

        // Resets the quest type to NONE, so UpdateQuestUI and UpdateQuestIcon match no case until
        // a level sets it again.
        GameManager.instance.currentLvlType = QuestType.NONE;
        MarketManager.instance.UpdatePriceLabels();
    }

    /// <summary>
    /// Seeds the quest counter at zero over its target: quest_zombie_amount for ADN, 1 for rescue,
    /// totalGoldPickUpsAmount for gold. Other level types leave the previous text and icon.
    /// UIBehaviour is started by name so OnCompleteLevel can stop it by name.
    /// </summary>
    public void StartInGameUI() 
    {
        StartLevelManager.instance.Initialize();
        StartLevelManager.instance.OnShowWindow();
        PlayerProperties.instance.UpdateUI();
        switch (WorldGenerator.instance.currentLevel.levelType)
        {
            case LevelType.COLLECT_ADN:
                currentQuestInfoTxt.text = "0/" + WorldGenerator.instance.currentLevel.quest_zombie_amount;
                questIcon.sprite = adnIcon;
                break;
            case LevelType.RESCUE:
                currentQuestInfoTxt.text = "0/1";
                questIcon.sprite = SurvivorManager.instance.GetIconForSurvivorType();
                break;
            case LevelType.COLLECT_GOLD:
                currentQuestInfoTxt.text = "0/" + WorldGenerator.instance.totalGoldPickUpsAmount;
                questIcon.sprite = goldIcon;
                break;
        }

        UpdateQuestIcon();

        StartCoroutine("UIBehaviour");
    }

    /// <summary>
    /// Only the three rescue quests change the icon; ADN and gold keep the sprite StartInGameUI
    /// set.
    /// </summary>
    public void UpdateQuestIcon()
    {
        switch (GameManager.instance.currentLvlType)
        {
            case QuestType.COLLECT_ADN:
                break;

            case QuestType.COLLECT_GOLD:
                break;

            case QuestType.RESCUE_FARMER:
                questIcon.sprite = SurvivorManager.instance.GetIconForSurvivorType();
                break;
            case QuestType.RESCUE_BLACKSMITH:
                questIcon.sprite = SurvivorManager.instance.GetIconForSurvivorType();
                break;
            case QuestType.RESCUE_SCIENTIST:
                questIcon.sprite = SurvivorManager.instance.GetIconForSurvivorType();
                break;
        }
    }

    /// <summary>
    /// Shows a localized message above the player. A point 4 units over CrossyController is
    /// projected by Camera.main to screen space, then brought back through uiCamera so the text
    /// sits over the player on the canvas. It scales in over 0.25s, rises one more unit from 0.15s
    /// to 1.15s, shrinks from 2.15s, and is destroyed at 2.30s just as the shrink ends.
    /// </summary>
    public void ShowBackToHelicopterMsg()
    {
        GameObject ui = Instantiate(instance.brokenWeaponTxtPrefab, instance.mainPanel);

        Vector3 headPos = CrossyController.instance.mTrans.position + new Vector3(0, 4.0f, 0);
        Vector3 screenPos = Camera.main.WorldToScreenPoint(headPos);

        ui.GetComponent<Text>().text = LocalizationManager.GetTranslation("espera_helicoptero");
        ui.GetComponent<Text>().color = Color.white;
        // The outline is added at runtime, so the prefab itself need not carry one.
        UnityEngine.UI.Extensions.NicerOutline outline = ui.AddComponent<UnityEngine.UI.Extensions.NicerOutline>();
        outline.effectColor = Color.black;
        outline.effectDistance = new Vector2(2, 2);

        ui.transform.localScale = Vector3.zero;
        ui.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InCubic);

        ui.transform.position = instance.uiCamera.ScreenToWorldPoint(screenPos);
        ui.transform.DOMove(instance.uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(headPos + Vector3.up * 1)), 1).SetDelay(0.15f).SetEase(Ease.OutCubic);
        ui.transform.DOScale(Vector3.zero, 0.15f).SetDelay(2.15f);
        Destroy(ui.gameObject, 2.30f);
    }

   
    

    /// <summary>
    /// Refreshes the quest counter for the current quest type. The return-to-helicopter message
    /// fires on an update where the count equals its target exactly. Gold also requires the Playing
    /// state.
    /// </summary>
    public void UpdateQuestUI()
    {
        switch (GameManager.instance.currentLvlType)
        {
            case QuestType.COLLECT_ADN:

                if(GameManager.instance.adnAmount == WorldGenerator.instance.currentLevel.quest_zombie_amount)
                {
                    ShowBackToHelicopterMsg();
                }

                currentQuestInfoTxt.text = GameManager.instance.adnAmount.ToString() + "/" + WorldGenerator.instance.currentLevel.quest_zombie_amount;
                break;

            case QuestType.COLLECT_GOLD:
                if(GameManager.instance.state == GameManager.GameState.Playing && GameManager.instance.goldAmount == WorldGenerator.instance.totalGoldPickUpsAmount)
                {
                    ShowBackToHelicopterMsg();
                }
                currentQuestInfoTxt.text = GameManager.instance.goldAmount.ToString() + "/" + WorldGenerator.instance.totalGoldPickUpsAmount;
                break;

            case QuestType.RESCUE_FARMER:

                if (GameManager.instance.survivorAmount == 1)
                {
                    ShowBackToHelicopterMsg();
                }

                currentQuestInfoTxt.text = GameManager.instance.survivorAmount.ToString() + "/1";
                break;

            case QuestType.RESCUE_BLACKSMITH:
                if (GameManager.instance.survivorAmount == 1)
                {
                    ShowBackToHelicopterMsg();
                }

                currentQuestInfoTxt.text = GameManager.instance.survivorAmount.ToString() + "/1";
                break;

            case QuestType.RESCUE_SCIENTIST:
                if (GameManager.instance.survivorAmount == 1)
                {
                    ShowBackToHelicopterMsg();
                }

                currentQuestInfoTxt.text = GameManager.instance.survivorAmount.ToString() + "/1";
                break;
        }
    }

    public void StartInGameUITutorial()
    {
        StartCoroutine("UIBehaviour");
    }

    /// <summary>
    /// Never ends on its own; only StopCoroutine("UIBehaviour") in OnCompleteLevel ends it. Outside
    /// the Playing state it just yields, leaving every HUD where it was.
    /// </summary>
    public IEnumerator UIBehaviour()
    {
        while (true)
        {
            if (GameManager.instance.state == GameManager.GameState.Playing)
            {
                if (selectedTarget != null && selectedTarget.referenceItem != null)
                {
                    //Move the hud attached to where the user "tapped"
                    Vector3 worldPos = selectedTarget.referenceItem.transform.position + (Vector3.up * selectedTarget.height);
                    Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);

                    // Viewport coordinates run 0 to 1 across the view, so visible means inside a
                    // 5% margin: (0.5, 0.97) is outside, (0.5, 0.5) inside.
                    bool visible = viewPos.y >= 0.05f && viewPos.y <= 0.95f && viewPos.x > 0.05f && viewPos.x < 0.95f;
                    // SetActive is called only when visibility changes, not every frame.
                    if (visible == false && selectedTarget.visible == true)
                    {
                        selectedTarget.hud.SetActive(false);
                    }
                    else if (visible == true && selectedTarget.visible == false)
                    {
                        selectedTarget.hud.SetActive(true);
                    }
                    selectedTarget.visible = visible;

                    // The same viewport point is read through uiCamera to put the HUD over the
                    // target. z is forced onto the canvas plane so the canvas renders it. This HUD
                    // is not clamped, so it keeps following while hidden.
                    Vector3 hudPos = uiCamera.ViewportToWorldPoint(viewPos);
                    hudPos.z = canvas.transform.position.z;

                    selectedTarget.hud.transform.position = hudPos;
                }



                foreach (ZombieHUD zHUD in zombies_huds)
                {
                    // HUDs flagged not to update are skipped and keep their last position and
                    // visibility.
                    if (zHUD.update == false)
                        continue;

                    if (zHUD.referenceItem == null)
                    {
                        // Removing an item ends the foreach, because changing the list breaks its
                        // enumerator. The remaining HUDs in the list are not placed this frame and
                        // are handled on the next one.
                        zombies_huds.Remove(zHUD);
                        break;
                    }
                    else
                    {
                        //  Output t is in the range [0, 1]        
                        Vector3 worldPos = zHUD.referenceItem.transform.position + (Vector3.up * (zHUD.withZombie == true ? zHUD.height : zHUD.otherHeight));
                        Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);

                        bool visible = viewPos.y >= 0.05f && viewPos.y <= 0.95f && viewPos.x > 0.05f && viewPos.x < 0.95f;
                        // A HUD is hidden only when its target leaves past the top (y above 0.9).
                        // Leaving through a side or the bottom keeps it active, and the clamp
                        // below pins it to that edge. For example x=1.3, y=0.5 becomes x=0.95 and
                        // the HUD stays shown.
                        if (visible == false && zHUD.visible == true)
                        {
                            if (viewPos.y > 0.9f)
                            {
                                zHUD.hud.SetActive(false);
                                zHUD.visible = visible;
                            }
                        }
                        else if (visible == true && zHUD.visible == false)
                        {
                            zHUD.hud.SetActive(true);
                            zHUD.visible = visible;
                        }

                        viewPos.y = Mathf.Clamp(viewPos.y, 0.05f, 0.95f);
                        viewPos.x = Mathf.Clamp(viewPos.x, 0.05f, 0.95f);
                        //  Map to parent space
                        Vector3 hudPos = uiCamera.ViewportToWorldPoint(viewPos);
                        hudPos.z = canvas.transform.position.z;

                        zHUD.hud.transform.position = hudPos;
                    }
                }

                if (survivor_hud != null)
                {
                    // The HUD object is destroyed when its survivor is gone, but survivor_hud
                    // itself stays non-null and is checked again on later frames.
                    if (survivor_hud.referenceItem == null)
                    {
                        Destroy(survivor_hud.hud);
                    }
                    else
                    {
                        //  Output t is in the range [0, 1]        
                        Vector3 worldPos = survivor_hud.referenceItem.transform.position + (Vector3.up * survivor_hud.height);
                        Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);

                        bool visible = viewPos.y >= 0.05f && viewPos.y <= 0.95f && viewPos.x > 0.05f && viewPos.x < 0.95f;
                        if (visible == false && survivor_hud.visible == true)
                        {
                            if (viewPos.y > 0.9f)
                            {
                                survivor_hud.hud.SetActive(false);
                                survivor_hud.visible = visible;
                            }
                        }
                        else if (visible == true && survivor_hud.visible == false && survivor_hud.withPlayer == false)
                        {
                            survivor_hud.hud.SetActive(true);
                            survivor_hud.visible = visible;
                        }

                        viewPos.y = Mathf.Clamp(viewPos.y, 0.05f, 0.95f);
                        viewPos.x = Mathf.Clamp(viewPos.x, 0.05f, 0.95f);
                        //  Map to parent space
                        Vector3 hudPos = uiCamera.ViewportToWorldPoint(viewPos);
                        hudPos.z = canvas.transform.position.z;

                        survivor_hud.hud.transform.position = hudPos;
                    }
                }

                foreach (GoldHUD gHUD in gold_huds)
                {
                    //  Output t is in the range [0, 1]        
                    Vector3 worldPos = gHUD.referenceItem.transform.position + (Vector3.up * gHUD.height);
                    Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);

                    // The upper bound here is 0.9 rather than 0.95, so the y>0.9 hide test fires
                    // as soon as a gold target leaves through the top.
                    bool visible = viewPos.y >= 0.05f && viewPos.y <= 0.9f && viewPos.x > 0.05f && viewPos.x < 0.95f;
                    if (visible == false && gHUD.visible == true)
                    {
                        if (viewPos.y > 0.9f)
                        {
                            gHUD.hud.SetActive(false);
                            gHUD.visible = visible;
                        }
                    }
                    else if (visible == true && gHUD.visible == false)
                    {
                        gHUD.hud.SetActive(true);
                        gHUD.visible = visible;
                    }

                    viewPos.y = Mathf.Clamp(viewPos.y, 0.05f, 0.95f);
                    viewPos.x = Mathf.Clamp(viewPos.x, 0.05f, 0.95f);
                    //  Map to parent space
                    Vector3 hudPos = uiCamera.ViewportToWorldPoint(viewPos);
                    hudPos.z = canvas.transform.position.z;

                    gHUD.hud.transform.position = hudPos;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Snaps each widget to startPos with no tween and leaves its enabled flag as it was.
    /// </summary>
    public void ResetMenuHUDs()
    {
        foreach(WidgetUI menu in ui_widgets)
        {
            menu.ui.GetComponent<RectTransform>().anchoredPosition = new Vector3(menu.startPos.x, menu.startPos.y, 0);
        }
    }

    public void ShowUIByCurrentGameState()
    {
        foreach(WidgetUI menu in ui_widgets)
        {
            //Check if the current state must show the current menu object until this state changes to the opposite or the one we need to unhide
            if (((int)menu.state & (int)GameManager.instance.state) == (int)GameManager.instance.state)
            {
                bool m = false;
                //Check if we are not showing it already
                if(menu.enabled == false)
                {
                    m = true;
                    if (menu.automatic == false)
                        m = false;

                    //Check if this widget may be shown during the tutorial
                    if(menu.automatic == true && (TutorialController.instance.tutorial_enabled == true && menu.enabled_in_tutorial == false))
                        m = false;

                }

                if (m == true)
                {
                    menu.enabled = true;
                    menu.ui.GetComponent<RectTransform>().DOAnchorPos(menu.endPos, menu.duration);
                }
            }
        }
    }

    /// <summary>
    /// Every widget marked enabled slides back to startPos and is marked disabled, whatever the
    /// game state.
    /// </summary>
    public void HideAllEnabledUI()
    {
        foreach (WidgetUI menu in ui_widgets)
        {
            if (menu.enabled == true)
            {
                menu.enabled = false;
                menu.ui.GetComponent<RectTransform>().DOAnchorPos(menu.startPos, menu.duration);
            }

        }
    }

    /// <summary>
    /// A null target destroys the marker HUD and forgets the selection. A new target while one is
    /// selected moves the existing HUD to it. The first target creates a HUD. Selecting the same
    /// object again does nothing.
    /// </summary>
    public void UpdateTarget(GameObject target)
    {
        if (target == null)
        {
            if (selectedTarget != null)
            {
                if (selectedTarget.hud != null)
                    Destroy(selectedTarget.hud);

                selectedTarget = null;
            }
            return;
        }


        if (selectedTarget != null && target != selectedTarget.referenceItem)
        {
            selectedTarget.referenceItem = target;
        }
        else if (selectedTarget == null)
        { 
            GameObject hud = Instantiate(target_hud_prefab, overUIPanel);
            selectedTarget = new TargetSelectedHUD(target, hud);
        }
    }

    

    public void UpdateWeaponUI()
    {
        weaponIcon.sprite = CrossyController.instance.selectedWeapon.smallIcon;
    }

    public void OnCompleteLevel()
    {
        // Stopping the loop by name freezes every HUD. They are then deactivated, not destroyed,
        // and the lists keep them.
        StopCoroutine("UIBehaviour");
        if(selectedTarget != null && selectedTarget.referenceItem != null)
        {
            selectedTarget.hud.gameObject.SetActive(false);
        }

        foreach(ZombieHUD c in zombies_huds)
        {
            if(c.hud != null)
                c.hud.gameObject.SetActive(false);
        }

        if(survivor_hud != null)
        {
            if(survivor_hud.hud != null)
                survivor_hud.hud.gameObject.SetActive(false);
        }

        foreach(GoldHUD c in gold_huds)
        {
            if (c.hud != null)
                c.hud.gameObject.SetActive(false);
        }
    }

    public void ShowBuyMessage(bool t)
    {
        shopMessage.SetActive(t);
    }

    /// <summary>
    /// Each pickup handler spawns its prefab under overallPanel and hands PickUp_UI_Behaviour the
    /// position, pickup type and amount.
    /// </summary>
    public void OnTakeLife(Vector3 worldPosition, int lifeAmount)
    {
        GameObject ui = Instantiate(lifePickup_ui_prefab, overallPanel);
        ui.GetComponent<PickUp_UI_Behaviour>().Initialize(worldPosition, PickUpType.Life, lifeAmount);
    }

    public void OnTakeADN(Vector3 worldPosition, int adnAmount)
    {
        GameObject ui = Instantiate(adn_ui_prefab, overallPanel);
        ui.GetComponent<PickUp_UI_Behaviour>().Initialize(worldPosition, PickUpType.ADN, adnAmount);
    }

    public void OnTakeSurvivor(Vector3 worldPosition)
    {
        GameObject ui = Instantiate(survivor_ui_prefab, overallPanel);
        ui.GetComponent<PickUp_UI_Behaviour>().Initialize(worldPosition, PickUpType.Survivor, 1);

        // Once the survivor joins the player, its HUD is marked withPlayer and hidden, and its
        // input target is cleared, so UIBehaviour will not show it again.
        if(survivor_hud != null)
        {
            survivor_hud.withPlayer = true;
            survivor_hud.ConfigInput(null);
            survivor_hud.hud.SetActive(false);
        }
    }

    public void OnTakeGold(Vector3 worldPosition, int gAmount)
    {
        GameObject ui = Instantiate(goldPickup_ui_prefab, overallPanel);
        ui.GetComponent<PickUp_UI_Behaviour>().Initialize(worldPosition, PickUpType.Gold, gAmount);
    }

    public void OnTakeGoldInFarm(Vector2 position, int gAmount)
    {
        GameObject ui = Instantiate(goldPickup_ui_prefab, overallPanel);
        // The Vector2 position converts to a Vector3 with z 0.
        ui.GetComponent<PickUp_UI_Behaviour>().Initialize(position, PickUpType.Gold, gAmount);
    }

    public void OnTakeWeapon(Vector3 worldPosition, int useAmount)
    {
        GameObject ui = Instantiate(weaponPickup_ui_prefab, overallPanel);
        ui.GetComponent<PickUp_UI_Behaviour>().Initialize(worldPosition, PickUpType.Weapon, useAmount);
    }

    /// <summary>
    /// Run by the caller's StartCoroutine. The timer moves forward before the lerp, so even the
    /// first frame is past fromExp. Lerp clamps t at 1, so the last frame shows exactly toExp; from
    /// 10 to 20 over 1s, 0.5s shows 15/total.
    /// </summary>
    public IEnumerator UpdateExp(int fromExp, int toExp, int totalExp, float time)
    {
        float timer = 0;
        float duration = time;
        while (timer / time < 1)
        {
            timer += Time.deltaTime;
            int lerpedExp = Mathf.RoundToInt(Mathf.Lerp(fromExp, toExp, (timer / duration)));
            expAmountTxt.text = lerpedExp.ToString() + "/" + totalExp.ToString();
            yield return null;
        }
    }
    public void PlayGeneralConfeti(Vector3 pos)
    {
        confetiGeneral.gameObject.SetActive(true);
        // Restarts the "nuevo_elemento" clip on track 0 from time 0 without looping, so a second
        // call replays it from the start.
        confetiGeneral.AnimationState.SetAnimation(0, "nuevo_elemento", false).Time = 0;
        confetiGeneral.transform.position = pos;

        // Hides the confetti after a delay equal to that clip's length, looked up by the same name
        // in the skeleton data.
        Invoke("OnFinishConfeti", confetiGeneral.SkeletonData.Animations.Find((a) => { return a.Name.Equals("nuevo_elemento"); }).Duration);
    }

    public void OnFinishConfeti()
    {
        confetiGeneral.gameObject.SetActive(false);
    }
}
