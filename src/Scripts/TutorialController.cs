/*
 * Runs the game's tutorial as a singleton that survives scene loads. It loads saved progress from
 * PlayerPrefs, runs one TutorialStep at a time in the TutorialBehaviour coroutine, and saves the
 * checkpoint or step number as progress is made. Each action goes through ProcessAction, which
 * moves the action through its states, shows its message, and starts the event-specific highlight
 * and cleanup coroutines chosen by eventID. Game code reports what the player did through the
 * On... callbacks, which finish the current action only when its eventID matches. ProcessAction
 * polls for that and then moves on.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake. TutorialStep.Finish and TutorialStep.isCurrentActionCheckpoint read it,
    /// so the controller must be awake before steps run.
    /// </summary>
    public static TutorialController instance;

    [Header("TESTING")]
    public bool skipTutorial = false;
    public Canvas tutorialCanvas;
    public Camera tutorialCamera;
    public TutorialMessageBehaviour messageBehaviour;
    public Image targetMark;

    [SerializeField]
    public TutorialStep currentStep = null;
    /// <summary>
    /// step is the stepID of the main step to play next, and checkpoint is the last checkpoint
    /// reached inside it. Both are stored as JSON under the "tutorial" key.
    /// </summary>
    public PlayerTutorialData tutorialPlayerData;
    public bool tutorialIsInitialized = false;

    public bool debugEnabled = false;

    /// <summary>
    /// True when no tutorial is running, or when the running action both allows interaction and is
    /// in the WORKING state. While a message is still starting or finishing, input is blocked.
    /// </summary>
    public bool canInteract { get {
            return (!tutorial_enabled || currentStep == null || (tutorial_enabled && currentStep.currentAction.interactionEnabledWhileThisAction && currentStep.currentAction.working));
        } }

    public TutorialManagerHolder tutorialData;

    /// <summary>
    /// Recomputed on every LoadTutorialData call from the saved step and skipTutorial.
    /// </summary>
    public bool tutorial_enabled = false;
    public Transform highlightPanel;
    public Transform rotationFixParent;

    [Header("SHADERS")]
    public Shader highlightShader;
    public Shader normalShader;
    
    public HighlightItem highlightedItem = null;
    public HighlightUIItem highlightedUIItem = null;
    /// <summary>
    /// The weapon, box and ADN objects are copies that HighlightItem places over their world
    /// counterparts, so they show above the dimmed panel.
    /// </summary>
    public GameObject weaponItem;
    public GameObject boxItem;
    public GameObject adnItem;
    /// <summary>
    /// Set by OnCreateADNOnTutorial and used as the position reference when event 8 highlights the
    /// ADN.
    /// </summary>
    private GameObject floorADNItem;
    public GameObject hand;
    public Block tutorialADNBlock;

    /// <summary>
    /// Steps are reset before loading so no stale action state survives. Default data is written
    /// when the key is missing, so LoadData always finds a stored string.
    /// </summary>
    private void Awake () {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        OnRestartTutorial();
        if(!PlayerPrefs.HasKey("tutorial")) {
            InitializeTutorialData();
        }
        LoadTutorialData();
    }

    /// <summary>
    /// The helicopter animation plays only for the very first main step. Play then resumes at the
    /// main step whose stepID equals the saved step number.
    /// </summary>
    public void OnStartTutorial () {
        Debug.Log("Tutorial step count = " + tutorialData.tutorialSteps.Count);

        if (tutorialPlayerData.step == 0) {
            StartLevelManager.instance.ShowHelicopterAnimation(true);
        }

        StartCoroutine("TutorialBehaviour", tutorialData.tutorialSteps.Find((step) => step.stepID == tutorialPlayerData.step));
    }

    public void OnStartMenuTutorial (UIState t)
    {
        Debug.Log("OnStartMenuTutorial " + t.ToString());
        // Picks the menu step registered for the given UI state.
        StartCoroutine("TutorialBehaviour", tutorialData.menuSteps.Find((step) => step.type == t).step);
    }

    public void OnStartUnlockTutorial (TutorialStep step)
    {
        Debug.Log("OnStartTutorial ");
        StartCoroutine("TutorialBehaviour", step);
    }

    public void InitializeTutorialData () {
        tutorialPlayerData = new PlayerTutorialData();
        PlayerPrefs.SetString("tutorial", tutorialPlayerData.ToJSON().ToString());
    }

    public void SaveTutorialData () {
        PlayerPrefs.SetString("tutorial", tutorialPlayerData.ToJSON().ToString());
    }

    /// <summary>
    /// Example: with main steps whose last stepID is 3, a saved step of 4 means all steps are done
    /// and the tutorial is disabled. A saved step of 3 or lower keeps it enabled.
    /// </summary>
    public void LoadTutorialData () {
        tutorialPlayerData = new PlayerTutorialData();
        tutorialPlayerData.LoadData(PlayerPrefs.GetString("tutorial"));

        if (skipTutorial || tutorialPlayerData.step > tutorialData.tutorialSteps[tutorialData.tutorialSteps.Count - 1].stepID) {
            tutorial_enabled = false;
        } else {
            tutorial_enabled = true;
        }

        Debug.Log("Mark tutorial as enabled = " + tutorial_enabled);
    }

    public void CheckTutorialProgress () {
        // Saves only when the current action index has a checkpoint above the saved one. Replaying
        // earlier actions therefore never lowers saved progress.
        if (currentStep.isCurrentActionCheckpoint) {
            int checkpoint = currentStep.checkpoints.Find((ch) => ch.actionID == currentStep.group._currentAction).checkPoint;
            tutorialPlayerData.checkpoint = checkpoint;
            SaveTutorialData();
        }
    }

    /// <summary>
    /// Used when resuming a main step from a checkpoint. Fade-and-wait actions with a trigger that
    /// come before the saved checkpoint's action are skipped. Example: if the saved checkpoint maps
    /// to actionID 5, qualifying actions 0 to 4 return true and are not replayed.
    /// </summary>
    public bool ShouldSkip () {
        TutorialAction action = currentStep.currentAction;
        int indexAction = currentStep.group._currentAction;

        if (tutorialPlayerData.step == currentStep.stepID && currentStep.checkpoints != null && currentStep.checkpoints.Count > 0 && currentStep.GetCheckPointData(tutorialPlayerData.checkpoint).actionID > indexAction &&
            action.actionType == TutorialActionType.FadeAndWait && action.fadeData.fadeEnabled && action.fadeData.triggerEnabled) {
            // A skipped event -1 never runs its start handler, so the quest widget it would have
            // revealed is shown here instead.
            if(action.eventData.eventID == -1) {
                //start quest animation
                UIController.instance.ui_widgets[5].Show(true);
                UIController.instance.UpdateQuestIcon();
            }
            return true;
        }

        return false;
    }
    /// <summary>
    /// Switches the overlay canvas and its camera on or off together.
    /// </summary>
    public void SetTutorialConfiguration (bool t) {
        tutorialCanvas.enabled = t;
        tutorialCamera.gameObject.SetActive(t);
    }

    /// <summary>
    /// Processes the current action, then calls Next. Next either moves to the following action or
    /// marks the step completed after the last one, so each action is visited exactly once.
    /// </summary>
    public IEnumerator TutorialBehaviour (TutorialStep playStep) {
        currentStep = playStep;

        currentStep.OnStartStep();
        SetTutorialConfiguration(true);

        while (currentStep.completed == false) {
            // Menu and unlock steps always run every action. Main steps run only the actions
            // ShouldSkip does not skip. A skipped action is still passed over by Next.
            if (playStep.stepType == TutorialStepType.MENU || (playStep.stepType == TutorialStepType.MAIN && ShouldSkip() == false) || playStep.stepType == TutorialStepType.UNLOCK) {
                yield return StartCoroutine( ProcessAction(currentStep.currentAction));
                CheckTutorialProgress();
            }
            
            currentStep.Next();
        }

        Debug.Log("Step completed!");

        OnFinishTutorial();
    }

    /// <summary>
    /// A main step advances the saved step and restarts its checkpoint at 0. A menu step clears the
    /// flag for the menu it covered, so that menu's tutorial is not offered again.
    /// </summary>
    public void OnFinishTutorial () {
        SetTutorialConfiguration(false);

        if(currentStep.stepType == TutorialStepType.MAIN) {
            tutorialPlayerData.step++;
            tutorialPlayerData.checkpoint = 0;
        }else if(currentStep.stepType == TutorialStepType.MENU) {
            TutorialMenuStep menuStep = tutorialData.menuSteps.Find((tms) => tms.step == currentStep);
            if (menuStep.type == UIState.MARKET) {
                tutorialPlayerData.tutorial_herreria_enabled = false;
            } else if (menuStep.type == UIState.HELIPORT) {
                tutorialPlayerData.tutorial_helipuerto_enabled = false;
            } else if (menuStep.type == UIState.GIFTS) {
                tutorialPlayerData.tutorial_granja_enabled = false;
            } else if (menuStep.type == UIState.LABORATORY) {
                tutorialPlayerData.tutorial_laboratorio_enabled = false;
            }
        }

        // Reloading after saving recomputes tutorial_enabled for the new step. When it turns off,
        // the normal game UI is restored.
        SaveTutorialData();
        LoadTutorialData();
        currentStep = null;

        if (!tutorial_enabled) {
            UIController.instance.ShowUIByCurrentGameState();
        }
    }

    /// <summary>
    /// Stops every coroutine on this object and rewinds all main, menu and unlock steps to their
    /// first action.
    /// </summary>
    public void OnRestartTutorial () {
        StopAllCoroutines();
        highlightedItem = null;
        currentStep = null;

        foreach (TutorialStep s in tutorialData.tutorialSteps)
        {
            s.Reset();
        }

        foreach (TutorialMenuStep ms in tutorialData.menuSteps) {
            ms.step.Reset();
        }

        foreach (TutorialStep ms in tutorialData.unlock_steps) {
            ms.Reset();
        }
    }
    
    /// <summary>
    /// Moves the action from PENDING_TO_BE_STARTED to WORKING after its start delay. It then waits
    /// until a callback, the lifetime or OnClickContinue takes it out of WORKING. After that it
    /// runs cleanup and the finish delay, and ends with the action COMPLETED.
    /// </summary>
    public IEnumerator ProcessAction (TutorialAction action) {

        action.OnStartProcess();
        yield return new WaitForSeconds(action.waitTimeForStartAction);

        action.OnStartTask();

        if (action.messageData.messageEnabled) {
            messageBehaviour.Initialize(action);
            messageBehaviour.StartCoroutine("ShowMessage", true);

            // Looks ahead to the next action in the group to decide whether the message box should
            // carry on into it.
            bool lastAction = currentStep.group.mActions.Count - 1 == currentStep.group._currentAction;
            TutorialAction nextAction = null;
            if (!lastAction) {
                nextAction = currentStep.group.mActions[currentStep.group._currentAction + 1];
            }

            // The next icon shows only when the next action also has a message that appears at
            // once, with no start wait and no message delay.
            if (nextAction == null || !nextAction.messageData.messageEnabled || (nextAction.messageData.messageEnabled && (nextAction.waitTimeForStartAction > 0 || nextAction.messageData.delay > 0))) {
                messageBehaviour.nextIcon.SetActive(false);
            } else {
                messageBehaviour.nextIcon.SetActive(true);
            }
        }
        
        // Started without waiting, so the highlight runs alongside the message and the action.
        if (action.eventData.enabled) {
            StartCoroutine("OnActionEventStarted");
        }

        // LifeTime actions finish by themselves after actionLifeTime seconds. ImmediateAction
        // finishes straight away. Other types wait for an outside call to MarkAsFinished.
        if (action.actionType == TutorialActionType.LifeTime) {
            yield return new WaitForSeconds(action.actionLifeTime);
            action.MarkAsFinished();
        } else if (action.actionType == TutorialActionType.ImmediateAction) {
            action.MarkAsFinished();
        }

        // Polls once per frame until the action leaves the WORKING state.
        while (action.working == true) {
            yield return null;
        }

        if (action.messageData.messageEnabled && messageBehaviour.isEnabled) {
            bool lastAction = currentStep.group.mActions.Count - 1 == currentStep.group._currentAction;
            TutorialAction nextAction = null;
            if (!lastAction) {
                nextAction = currentStep.group.mActions[currentStep.group._currentAction + 1];
            }


            // The message is hidden only when the next action does not continue it. Otherwise the
            // box stays open for the next message.
            if (nextAction == null || !nextAction.messageData.messageEnabled || (nextAction.messageData.messageEnabled && (nextAction.waitTimeForStartAction > 0 || nextAction.messageData.delay > 0))) {
                messageBehaviour.StopCoroutine("ShowMessage");

                if (!messageBehaviour.isReady) {
                    messageBehaviour.ForceReady();
                }

                // With an event running, the hide animation is not awaited, so the event cleanup
                // can start at the same time.
                if (action.eventData.enabled) {
                    messageBehaviour.StartCoroutine("ShowMessage", false);
                } else {
                    yield return messageBehaviour.StartCoroutine("ShowMessage", false);
                }
            }
        }

        if (action.eventData.enabled) {
            yield return StartCoroutine("OnActionEventFinished");
        }

        action.OnFinishTask();
        yield return new WaitForSeconds(action.waitTimeForFinishAction);
        action.OnFinishProcess();
    }

    /// <summary>
    /// A click finishes a working action only when its fade trigger is enabled and the message is
    /// ready. Otherwise the click only calls ForceReady on the message, so a second click is
    /// needed.
    /// </summary>
    public void OnClickContinue () {
        if (currentStep.currentAction.actionState == TutorialActionState.WORKING) {
            if (currentStep.currentAction.fadeData.triggerEnabled && messageBehaviour.isReady) {
                AudioManager.instance.PlaySound( "popup_accept");
                currentStep.currentAction.MarkAsFinished();
            } else {
                messageBehaviour.ForceReady();
            }
        }
    }

    /// <summary>
    /// Each callback below finishes the current action only when its eventID matches the game event
    /// it reports. Calls at other times do nothing.
    /// </summary>
    public void OnCompleteLevel () {
        if(currentStep != null && currentStep.currentAction.eventData.eventID == 12) {
            AudioManager.instance.PlaySound( "step_completed");
            currentStep.currentAction.MarkAsFinished();
        }
    }

    /// <summary>
    /// Counts unscaled time, so the wait still ends while Time.timeScale is 0. With seconds of 0
    /// the first ratio is NaN, the test fails and the loop ends at once.
    /// </summary>
    public IEnumerator WaitForRealSeconds (float seconds) {
        float timer = 0f;
        while(timer / seconds < 1) {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    public void OnOpenTheHouse () {
        if(currentStep != null && currentStep.currentAction.eventData.eventID == 1) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    /// <summary>
    /// Keeps the spawned block and its floor item so that event 8 can later highlight the item and
    /// select the block.
    /// </summary>
    public void OnCreateADNOnTutorial (Block b) {
        if(currentStep != null && currentStep.currentAction.eventData.eventID == 7) {
            tutorialADNBlock = b;
            floorADNItem = ((Action_Block)b.bHelper).actionItem.gameObject;
            currentStep.currentAction.MarkAsFinished();
            CrossyController.instance.OnForceFinishPath(ForcePathType.None);
        }
    }

    public void OnTakeFirstADN () {
        if(currentStep != null && currentStep.currentAction.eventData.eventID == 9) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    /// <summary>
    /// Column 11 or beyond completes event 0 on any row. The forced path end happens only while no
    /// checkpoint has been saved yet.
    /// </summary>
    public void OnPlayerReachBlock (Block b) {
        //If is the last block
        if(b.rowIndex == 5 && b.columnIndex == 21) {
            if (currentStep != null && currentStep.currentAction.eventData.eventID == 10) {
                AudioManager.instance.PlaySound( "step_completed");
                currentStep.currentAction.MarkAsFinished();
                CrossyController.instance.OnForceFinishPath(ForcePathType.None);
            }
        } else if(b.columnIndex >= 11) {
            if (currentStep != null && currentStep.currentAction.eventData.eventID == 0) {
                AudioManager.instance.PlaySound( "step_completed");
                currentStep.currentAction.MarkAsFinished();
                if(tutorialPlayerData.checkpoint == 0) {
                    CrossyController.instance.OnForceFinishPath(ForcePathType.None);
                }
            }
        }
    }

    public void OnClickTakeBox () {
        if (currentStep != null && currentStep.currentAction.eventData.eventID == 2) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    public void OnClickTakeWeapon () {
        if (currentStep != null && currentStep.currentAction.eventData.eventID == 3) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    public void OnClickTakeADN () {
        if (currentStep != null && currentStep.currentAction.eventData.eventID == 8) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    public void OnCharacterArrived () {
        AudioManager.instance.PlaySound( "step_completed");
        currentStep.currentAction.MarkAsFinished();
    }

    public void OnClickFarmButton () {
        if(currentStep != null && currentStep.currentAction != null && currentStep.currentAction.eventData.eventID == 14) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    public void OnClickRescue() {
        if (currentStep != null && currentStep.currentAction != null && currentStep.currentAction.eventData.eventID == 16) {
            currentStep.currentAction.MarkAsFinished();
        }
    }

    /// <summary>
    /// Sets up the scene for the action's eventID. OnActionEventFinished undoes the matching case
    /// after the action ends. IDs with no case, or empty cases, need no setup.
    /// </summary>
    public IEnumerator OnActionEventStarted () {
        int actionID = currentStep.currentAction.eventData.eventID;
        switch (actionID) {
            case -3:
                // Stops the first zombie HUD from updating while it is highlighted. Event -3
                // cleanup turns updating back on.
                UIController.instance.zombies_huds[0].update = false;
                StartCoroutine("HighlightUIItem", UIController.instance.zombies_huds[0].hud);
                break;
            case -2:
                RectTransform optionsPanel = SettingsManager.instance.ShowTutorialOptions();
                StartCoroutine("HighlightUIItem", optionsPanel.gameObject);
                break;
            case -1:
                UIController.instance.ui_widgets[5].Show(true);
                UIController.instance.UpdateQuestIcon();

                StartCoroutine("HighlightUIItem", UIController.instance.ui_widgets[5].ui);

                // Places the quest panel off screen at (-1025, -1350), then slides it to (-175.62,
                // 0) over 0.75 seconds.
                UIController.instance.ui_widgets[5].ui.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-1025.0f, -1350);
                UIController.instance.ui_widgets[5].ui.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-175.6200f, 0f), 0.75f);
                break;
            case 0:
                UIController.instance.OnCreateQuestTargetHUDs();
                break;
            case 1:
                break;
            case 2:
                // The box and the weapon both come from grid cell [1, 16]. The copy is shown over
                // that block's action item.
                Block boxBlock = WorldGenerator.instance.grid[1, 16];
                StartCoroutine(HighlightItem(boxItem, ((Action_Block)boxBlock.bHelper).actionItem.gameObject));
                break;
            case 3:
                Block weaponBlock = WorldGenerator.instance.grid[1, 16];
                GameObject weapon_item = ((Action_Block)weaponBlock.bHelper).actionItem.gameObject;
                // Spins the weapon copy 360 degrees every 3 seconds, looping without end.
                weaponItem.transform.GetChild(0).DORotate(new Vector3(0f, 360f, 0f), 3f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
                StartCoroutine(HighlightItem(weaponItem, weapon_item));
                break;
            case 4:
                UIController.instance.ui_widgets[(int)UIWidgets.LIFE_INFO].Show(true);
                CrossyController.instance.life.slider.gameObject.SetActive(true);
                CrossyController.instance.OnStartAutomaticAttack();
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
                adnItem.transform.GetChild(0).DORotate(new Vector3(0f, 0f, 360f), 3f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
                StartCoroutine(HighlightItem(adnItem, floorADNItem));
                break;
            case 11:
                // The camera is locked, moved over 1 second to 4 units right of and 7 units in
                // front of the trap door, and held for 1 second. It is then centred back on the
                // player and unlocked. This event finishes its own action.
                CameraBehaviour.instance.canMove = false;
                Vector3 newCamPosition = new Vector3(WorldGenerator.instance.trapDoorBlock.transform.position.x + 4f, CameraBehaviour.instance.transform.position.y, WorldGenerator.instance.trapDoorBlock.transform.position.z - 7);
                yield return CameraBehaviour.instance.transform.DOMove(newCamPosition, 1.0f).WaitForCompletion();
                yield return new WaitForSeconds(1f);
                var t = CameraBehaviour.instance.CenterCameraOnPlayer(0.5f, 0.25f);
                yield return t.WaitForCompletion();
                CameraBehaviour.instance.canMove = true;
                currentStep.currentAction.MarkAsFinished();
                break;
            case 13:
                break;
            case 14:
                GameObject inferiorBar = UIController.instance.ui_widgets[7].ui;
                GameObject hItem = MenuManager.instance.menu_windows.Find((MenuWindow mw) => mw.mWindow.windowType == UIState.GIFTS).mWindow.menuButton;
                // The button's screen position is taken under the UI camera before the bottom bar
                // is moved into the tutorial canvas.
                Vector3 camPosition = UIController.instance.uiCamera.WorldToScreenPoint(hItem.transform.position);

                var rtrans = inferiorBar.GetComponent<RectTransform>();

                // As the first child of the tutorial canvas, the bar draws behind that canvas's
                // highlight panel. Zeroing the horizontal offsets stretches it to full width
                // again.
                inferiorBar.transform.SetParent(tutorialCanvas.transform);
                inferiorBar.transform.SetAsFirstSibling();
                rtrans.offsetMin = new Vector2(0f, rtrans.offsetMin.y);
                rtrans.offsetMax = new Vector2(0f, rtrans.offsetMax.y);
                // The layout group is turned off so it cannot pull the moved button back into
                // line.
                inferiorBar.transform.GetChild(0).GetComponent<HorizontalLayoutGroup>().enabled = false;
                StartCoroutine("HighlightUIItem", hItem);
                // Converts the saved screen point through the tutorial camera, so the button stays
                // on the same spot on screen after the canvas change.
                hItem.transform.position = tutorialCamera.ScreenToWorldPoint(camPosition);
                hand.gameObject.SetActive(true);
                hand.transform.DOKill();
                hand.transform.position = hItem.transform.position;
                break;
            case 15:
                // Uses the same screen-point conversion as case 14 to move the take button into
                // tutorial camera space.
                Vector3 camPos = UIController.instance.uiCamera.WorldToScreenPoint(GiftManager.instance.takeButton.gameObject.transform.position);
                
                StartCoroutine("HighlightUIItem", GiftManager.instance.takeButton.gameObject);
                GiftManager.instance.takeButton.transform.position = tutorialCamera.ScreenToWorldPoint(camPos);
                hand.gameObject.SetActive(true);
                hand.transform.DOKill();
                hand.transform.position = GiftManager.instance.takeButton.transform.position;
                break;
            case 16:
                Vector3 camPos2 = UIController.instance.uiCamera.WorldToScreenPoint(GiftManager.instance.info_tutorial.transform.position);
                
                StartCoroutine("HighlightUIItem", GiftManager.instance.info_tutorial.gameObject);
                GiftManager.instance.info_tutorial.transform.position = tutorialCamera.ScreenToWorldPoint(camPos2);
                hand.gameObject.SetActive(true);
                hand.transform.DOKill();
                hand.transform.position = GiftManager.instance.infoPanel.transform.position;
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Wraps the UI item for later restoring and fades the dimming panel in to 0.65 alpha over 0.25
    /// seconds. Killing earlier tweens first stops a running fade-out from fighting this one.
    /// </summary>
    public IEnumerator HighlightUIItem (GameObject item) {

        highlightedUIItem = new HighlightUIItem(item);

        highlightPanel.gameObject.SetActive(true);
        highlightPanel.GetComponent<Image>().DOKill();
        yield return highlightPanel.GetComponent<Image>().DOFade(0.65f, 0.25f);
    }

    /// <summary>
    /// Restores the item wrapped by HighlightUIItem, fades the panel out, and then hides it.
    /// </summary>
    public IEnumerator UnhighlightSelectedUIItem () {
        highlightedUIItem.Restore();
        highlightPanel.GetComponent<Image>().DOKill();
        yield return highlightPanel.GetComponent<Image>().DOFade(0.0f, 0.25f);
        highlightPanel.gameObject.SetActive(false);
        highlightedUIItem = null;
    }

    /// <summary>
    /// Maps the reference object's world position through the main camera's viewport into the
    /// tutorial camera. The copy then appears over the real object.
    /// </summary>
    public IEnumerator HighlightItem (GameObject item, GameObject refItem) {

        Vector3 worldPosition = refItem.transform.position;
        Vector3 vpPoint = Camera.main.WorldToViewportPoint(worldPosition);
        Vector3 uiWorldPosition = tutorialCamera.ViewportToWorldPoint(vpPoint);
        // A fixed depth of 5 puts the copy at a set distance in front of the tutorial camera.
        uiWorldPosition.z = 5;
        item.transform.position = uiWorldPosition;

        highlightPanel.gameObject.SetActive(true);
        highlightPanel.GetComponent<Image>().DOKill();
        yield return highlightPanel.GetComponent<Image>().DOFade(0.65f, 0.25f);
        item.gameObject.SetActive(true);

        // Raises the target mark and the hand by 1.5% of the screen height. Example: a viewport
        // point of (0.5, 0.4) becomes (0.5, 0.415).
        vpPoint.y += 0.015f;
        uiWorldPosition = tutorialCamera.ViewportToWorldPoint(vpPoint);
        targetMark.transform.gameObject.SetActive(true);
        targetMark.transform.position = uiWorldPosition;

        hand.gameObject.SetActive(true);
        hand.transform.DOKill();
        uiWorldPosition = tutorialCamera.ViewportToWorldPoint(vpPoint);
        hand.transform.position = uiWorldPosition;
    }

    /// <summary>
    /// Undoes the setup for the current eventID after the action has finished.
    /// </summary>
    public IEnumerator OnActionEventFinished () {
        int actionID = currentStep.currentAction.eventData.eventID;
        switch (actionID) {
            case -3:
                StartCoroutine("UnhighlightSelectedUIItem");
                UIController.instance.zombies_huds[0].update = true;
                break;
            case -2:
                StartCoroutine("UnhighlightSelectedUIItem");
                break;
            case -1:
                StartCoroutine("UnhighlightSelectedUIItem");
                break;
            case 0:
                break;
            case 2:
                Block boxBlock = WorldGenerator.instance.grid[1, 16];
                // Selecting the real block makes the game carry out the box pickup the player was
                // shown. The highlighted copy is then hidden.
                CrossyController.instance.OnActionBlockSelected(boxBlock);
                boxItem.gameObject.SetActive(false);
                StartCoroutine("UnhighlightSelectedItem");
                break;
            case 3:
                Block weaponBlock = WorldGenerator.instance.grid[1, 16];
                CrossyController.instance.OnActionBlockSelected(weaponBlock);
                weaponItem.gameObject.SetActive(false);
                StartCoroutine("UnhighlightSelectedItem");
                break;
            case 4:
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
                CrossyController.instance.OnActionBlockSelected(tutorialADNBlock);
                adnItem.gameObject.SetActive(false);
                StartCoroutine("UnhighlightSelectedItem");
                break;
            case 9:
                break;
            case 13:
                break;
            case 14:
                hand.gameObject.SetActive(false);
                GameObject inferiorBar = UIController.instance.ui_widgets[7].ui;
                GameObject hItem = MenuManager.instance.menu_windows.Find((MenuWindow mw) => mw.mWindow.windowType == UIState.GIFTS).mWindow.menuButton;
                // Returns the bar to the main canvas at sibling index 2 with full width, and turns
                // its layout back on so the button is laid out normally again.
                inferiorBar.transform.SetParent(UIController.instance.canvas.transform);
                inferiorBar.transform.SetSiblingIndex(2);
                var rtrans = inferiorBar.GetComponent<RectTransform>();
                rtrans.offsetMin = new Vector2(0f, rtrans.offsetMin.y);
                rtrans.offsetMax = new Vector2(0f, rtrans.offsetMax.y);
                inferiorBar.transform.GetChild(0).GetComponent<HorizontalLayoutGroup>().enabled = true;

                StartCoroutine("UnhighlightSelectedUIItem");
                hItem.transform.SetSiblingIndex(2);
                break;
            case 15:
                hand.gameObject.SetActive(false);
                GameObject parentItem = GiftManager.instance.takeButton.gameObject;
                Vector3 camPosition = tutorialCamera.WorldToScreenPoint(parentItem.transform.position);
                
                StartCoroutine("UnhighlightSelectedUIItem");
                // The reverse of case 15's conversion, from tutorial camera space back to UI
                // camera space, so the button keeps its place on screen.
                parentItem.transform.position = UIController.instance.uiCamera.ScreenToWorldPoint(camPosition);
                break;
            case 16:
                hand.gameObject.SetActive(false);
                GameObject info_item = GiftManager.instance.info_tutorial.gameObject;
                Vector3 camPosition_info = tutorialCamera.WorldToScreenPoint(info_item.transform.position);
                
                StartCoroutine("UnhighlightSelectedUIItem");
                info_item.transform.position = UIController.instance.uiCamera.ScreenToWorldPoint(camPosition_info);
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Stops the hand's tweens, hides the target mark, fades the panel out, and then hides the
    /// panel and the hand.
    /// </summary>
    public IEnumerator UnhighlightSelectedItem () {
        hand.transform.DOKill();
        targetMark.transform.gameObject.SetActive(false);
        highlightPanel.GetComponent<Image>().DOKill();
        yield return highlightPanel.GetComponent<Image>().DOFade(0.0f, 0.25f);
        highlightPanel.gameObject.SetActive(false);
        hand.gameObject.SetActive(false);
    }

    public void OnLoadFirstCheckPoint() {

    }

}
