/*
 * Drives the end-of-level screen: OnFinishLevel picks a lose or win sequence, and the coroutines
 * LostRoutine and WinRoutine animate texts and reward banners before enabling a tap through
 * canContinue. TapToContinue, or a gold collection call on gold levels, then runs
 * FinishLostRoutine or FinishWinRoutine, which slide elements out, set GameManager's world type
 * and load scene 1. OnShowWindow, UpdateState and UpdateTime form a second path that shows a
 * result window whose play button stays locked until a stored unlock time passes, counting down
 * and pricing an early unlock that PayTime buys with currency. Coroutines are started by name so
 * UpdateTime can later be stopped by name.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FinishLevelManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static FinishLevelManager instance;

    public GameObject generalWindow;

    public GameObject win_window;
    public GameObject lose_window;

    public GameObject currentWindow;
    public Image background;

    public Text startDayTxt;

    public Ease showEase;
    public GameObject optionButtons;

    public Color backgroundLoseColor;
    public Color backgroundWinColor;

    [Header("GOLD REWARD")]

    public Transform goldRewardItem;

    public Text gold_reward_txt;

    [Header("SURVIVOR AMOUNT")]

    public Transform survivorItem;
    public Image survivor_icon;

    public int priceQuest;
    public Text pricePayQuestTimeLabel;

    public Text description;

    public Text duplicateAmountLabel;

    /// <summary>
    /// Read on every access rather than cached, so the win banner, the single reward and the
    /// doubled reward all use the current global value.
    /// </summary>
    public int goldAmountToWin { get { return VariablesGlobales.goldPerLevelMultiplier; } }

    public Text lifeAmountTxt, speedAmountTxt;

    public LevelResult result;

    public Text weaponNameLabel;

    public GameObject menuButton, payTimeButton, nextButton, goldButton, continuePanel, playButton;
    public GameObject playerStatsBanner, newWeaponBanner, rescueBanner, goldBanner, duplicateButton;

    public Text playButtonText;

    public GameObject completedText, failedText;
    public Text tapToContinueText;

    public GameObject[] confettis;

    public MeshFilter filter;

    public MeshFilter rescuedFilter;
    public Text rescuedHumanLabel;
    public Text rescuedTypeLabel;
    public Text rescuedDescription;
    /// <summary>
    /// Set by the first successful collect call and checked by both collect paths, so only one gold
    /// reward, single or doubled, is granted; nothing in this class sets it back to false.
    /// </summary>
    public bool rewardTaken;

    /// <summary>
    /// Gate for TapToContinue; only LostRoutine and the NORMAL and RESCUE branches of WinRoutine
    /// set it to true.
    /// </summary>
    bool canContinue;

    [SerializeField]
    public HistoryModeButton historyButton;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Called from Start; clears the tap gate so taps before a result sequence has finished are
    /// ignored.
    /// </summary>
    public void Initialize()
    {
        canContinue = false;
    }

    /// <summary>
    /// Entry point for a finished level. Losing or running out of time in the tutorial world skips
    /// the lose screen: the world is switched to FOREST and scene 1 reloads at once. Every other
    /// result starts the matching coroutine, and the win path first calls
    /// ShowHelicopterAnimation(false).
    /// </summary>
    public void OnFinishLevel(LevelResult r)
    {
        result = r;

        generalWindow.SetActive(true);

        if (r == LevelResult.LOST || r == LevelResult.OUT_OF_TIME)
        {
            AudioManager.instance.PlaySound("losestinger");

            if(GameManager.instance.worldType == WorldType.TUTORIAL)
            {
                GameManager.instance.worldType = WorldType.FOREST;
                SceneLoader.instance.LoadScene(1, 1f, 2f);
            }
            else
            {
                StartCoroutine("LostRoutine");
            }
            
        }
        else
        {
            AudioManager.instance.PlaySound("winstinger");

            StartLevelManager.instance.ShowHelicopterAnimation(false);

            StartCoroutine("WinRoutine");
        }
    }

    /// <summary>
    /// Clears canContinue before starting a coroutine, so repeated taps during the exit animation
    /// start only one exit sequence; the win exit runs with no delay.
    /// </summary>
    public void TapToContinue()
    {
        if(canContinue)
        {
            canContinue = false;

            if (result == LevelResult.LOST || result == LevelResult.OUT_OF_TIME)
            {
                StartCoroutine("FinishLostRoutine");
            }
            else
            {
                StartCoroutine("FinishWinRoutine", 0);
            }
        }
    }

    /// <summary>
    /// Grants goldAmountToWin once, plays the gold pickup effect from the reward label, slides the
    /// gold banner off to the right and leaves through FinishWinRoutine after a 2 second delay.
    /// </summary>
    public void CollectGoldQuestReward()
    {
        if (rewardTaken)
        {
            return;
        }

        rewardTaken = true;

        PlayerProperties.instance.OnAddCurrency(goldAmountToWin);

        UIController.instance.OnTakeGoldInFarm(gold_reward_txt.transform.position, goldAmountToWin);

        if (goldBanner.activeSelf)
        {
            goldBanner.GetComponent<RectTransform>().DOAnchorPosX(Screen.width + 100, 0.2f);
        }

        StartCoroutine("FinishWinRoutine", 2f);
    }

    /// <summary>
    /// Only requests the ad; the doubled gold is granted in OnVideoForDuplicateWatched. If no ad is
    /// ready nothing happens.
    /// </summary>
    public void CollectGoldQuestDuplicatedReward()
    {
        if (rewardTaken)
        {
            return;
        }

        if (AdsManager.instance.IsAdReady())
        {
            AdsManager.instance.ShowVideo(VideoType.DUPLICATE_REWARD);
        }
    }

    /// <summary>
    /// Same flow as CollectGoldQuestReward with double the amount, e.g. a global value of 50 grants
    /// 100, and the effect starts from the doubled label. The rewardTaken check blocks a second
    /// grant if this is reached after the single reward was taken.
    /// </summary>
    public void OnVideoForDuplicateWatched()
    {
        if (rewardTaken)
        {
            return;
        }

        rewardTaken = true;

        PlayerProperties.instance.OnAddCurrency(goldAmountToWin * 2);
        UIController.instance.OnTakeGoldInFarm(duplicateAmountLabel.transform.position, goldAmountToWin * 2);

        if (goldBanner.activeSelf)
        {
            goldBanner.GetComponent<RectTransform>().DOAnchorPosX(Screen.width + 100, 0.2f);
        }

        StartCoroutine("FinishWinRoutine", 2f);
    }

    /// <summary>
    /// Turns on each confetti object in array order with a sound, 0.5 seconds apart; WinRoutine
    /// starts it without waiting, so it overlaps the following 2.2 second pause.
    /// </summary>
    public IEnumerator PlayConfettis()
    {
        foreach(GameObject go in confettis)
        {
            go.SetActive(true);
            AudioManager.instance.PlaySound("confetti");
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Win sequence: the completed text appears centred after 1 second, confetti plays, then after
    /// 2.2 seconds the background tweens to the win colour while the text rises to y 750. The level
    /// type then selects one banner set; each banner is placed one screen width plus 100 units past
    /// the left edge (x -1180 on a 1080 wide screen) and tweened to x 0.
    /// </summary>
    public IEnumerator WinRoutine()
    {
        background.color = Color.clear;

        yield return new WaitForSeconds(1f);

        completedText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        completedText.gameObject.SetActive(true);

        StartCoroutine("PlayConfettis");

        yield return new WaitForSeconds(2.2f);

        background.DOColor(backgroundWinColor, 0.5f);

        completedText.GetComponent<RectTransform>().DOAnchorPosY(750, 0.5f);

        yield return new WaitForSeconds(0.7f);

        // NORMAL levels show fixed stat gains, then a weapon banner only when NewWeaponForLevel
        // returns data for the player's level, and finally enable the tap.
        if(WorldGenerator.instance.currentLevel.levelType == LevelType.NORMAL)
        {
            AudioManager.instance.PlaySound("slash");

            playerStatsBanner.SetActive(true);

            lifeAmountTxt.text = "+5";
            speedAmountTxt.text = "+0.07 m/s";

            playerStatsBanner.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width - 100, playerStatsBanner.GetComponent<RectTransform>().anchoredPosition.y);
            playerStatsBanner.GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f).SetDelay(0.2f);

            yield return new WaitForSeconds(0.35f);

            AudioManager.instance.PlaySound("desbloquear");

            yield return new WaitForSeconds(0.15f);

            WeaponData data = WeaponManager.instance.NewWeaponForLevel(PlayerProperties.instance.playerData.level);

            if(data != null)
            {
                newWeaponBanner.SetActive(true);

                filter.sharedMesh = data.weaponMesh;
                description.text = LocalizationManager.GetTranslation(data.keyDesc);
                weaponNameLabel.text = LocalizationManager.GetTranslation(data.keyName);

                newWeaponBanner.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width - 100, newWeaponBanner.GetComponent<RectTransform>().anchoredPosition.y);
                newWeaponBanner.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f).SetDelay(0.2f);

                yield return new WaitForSeconds(0.35f);

                AudioManager.instance.PlaySound("desbloquear");

                yield return new WaitForSeconds(0.15f);
            }

            tapToContinueText.gameObject.SetActive(true);

            canContinue = true;
        }
        else if(WorldGenerator.instance.currentLevel.levelType == LevelType.RESCUE)
        {
            // RESCUE levels fill the banner from the current quest type before sliding it in.
            AudioManager.instance.PlaySound("slash");

            ConfigureRescueBanner();

            rescueBanner.SetActive(true);

            rescueBanner.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width - 100, rescueBanner.GetComponent<RectTransform>().anchoredPosition.y);
            rescueBanner.GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f).SetDelay(0.2f);

            yield return new WaitForSeconds(0.35f);

            AudioManager.instance.PlaySound("desbloquear");

            yield return new WaitForSeconds(0.15f);

            tapToContinueText.gameObject.SetActive(true);

            canContinue = true;
        }
        else if(WorldGenerator.instance.currentLevel.levelType == LevelType.COLLECT_GOLD)
        {
            // COLLECT_GOLD levels never set canContinue, so the screen is left only through a
            // collect call, which starts FinishWinRoutine itself.
            AudioManager.instance.PlaySound("slash");

            goldBanner.SetActive(true);

            gold_reward_txt.text = goldAmountToWin.ToString();

            goldBanner.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width - 100, goldBanner.GetComponent<RectTransform>().anchoredPosition.y);
            goldBanner.GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f).SetDelay(0.2f);

            duplicateAmountLabel.text = (goldAmountToWin * 2).ToString();

            UIController.instance.ui_widgets[(int)UIWidgets.MONEY].Show(true);

            // Ad availability is read only once here, when the banner appears.
            duplicateButton.GetComponent<Button>().interactable = AdsManager.instance.IsAdReady();

            yield return new WaitForSeconds(0.35f);

            AudioManager.instance.PlaySound("desbloquear");

            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Sets the survivor mesh and, for the three rescue quest types, the name, a title and an
    /// upgrade description; other quest types leave the labels untouched. Each description is the
    /// gain between the current rescue level entry and the one before, so that level must be at
    /// least 1 here. The "*" in each translated string is the placeholder replaced with the value.
    /// </summary>
    public void ConfigureRescueBanner()
    {
        rescuedFilter.sharedMesh = SurvivorManager.instance.GetMeshForSurvivorType(true);

        switch(GameManager.instance.currentLvlType)
        {
            case QuestType.RESCUE_BLACKSMITH:

                rescuedHumanLabel.text = SurvivorManager.instance.GetNameForSurvivorType();

                rescuedTypeLabel.text = LocalizationManager.GetTranslation("nuevo_rescate").Replace("*", LocalizationManager.GetTranslation("herrero"));

                // Whole minutes gained, by integer division: entries 600 and 300 give 300 seconds,
                // shown as 5; a 90 second gain shows as 1.
                int blacksmithSecondsGained = GameManager.instance.blacksmithTimes[PlayerProperties.instance.playerData.levelData.rescueBlacksmithLevel] - GameManager.instance.blacksmithTimes[PlayerProperties.instance.playerData.levelData.rescueBlacksmithLevel - 1];

                rescuedDescription.text = LocalizationManager.GetTranslation("mejora_res_herreria").Replace("*", (blacksmithSecondsGained / 60).ToString());
                break;

            case QuestType.RESCUE_FARMER:

                rescuedHumanLabel.text = SurvivorManager.instance.GetNameForSurvivorType();

                rescuedTypeLabel.text = LocalizationManager.GetTranslation("nuevo_rescate").Replace("*", LocalizationManager.GetTranslation("granjero"));

                // The factor difference becomes a rounded percentage: 1.5 minus 1.25 gives 0.25,
                // shown as 25%.
                float farmFactorGained = GiftManager.instance.multiplyFactorByFarmers[PlayerProperties.instance.playerData.levelData.rescueFarmerLevel] - GiftManager.instance.multiplyFactorByFarmers[PlayerProperties.instance.playerData.levelData.rescueFarmerLevel - 1];

                rescuedDescription.text = LocalizationManager.GetTranslation("mejora_res_granja").Replace("*", Mathf.RoundToInt(farmFactorGained * 100).ToString() + "%");
                break;

            case QuestType.RESCUE_SCIENTIST:

                rescuedHumanLabel.text = SurvivorManager.instance.GetNameForSurvivorType();

                rescuedTypeLabel.text = LocalizationManager.GetTranslation("nuevo_rescate").Replace("*", LocalizationManager.GetTranslation("cientifico"));

                int scientistSecondsGained = GameManager.instance.scientistTimes[PlayerProperties.instance.playerData.levelData.rescueScientistLevel] - GameManager.instance.scientistTimes[PlayerProperties.instance.playerData.levelData.rescueScientistLevel - 1];

                rescuedDescription.text = LocalizationManager.GetTranslation("mejora_res_lab").Replace("*", (scientistSecondsGained / 60).ToString());
                break;
        }
    }

    /// <summary>
    /// Exit from a win: the delay is 0 after a tap and 2 seconds after collecting gold. The title
    /// and tap text slide off vertically, each active banner slides off to the right with a 0.2
    /// second pause between them, then the world type is set to BASE and scene 1 loads. The gold
    /// banner is not handled here because the collect calls slide it out themselves.
    /// </summary>
    public IEnumerator FinishWinRoutine(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        completedText.GetComponent<RectTransform>().DOAnchorPosY(Screen.height, 0.3f);

        tapToContinueText.GetComponent<RectTransform>().DOAnchorPosY(-Screen.height, 0.3f);

        if (newWeaponBanner.activeSelf)
        {
            AudioManager.instance.PlaySound("slash");

            newWeaponBanner.GetComponent<RectTransform>().DOAnchorPosX(Screen.width + 100, 0.2f);

            yield return new WaitForSeconds(0.2f);
        }

        if (rescueBanner.activeSelf)
        {
            AudioManager.instance.PlaySound("slash");

            rescueBanner.GetComponent<RectTransform>().DOAnchorPosX(Screen.width + 100, 0.2f);

            yield return new WaitForSeconds(0.2f);
        }

        if(playerStatsBanner.activeSelf)
        {
            AudioManager.instance.PlaySound("slash");

            playerStatsBanner.GetComponent<RectTransform>().DOAnchorPosX(Screen.width + 100, 0.3f);

            yield return new WaitForSeconds(0.2f);
        }

        GameManager.instance.worldType = WorldType.BASE;

        SceneLoader.instance.LoadScene(1, 1, 0);
    }

    /// <summary>
    /// Lose sequence: after 1 second the failed text appears centred, after another second the
    /// background tweens to the lose colour while the text rises to y 800, and 0.7 seconds later
    /// the tap is enabled.
    /// </summary>
    public IEnumerator LostRoutine()
    {
        background.color = Color.clear;

        yield return new WaitForSeconds(1f);

        failedText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        failedText.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        background.DOColor(backgroundLoseColor, 0.5f);

        failedText.GetComponent<RectTransform>().DOAnchorPosY(800, 0.5f);

        yield return new WaitForSeconds(0.7f);

        tapToContinueText.gameObject.SetActive(true);

        canContinue = true;
    }

    /// <summary>
    /// Slides the tap text down, waits out that 0.3 second tween, then loads scene 1 with FOREST
    /// after NORMAL or COLLECT_GOLD levels and with BASE after RESCUE levels; any other level type
    /// loads nothing.
    /// </summary>
    public IEnumerator FinishLostRoutine()
    {
        tapToContinueText.GetComponent<RectTransform>().DOAnchorPosY(-Screen.height, 0.3f);

        yield return new WaitForSeconds(0.3f);

        if (WorldGenerator.instance.currentLevel.levelType == LevelType.NORMAL)
        {
            GameManager.instance.worldType = WorldType.FOREST;

            SceneLoader.instance.LoadScene(1, 1, 0);
        }
        else if(WorldGenerator.instance.currentLevel.levelType == LevelType.RESCUE)
        {
            GameManager.instance.worldType = WorldType.BASE;

            SceneLoader.instance.LoadScene(1, 1, 0);
        }
        else if (WorldGenerator.instance.currentLevel.levelType == LevelType.COLLECT_GOLD)
        {
            GameManager.instance.worldType = WorldType.FOREST;

            SceneLoader.instance.LoadScene(1, 1, 0);
        }
    }

    /// <summary>
    /// Shows the result window after the given delay with a scale punch; the option buttons appear
    /// only when the punch completes, through OnShowWindowFinished. In the tutorial a win shows
    /// only the continue panel; otherwise the next and gold buttons appear and UpdateState chooses
    /// between the play and pay buttons. The day label and play button text depend on result and
    /// level type.
    /// </summary>
    public IEnumerator OnShowWindow(float delay)
    {
        yield return new WaitForSeconds(delay);

        generalWindow.SetActive(true);

        currentWindow.SetActive(true);
        background.gameObject.SetActive(true);
        currentWindow.transform.localScale = Vector3.one;

        currentWindow.transform.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1).SetEase(showEase).OnComplete(OnShowWindowFinished);
        background.DOFade(0.75f, 0.35f);

        if(!TutorialController.instance.tutorial_enabled)
        {
            menuButton.SetActive(true);
            UIController.instance.ui_widgets[(int)UIWidgets.MONEY].Show(true);
        }

        if (result == LevelResult.WIN)
        {
            if (TutorialController.instance.tutorial_enabled)
            {
                continuePanel.SetActive(true);
            }
            else
            {
                nextButton.SetActive(true);
                goldButton.SetActive(true);

                UpdateState();
            }

            if (WorldGenerator.instance.currentLevel.levelType == LevelType.NORMAL)
            {
                startDayTxt.gameObject.SetActive(true);

                if (TutorialController.instance.tutorial_enabled)
                {
                    startDayTxt.gameObject.SetActive(true);
                    startDayTxt.text = "Tutorial";
                }
                else
                {
                    startDayTxt.text = "DÍA " + PlayerProperties.instance.playerData.level.ToString();
                    playButtonText.text = "SIGUIENTE DIA";
                }
            }
            else if(WorldGenerator.instance.currentLevel.levelType == LevelType.RESCUE)
            {
                startDayTxt.gameObject.SetActive(false);
                playButtonText.text = "SIGUIENTE DIA";
            }
            else if(WorldGenerator.instance.currentLevel.levelType == LevelType.COLLECT_GOLD)
            {
                startDayTxt.gameObject.SetActive(false);
            }
        }
        else
        {
            UpdateState();
            nextButton.SetActive(true);
            goldButton.SetActive(true);

            // Only NORMAL losses offer a retry of the same day; other level types show the
            // next-day text on a loss.
            if (WorldGenerator.instance.currentLevel.levelType == LevelType.NORMAL)
            {
                playButtonText.text = "REINTENTAR";

                startDayTxt.gameObject.SetActive(true);
                startDayTxt.text = "DÍA " + PlayerProperties.instance.playerData.level.ToString();
            }
            else
            {
                playButtonText.text = "SIGUIENTE DIA";
            }
        }
    }

    public void OnShowWindowFinished()
    {
        optionButtons.gameObject.SetActive(true);
    }

    /// <summary>
    /// Punches the window and fades the background while the option buttons drop to y -1000; the
    /// objects are deactivated only in OnHideWindowFinished, once the punch completes.
    /// </summary>
    public void OnHideWindow()
    {
        currentWindow.transform.DOPunchScale(Vector3.one * 0.35f, 0.25f, 10, 1).SetEase(showEase).OnComplete(OnHideWindowFinished);
        background.DOFade(0, 0.25f);

        optionButtons.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -1000), 0.2f).SetEase(Ease.Linear);
    }

    public void OnHideWindowFinished()
    {
        optionButtons.SetActive(false);
        currentWindow.SetActive(false);
        background.gameObject.SetActive(false);
    }

    public void OnBackToMenu()
    {
        GameManager.instance.worldType = WorldType.BASE;
        SceneLoader.instance.LoadScene(1, 1, 0);
    }

    /// <summary>
    /// Quest and world type are set before the UI is hidden and scene 1 loads, with shorter load
    /// times than the other loads here.
    /// </summary>
    public void PlayGoldLevel()
    {
        GameManager.instance.currentLvlType = QuestType.COLLECT_GOLD;
        GameManager.instance.worldType = WorldType.FOREST;

        UIController.instance.HideAllEnabledUI();

        SceneLoader.instance.LoadScene(1, 0.3f, 0.3f);
    }

    /// <summary>
    /// Runs every frame while the unlock time is in the future. The label shows only the Minutes
    /// and Seconds parts, so a wait of 1 hour 5 minutes reads 05:00. Once the time passes the loop
    /// ends and UpdateState switches to the play button.
    /// </summary>
    public IEnumerator UpdateTime()
    {
        bool first = true;

        do
        {
            TimeSpan t = PlayerProperties.instance.playerData.levelData.unlockLevelDateTime - UnbiasedTime.Instance.Now();
            historyButton.timeLeftLabel.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");

            // Recomputed on the first frame and whenever the whole remaining seconds are a
            // multiple of 5, which holds on every frame of that second. The price is the remaining
            // minutes and seconds divided by 0.3: 2 minutes 30 seconds gives 150 / 0.3 = 500.
            if ((int)t.TotalSeconds % 5 == 0 || first)
            {
                first = false;

                float restarMinuto = 0.3f;
                priceQuest = Mathf.RoundToInt(((t.Minutes * 60) + t.Seconds) / restarMinuto);
                pricePayQuestTimeLabel.text = priceQuest.ToString();
            }
            yield return null;
        }
        while (PlayerProperties.instance.playerData.levelData.unlockLevelDateTime > UnbiasedTime.Instance.Now());

        UpdateState();
    }

    /// <summary>
    /// Switches between the locked state (timer banner, countdown coroutine, pay button) and the
    /// unlocked state (play button, countdown stopped by name). historyButton.available mirrors
    /// this and gates OnStartLevel.
    /// </summary>
    public void UpdateState()
    {
        if (PlayerProperties.instance.playerData.levelData.unlockLevelDateTime > UnbiasedTime.Instance.Now())
        {
            historyButton.timerBanner.SetActive(true);
            StartCoroutine("UpdateTime");
            historyButton.available = false;
            payTimeButton.SetActive(true);
            playButton.SetActive(false);
        }
        else
        {
            historyButton.timerBanner.SetActive(false);
            StopCoroutine("UpdateTime");
            historyButton.available = true;

            payTimeButton.SetActive(false);
            playButton.SetActive(true);
        }
    }

    /// <summary>
    /// Charges the priceQuest last computed by UpdateTime, at most about 5 seconds old; setting the
    /// unlock time to now makes the countdown loop end at its next check and call UpdateState.
    /// Without enough currency the purchase window opens instead.
    /// </summary>
    public void PayTime()
    {
        if (PlayerProperties.instance.playerData.currency >= priceQuest)
        {
            PlayerProperties.instance.playerData.levelData.unlockLevelDateTime = UnbiasedTime.Instance.Now();
            PlayerProperties.instance.OnSpendCurrency(priceQuest);
        }
        else
        {
            IapsWindowController.instance.ShowWindow();
        }
    }

    /// <summary>
    /// Starts the level only when historyButton.available is true, i.e. after UpdateState found the
    /// unlock time passed; quest type COLLECT_ADN and world FOREST are set first.
    /// </summary>
    public void OnStartLevel()
    {
        if (!historyButton.available)
        {
            return;
        }

        GameManager.instance.currentLvlType = QuestType.COLLECT_ADN;
        GameManager.instance.worldType = WorldType.FOREST;
        UIController.instance.HideAllEnabledUI();
        SceneLoader.instance.LoadScene(1, 2f, 0.05f);
    }
}
