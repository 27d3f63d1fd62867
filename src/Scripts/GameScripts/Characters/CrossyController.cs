/*
 * Runs the player character on the block grid. It places the character at a start block, turns
 * block, action and zombie selections into target objects (currentTarget, a queued nextTarget and
 * the attack target targetSelected), and answers the walker's path callbacks by switching mState.
 * Attacks run as coroutines started by name. UpdateAttackMode picks the nearest zombie,
 * AttackZombieBehaviour checks range and zone reachability, and AttackZombie times a single strike
 * that ends in OnStartAttackZombie and OnFinishAttackZombie. Incoming hits pass through armor
 * subtraction and the life component, and end in OnDied when life reaches zero. Start assigns
 * instance and walkBehaviour, which later calls such as Initialize read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[RequireComponent(typeof (WalkBehaviour))]
public class CrossyController : CharacterBehaviour
{
    /// <summary>
    /// Static reference assigned in Start. If several controllers run Start, the last one assigned
    /// is kept.
    /// </summary>
    public static CrossyController instance;
    public MeshRenderer mRenderer;
    /// <summary>
    /// Zombie currently chosen for attack, kept apart from currentTarget so the character can walk
    /// or act while an attack target stays selected. AttackZombieBehaviour keeps looping while this
    /// is non-null.
    /// </summary>
    public TargetDataCharacter targetSelected;
    /// <summary>
    /// Target queued when a block or action is chosen while currentTarget already exists. It is
    /// created with isMainTarget false and is dropped in OnTargetBlockNotFound when no block can be
    /// found for it.
    /// </summary>
    public TargetDataBase nextTarget;
    /// <summary>
    /// Block click deferred until the next block is reached. ProcessNextBlock replays it through
    /// InputManager and then clears it.
    /// </summary>
    public Block nextClickedBlock;
    public Animation gunAnimation;
    public GameObject zombieAttackEffect;

    /// <summary>
    /// Attack-range display, sized from the selected weapon's attackDistance in OnSelectWeapon and
    /// AttackZombieBehaviour, and shown while automatic attack runs.
    /// </summary>
    public AreaBehaviour mAreaRenderer;
    /// <summary>
    /// Weapon recorded at the start of each strike by OnStartAttackZombie.
    /// </summary>
    public WeaponData attackedWeapon;
    /// <summary>
    /// Graphics transform that is nudged or shaken as strike feedback. Its local position is
    /// tweened back to the value captured before each strike.
    /// </summary>
    public Transform player_graphics;
    /// <summary>
    /// Holds the selected weapon's mesh, offset, rotation and scale outside the base world. It is
    /// also the parent of spawned weapon effect prefabs.
    /// </summary>
    public MeshFilter weaponMesh;
    public GameObject lightsaberEffect;
    /// <summary>
    /// Text color of the floating armor number shown in OnGetAttacked.
    /// </summary>
    public Color armorColor;

    public UnityEngine.UI.Slider loadingSlider;
    
    /// <summary>
    /// Assigns the singleton and caches the required WalkBehaviour that Initialize and the path
    /// code use.
    /// </summary>
    private void Start()
    {
        instance = this;
        walkBehaviour = GetComponent<WalkBehaviour>();
    }

    /// <summary>
    /// Clears all three targets, picks the start block, registers on it and snaps position,
    /// rotation and scale to that block. Outside the base world the start is the block offset by
    /// (0, 1) from startPointBlock. In the base world it is grid cell [3,17], with the character
    /// facing -Z.
    /// </summary>
    public override void Initialize()
    {
        currentTarget = null;
        targetSelected = null;
        nextTarget = null;

        if (GameManager.instance.worldType != WorldType.BASE)
        {
            currentBlock = GridUtilities.GetBlockWithOperation(WorldGenerator.instance.startPointBlock, new Vector2(0, 1));
        }
        else
        {
            currentBlock = WorldGenerator.instance.grid[3, 17];
            transform.forward = -Vector3.forward;
        }
        
        if (currentBlock == null)
        {
            Debug.LogError("No se ha encontrado una posicion para el player!!!");
        }
        
        // Registers this character on the start block before the transform is moved onto it.
        currentBlock.SetCharacter(this);
        
        mTrans.rotation = Quaternion.identity;
        mState = CharacterState.None;
        transform.parent = null;
        var pos = currentBlock.transform.position;
        // The character stands at the block's characterHeight rather than at the block's own y
        // position.
        pos.y = currentBlock.characterHeight;
        mTrans.position = pos;
        mTrans.localScale = Vector3.one;
        // Step time is the inverse of move speed. For example, a moveSpeed of 4 gives 0.25 seconds
        // per block.
        walkBehaviour.stepDuration = 1f / PlayerProperties.instance.moveSpeed;
        
        // After winning a rescue quest in the base world, the walk to the menu position waits 4
        // seconds. In every other case it starts at once.
        float delay = 0;
        if (GameManager.instance.worldType == WorldType.BASE)
        {
            if (GameManager.instance.lastResult == LevelResult.WIN)
            {
                if (GameManager.instance.lastLevelType == QuestType.RESCUE_BLACKSMITH ||
                    GameManager.instance.lastLevelType == QuestType.RESCUE_FARMER ||
                    GameManager.instance.lastLevelType == QuestType.RESCUE_SCIENTIST)
                {
                    delay = 4;
                }
            }
            
            
            // Started by string name with a single argument, which is the form that allows
            // StartCoroutine(string, object).
            StartCoroutine("GoToMenuPosition",delay);
        }
    }

    /// <summary>
    /// Waits for the delay, then walks to grid cell [4,21], but only if the character is still
    /// idle. It schedules LookDown after seven step durations; with a stepDuration of 0.25 that is
    /// 1.75 seconds.
    /// </summary>
    public IEnumerator GoToMenuPosition(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        if (mState == CharacterState.None)
        {
            OnSelectBlockTarget(WorldGenerator.instance.grid[4, 21]);
    
            Invoke("LookDown", walkBehaviour.stepDuration * 7);
        }

    }

    public void LookDown()
    {
        SetLookDirection(CharacterLookDirection.Down);
    }

    /// <summary>
    /// Tells PlayerProperties the level started. Automatic targeting is enabled only in the FOREST
    /// world.
    /// </summary>
    public void OnReadyToPlay()
    {
        PlayerProperties.instance.OnStartLevel();

        if (GameManager.instance.worldType == WorldType.FOREST)
        {
            OnStartAutomaticAttack();
        }
    }

    /// <summary>
    /// Shows the range area and starts the targeting loop by name. That loop has no exit of its own
    /// and ends when OnCancelGame calls StopAllCoroutines.
    /// </summary>
    public void OnStartAutomaticAttack()
    {
        mAreaRenderer.ShowArea(true);

        StartCoroutine("UpdateAttackMode");
    }

    /// <summary>
    /// On resume after a pause, an attack in progress is abandoned: the state returns to None and
    /// the strike slider is reset. AttackZombieBehaviour is restarted while a target remains, so
    /// the wind-up begins again from zero. An unfinished path is resumed by calling the walker's
    /// OnReachBlock.
    /// </summary>
    public override void OnResumeGame()
    {
        if (mState == CharacterState.Attacking)
        {
            mState = CharacterState.None;
            StopAttackingCoroutines();
            if (targetSelected != null)
            {
                StartCoroutine("AttackZombieBehaviour");
            }

            life.attackSlider.DOKill();
            life.attackSlider.value = 0;
            life.attackSlider.gameObject.SetActive(false);
        }

        if (walkBehaviour.path != null)
        {
            if (walkBehaviour.path.path != null)
            {
                if (!walkBehaviour.path.pathFinished)
                {
                    walkBehaviour.OnReachBlock();
                }
            }
        }
    }

    /// <summary>
    /// Shuts the character down for the level. The Finished guard makes repeated calls, for example
    /// from OnDied and then elsewhere, do nothing after the first. It force-finishes the path,
    /// stops every coroutine including the targeting loop, resets the base mesh and hides both
    /// sliders and the range area.
    /// </summary>
    public override void OnCancelGame()
    {
        if (mState != CharacterState.Finished)
        {
            Debug.Log("OnCancelGame - " + mState);
            OnForceFinishPath();
            StopAllCoroutines();
            baseMeshFilter.sharedMesh = normalPeana;
            targetSelected = null;

            // Killing with complete set to true finishes running tweens, so the graphics land at
            // their end position instead of freezing mid-shake.
            player_graphics.DOKill(true);

            life.attackSlider.DOKill();
            life.attackSlider.value = 0;
            life.attackSlider.gameObject.SetActive(false);
            life.slider.gameObject.SetActive(false);

            mAreaRenderer.ShowArea(false);
            mState = CharacterState.Finished;
        }
    }


    /// <summary>
    /// Targeting loop, which yields every frame. While attacking is enabled and no strike is
    /// running, it scans zombies_in_scene, skips zombies inside a closed bunker and picks the
    /// nearest by fixedPosition. It then sleeps 0.1 seconds. The 999 starting distance means
    /// zombies 999 or more units away are never picked.
    /// </summary>
    public IEnumerator UpdateAttackMode()
    {
        while (true)
        {
            if (PlayerProperties.instance.attackState == AttackMode.Enabled)
            {
                if(mState != CharacterState.Attacking)
                {
                    ZombieBehaviour nearestZombie = null;
                    float nearestDistance = 999;
                
                    foreach (ZombieBehaviour zombieBehaviour in ZombiesManager.instance.zombies_in_scene)
                    {
                        var bunker = GridUtilities.GetBunkerForBlock(zombieBehaviour.currentBlock);

                        // A zombie standing in a bunker zone is ignored until that bunker is
                        // opened.
                        if (bunker!=null && bunker.type == ZoneType.Bunker)
                        {
                            if (!((BunkerZone) bunker).isOpened)
                            {
                                continue;
                            }
                        }

                        float distance = Vector3.Distance(fixedPosition,zombieBehaviour.fixedPosition);

                        if (distance < nearestDistance)
                        {
                            nearestDistance = distance;
                            nearestZombie = zombieBehaviour;
                        }
                    }
                    if (nearestZombie != null)
                    {
                        // OnZombieSelected is called only when the nearest zombie differs from the
                        // current target. Calling it for the same zombie would instead send the
                        // character walking to that zombie's block.
                        if (targetSelected == null || (targetSelected != null && targetSelected.target != nearestZombie))
                        {
                            OnZombieSelected(nearestZombie, true);
                        }
                        
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                
            }

            // Yields each frame so the infinite loop never blocks, including while attacking or
            // disabled.
            yield return null;
        }

        
    }

    /// <summary>
    /// Switches the active weapon. With replace set, the previous weapon's useAmount in playerData
    /// is zeroed first. The new weapon is looked up by id in WeaponManager, the UI switches between
    /// an infinity icon for minWeapon and ammo counts for others, and the range area is resized.
    /// playerData.weapons must contain an entry for the selected id, because the Find result is
    /// dereferenced.
    /// </summary>
    public void OnSelectWeapon(WeaponData w,bool replace = false)
    {
        
        if (replace && selectedWeapon.weaponID > 0 && selectedWeapon != null)
        {
            PlayerProperties.instance.playerData.weapons
                .Find(pd => pd.id == selectedWeapon.weaponID).useAmount = 0;
        }        
        
        // The lightsaber effect belongs to weapon id 30. It is switched off for the outgoing
        // weapon here and switched on again below if the new weapon has the same id.
        if (selectedWeapon.weaponID == 30)
        {
            lightsaberEffect.SetActive(false);
        }
        
        selectedWeapon = WeaponManager.instance.GetWeaponById(w.weaponID);

        UIController.instance.infinitoIcon.gameObject.SetActive(selectedWeapon == minWeapon);
        UIController.instance.hud_player_infinito.gameObject.SetActive(selectedWeapon == minWeapon);
        UIController.instance.ui_useAmountPlayerTxt.gameObject.SetActive(selectedWeapon != minWeapon);
        UIController.instance.bulletsCurrentAmountTxt.gameObject.SetActive(selectedWeapon != minWeapon);
        
        
        if (selectedWeapon.weaponID == 30)
        {
            lightsaberEffect.SetActive(true);
        }
        
        // Weapon visuals change only outside the base world. A weapon without a mesh clears the
        // displayed mesh instead of leaving the old one.
        if (WorldGenerator.instance.currentWorldType != WorldType.BASE)
        {
            if (selectedWeapon.weaponMesh != null)
            {
                weaponMesh.sharedMesh = selectedWeapon.weaponMesh;
                weaponMesh.transform.localPosition = selectedWeapon.positionOffset;
                weaponMesh.transform.localEulerAngles = selectedWeapon.rotation;
                weaponMesh.transform.localScale = Vector3.one * selectedWeapon.weaponScaler;
            }
            else
            {
                weaponMesh.sharedMesh = null;
            }    
        }
        
        UIController.instance.UpdateWeaponUI();
      
        // The bullet UI shows the stored useAmount for the new weapon's id.
        UIController.instance.UpdateBulletsUI(PlayerProperties.instance.playerData.weapons
            .Find(pd => pd.id == selectedWeapon.weaponID).useAmount);

        mAreaRenderer.Initialize(selectedWeapon.attackDistance);
    }
    
    /// <summary>
    /// Resolves a floor pickup to its WeaponData by id and reuses the main overload.
    /// </summary>
    public void OnSelectWeapon(FloorWeapon w, bool replace = false)
    {
        OnSelectWeapon(WeaponManager.instance.GetWeaponById(w.weaponID),replace);
    }
    
    /// <summary>
    /// Sets the maximum life and re-initializes the life component. The health bar is visible only
    /// outside the base and tutorial worlds.
    /// </summary>
    public void UpdateLife(int lifeAmount)
    {
        maxLife = lifeAmount;
        life.Initialize(this, true);
        if (WorldGenerator.instance.currentWorldType != WorldType.BASE)
        {
            if (WorldGenerator.instance.currentWorldType != WorldType.TUTORIAL)
            {
                life.slider.gameObject.SetActive(true);
            }
            else
            {
                life.slider.gameObject.SetActive(false);
            }
        }
        else
        {
            life.slider.gameObject.SetActive(false);
        }

    }
    
    /// <summary>
    /// Shows a floating label above the character, then falls back to minWeapon. The label's
    /// anchor, 4 units above the character, is projected through Camera.main to the screen and then
    /// into UI space through uiCamera. It pops in over 0.25 seconds and drifts up by one world unit
    /// over 1 second after 0.15 seconds. It shrinks from 1.15 seconds and is destroyed at 1.3
    /// seconds, just as the 0.15-second shrink ends.
    /// </summary>
    public void OnCurrentWeaponFinished()
    {
        var g = Instantiate(UIController.instance.brokenWeaponTxtPrefab, UIController.instance.mainPanel);
        var pos = mTrans.position +  new Vector3(0,4,0);
        var targetView = Camera.main.WorldToScreenPoint(pos);
        g.GetComponent<Text>().text ="¡ARMA ROTA!";
        g.GetComponent<Text>().color = Color.white;
        
        var outline = g.AddComponent<NicerOutline>();
        outline.effectColor = Color.black;
        outline.effectDistance = new Vector2(2,2);
        g.transform.localScale = Vector3.zero;
        g.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InCubic);
        g.transform.position = UIController.instance.uiCamera.ScreenToWorldPoint(targetView);
        g.transform.DOMove(UIController.instance.uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos + Vector3.up * 1.0f)),1).SetDelay(0.15f).SetEase(Ease.OutCubic);
        g.transform.DOScale(Vector3.zero, 0.15f).SetDelay(1.15f);
        Destroy(g.gameObject,1.3f);
        
        OnSelectWeapon(minWeapon);
    }

    /// <summary>
    /// Turns a block click into a movement target. A click inside the heliport zone while it is
    /// disabled is redirected to the trap door block. It shows the quest banner unless the tutorial
    /// is on or the quest is complete, in which case it becomes an action selection. Otherwise the
    /// block becomes the main target when none exists, or else the queued nextTarget.
    /// </summary>
    public void OnSelectBlockTarget(Block b)
    {
        
        if (WorldGenerator.instance.heliportZone.InsideZone(b, true) && !WorldGenerator.instance.heliportZone.isEnabled)
        {
            
            b = WorldGenerator.instance.trapDoorBlock;
            
            if (!TutorialController.instance.tutorial_enabled && !GameManager.instance.QuestCompleted())
            {
                InGameBannersController.instance.ShowQuestBanner();
            }
            else
            {
                OnActionBlockSelected(b);
            }

            return;
        }


        if (currentTarget == null)
        {
            currentTarget = new TargetDataBlock(this,b,true);
        }
        else
        {
            nextTarget = new TargetDataBlock(this,b,false);
        }
    }

    /// <summary>
    /// Stores a click to replay when the next block is reached, through ProcessNextBlock.
    /// </summary>
    public void SetNextTarget(Block nextBlock)
    {
        nextClickedBlock = nextBlock;
    }

    /// <summary>
    /// Chooses or toggles the attack target. If attacking is enabled and the same zombie is chosen
    /// again, the character walks to its block and keeps the target. Otherwise the old target is
    /// cancelled and remembered in zTarget. A new target is created only if it differs from the one
    /// just cancelled. For example, if targetSelected is A and attack is not enabled, choosing A
    /// again cancels it and leaves no target.
    /// </summary>
    public void OnZombieSelected(CharacterBehaviour targetZombie, bool autoSelected = true)
    {
        CharacterBehaviour zTarget = null;
        if (targetSelected != null)
        {
            if (PlayerProperties.instance.attackState == AttackMode.Enabled)
            {
                if (targetZombie == targetSelected.target)
                {
                    this.currentTarget = new TargetDataBlock(this, targetZombie.currentBlock, false);
                    UIController.instance.UpdateTarget(targetZombie.gameObject);
                }
                else
                {
                    zTarget = targetSelected.target;

                    targetSelected.OnCancelTarget();

                    targetSelected = null;
                }
            }
            else
            {
                zTarget = targetSelected.target;

                targetSelected.OnCancelTarget();

                targetSelected = null;
            }

        }
        
        // Besides creating the target, this updates the target UI and punch-scales the zombie's
        // graphics after resetting them to unit scale. It also restarts the attack loop.
        if (targetSelected == null && targetZombie != zTarget)
        {
            targetSelected = new TargetDataCharacter(this, targetZombie,true);
            UIController.instance.UpdateTarget(targetZombie.gameObject);
                
            ((ZombieBehaviour) targetZombie).zombie_graphics.transform.localScale = Vector3.one;
            ((ZombieBehaviour) targetZombie).zombie_graphics.transform.DOPunchScale(Vector3.one * 0.25f, 0.25f,1);
                
                
            // Any running strike loop is stopped before a new one starts, so only one
            // AttackZombieBehaviour drives strikes at a time.
            StopAttackingCoroutines();
            StartCoroutine("AttackZombieBehaviour");
        }
    }
    
    /// <summary>
    /// Turns a click on an interactive block into an action target. The ActionBehaviourBase comes
    /// from an action block's item, an unopened bunker door, or the obstacle on a bunker floor
    /// block. Choosing the action already targeted does nothing. The trap door is blocked by the
    /// quest banner unless the tutorial is on or the quest is complete. The action becomes the main
    /// target when none exists, or else nextTarget if it differs.
    /// </summary>
    public void OnActionBlockSelected(Block b)
    {

        if (b.type == BlockType.ACTION || 
            (b.type == BlockType.BUNKER_DOOR &&  !((Bunker_Door_Block)b.bHelper).door.isOpened) || b.type == BlockType.BUNKER_FLOOR)
        {
            ActionBehaviourBase t = null;
            if (b.type == BlockType.ACTION)
            {
                t = ((Action_Block) b.bHelper).actionItem;
            }
            else if(b.type == BlockType.BUNKER_DOOR)
            {
                t = ((Bunker_Door_Block) b.bHelper).door;
            }
            else if(b.type == BlockType.BUNKER_FLOOR)
            {
                // Bunker floor blocks need a currentObstacle carrying an ActionBehaviourBase
                // component.
                t = ((Bunker_Floor_Block) b.bHelper).currentObstacle.GetComponent<ActionBehaviourBase>();
            }
    
            if (currentTarget != null)
            {
                if (currentTarget.targetType == TargetDataType.Action)
                {
                    if (t == ((TargetDataAction) currentTarget).action)
                    {
                        return;
                    }
                }
            }

            if (t.actionType == CharacterActionType.TrapDoor)
            {
                Debug.Log("Escaleras seleccionadas...");
                if (!TutorialController.instance.tutorial_enabled && !GameManager.instance.QuestCompleted())
                {
                    Debug.Log("Mostrar mensaje de que no está completada la mision......");
                    InGameBannersController.instance.ShowQuestBanner();
                    return;
                }
            }
            

            if (currentTarget == null)
            {
                currentTarget = new TargetDataAction(this, b, t,true);
            }
            else if ((currentTarget.targetType != TargetDataType.Action)
                     || (currentTarget.targetType == TargetDataType.Action
                         && ((TargetDataAction)currentTarget).action != t))
            {
                nextTarget = new TargetDataAction(this, b, t,false);
            }
        }
    }

    public override void ChangeState(CharacterState state)
    {
        base.ChangeState(state);
    }

    /// <summary>
    /// Handles a state change in two steps: the first switch cleans up the state being left, the
    /// second prepares the state entered. Repeated changes to the same state are ignored. Leaving
    /// Attacking for None, Moving or PerformingAction aborts the current strike, and the strike
    /// loop restarts if a target remains. Any state value outside the listed cases throws.
    /// </summary>
    public override void OnChangeState(CharacterState lastState, CharacterState newState)
    {
        if (lastState == newState) return;
        base.OnChangeState(lastState, newState);
        switch (lastState)
        {
            case CharacterState.None:
                break;
            case CharacterState.Moving:
                break;
            case CharacterState.Attacking:
                if (newState == CharacterState.None)
                {
                    // The path is force-finished only when an attack gives way to None, not when
                    // it gives way to movement.
                    if (walkBehaviour.path != null)
                    {
                        if (walkBehaviour.path.path != null)
                            OnForceFinishPath();
                    }
                    
                    life.attackSlider.DOKill();
                    life.attackSlider.value = 0;
                    life.attackSlider.gameObject.SetActive(false);
                    
                    StopAttackingCoroutines();
                    if (targetSelected != null)
                    {
                        StartCoroutine("AttackZombieBehaviour");
                    }
                }else if (newState == CharacterState.Moving || newState == CharacterState.PerformingAction)
                {
                    life.attackSlider.DOKill();
                    life.attackSlider.value = 0;
                    life.attackSlider.gameObject.SetActive(false);
                    
                    StopAttackingCoroutines();
                    if (targetSelected != null)
                    {
                        StartCoroutine("AttackZombieBehaviour");
                    }
                }
                break;
            case CharacterState.Dead:
                break;
            case CharacterState.Falling:
                break;
            case CharacterState.PerformingAction:
                // Leaving PerformingAction cancels the action held by an Action-type current
                // target.
                if(currentTarget != null)
                if (currentTarget.targetType == TargetDataType.Action)
                {
                    ((TargetDataAction) currentTarget).action.OnCancelAction();
                }
                break;
            case CharacterState.Finished:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        switch (newState)
        {
            case CharacterState.None:
                baseMeshFilter.sharedMesh = normalPeana;
                // Entering None through this handler drops the main target and restores the normal
                // base mesh.
                currentTarget = null;
                break;
            case CharacterState.Moving:
                // The action base mesh is used only while moving toward a character target.
                if (currentTarget != null && currentTarget.targetType == TargetDataType.Character)
                {
                    baseMeshFilter.sharedMesh = actionPeana;
                }
                else
                {
                    baseMeshFilter.sharedMesh = normalPeana;
                }
                break;
            case CharacterState.Attacking:
                // Entering Attacking without an attack target only logs a warning and returns
                // early.
                if (targetSelected == null)
                {
                    Debug.LogWarning("Ha comenzado a atacar, pero no tiene objetivo o no es un enemigo!");
                    return;
                }
                break;
            case CharacterState.Dead:
                baseMeshFilter.sharedMesh = normalPeana;
                
                break;
            case CharacterState.Falling:
                break;
            case CharacterState.PerformingAction:
                // Entering PerformingAction marks an Action target ReadyToAction and starts its
                // action. Without a current target it only logs a warning.
                if(currentTarget == null)
                {
                    Debug.LogWarning("Ha comenzado a realizar una accion, pero no tiene objetivo");
                    return;
                }
                
                if (currentTarget.targetType == TargetDataType.Action)
                {
                    currentTarget.targetState = TargetState.ReadyToAction;
                    ((TargetDataAction)this.currentTarget).action.OnStartAction();                    
                }
                break;
            case CharacterState.Finished:
                
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void PlayRunAnimation()
    {
        // Cross-fades over 0.2 seconds on the Animation component of the first child transform.
        // PlayIdleAnimation does the same for the idle clip.
        transform.GetChild(0).GetComponent<Animation>().CrossFade("run",0.2f);
    }

    public override void PlayIdleAnimation()
    {
        transform.GetChild(0).GetComponent<Animation>().CrossFade("idle",0.2f);
    }
    
    /// <summary>
    /// Picks the block to attack a zombie from. Candidates lie up to attackDistance blocks from the
    /// zombie in the four straight directions. Unreachable ones are dropped and the shortest path
    /// is tracked. The current block wins if it is still a candidate. With no candidates the result
    /// is null, and with several the nearest is returned. A single candidate falls through to
    /// Random.Range(0, 0), which returns index 0.
    /// </summary>
    public override Block FindSuitableBlockToAttack(CharacterBehaviour zombie)
    {
        // The character's own block is freed during the search so pathfinding does not treat it as
        // occupied. It is re-registered after the loop.
        currentBlock.SetCharacter(null);

        List<Block> reachableBlocks = new List<Block>();

        // The cast truncates: an attackDistance of 2.9 searches 2 blocks in each direction.
        int dist = (int) selectedWeapon.attackDistance;
        
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Up, dist, zombie.currentBlock,false));
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Down,dist,zombie.currentBlock,false));
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Right,dist,zombie.currentBlock,false));
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Left, dist, zombie.currentBlock,false));

        Block nearestBlock = null;
        var distance = 999;
        // Iterates backwards so RemoveAt does not shift unvisited candidates.
        for (int i = reachableBlocks.Count - 1; i>=0 ; i--)
        {
            Block b = reachableBlocks[i];
            var path = walkBehaviour.CheckPath(currentBlock,b);
            if (path == null || path.Count == 0)
            {
                reachableBlocks.RemoveAt(i);
            }
            else if(path.Count < distance)
            {
                distance = path.Count;
                nearestBlock = b;
            }
        }

        currentBlock.SetCharacter(this);
        
        if (reachableBlocks.Contains(currentBlock)) // Si contiene el bloque actual, es el que se deberia atacar
        {
            return currentBlock;
        }

        if (reachableBlocks == null || reachableBlocks.Count == 0)
        {
            return null;
        }

        if (reachableBlocks.Count > 1 && nearestBlock != null)
        {
            return nearestBlock;
        }
        
        return reachableBlocks[UnityEngine.Random.Range(0, reachableBlocks.Count-1)];
    }
    
    /// <summary>
    /// Same selection rules as the zombie overload, but the candidates are only the blocks directly
    /// adjacent to targetBlock. Reachability and path length come from CreateNewPathTo and
    /// walkBehaviour.lastSearchPath.
    /// </summary>
    public override Block FindSuitableBlockToAttack(Block targetBlock)
    {
        currentBlock.SetCharacter(null);

        List<Block> reachableBlocks = new List<Block>();

        int dist = 1;
        
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Up, dist, targetBlock,false));
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Down,dist,targetBlock,false));
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Right,dist,targetBlock, false));
        reachableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Left, dist, targetBlock, false));

        Block nearestBlock = null;
        var distance = 999;
        for (int i = reachableBlocks.Count - 1; i >= 0; i--)
        {
            Block b = reachableBlocks[i];
            var isPath = walkBehaviour.CreateNewPathTo(currentBlock,b);
            if (isPath == false)
            {
                reachableBlocks.RemoveAt(i);
            }
            else if(walkBehaviour.lastSearchPath.path.Count < distance)
            {
                distance = walkBehaviour.lastSearchPath.path.Count;
                nearestBlock = b;
            }
        }
        
        currentBlock.SetCharacter(this);
        
        if (reachableBlocks.Contains(currentBlock)) // Si contiene el bloque actual, es el que se deberia atacar
        {
            return currentBlock;
        }

        if (reachableBlocks == null || reachableBlocks.Count == 0)
        {
            return null;
        }
        if (reachableBlocks.Count > 1 && nearestBlock != null)
        {
            return nearestBlock;
        }
        
        return reachableBlocks[UnityEngine.Random.Range(0, reachableBlocks.Count-1)];
    }

    /// <summary>
    /// Called after each step. It plays a footstep, notifies the tutorial while playing, and then
    /// lets a deferred click or a moving target take over.
    /// </summary>
    public override void OnReachBlock(Block block)
    {
        AudioManager.instance.PlaySound("footstep");

        var bunker = GridUtilities.GetBunkerForBlock(block);


        if (GameManager.instance.state == GameManager.GameState.Playing)
        {
            if (TutorialController.instance.tutorial_enabled)
            {
                TutorialController.instance.OnPlayerReachBlock(block);
            }
        }

        CheckNextBlock();
    }

    /// <summary>
    /// A deferred click takes priority. Otherwise a character target that is still MovingToBlock
    /// searches again, since the chased character may have moved since the last step.
    /// </summary>
    public void CheckNextBlock()
    {

        if (!ProcessNextBlock())
        {

            if (currentTarget != null)
            {
                if (currentTarget.targetType == TargetDataType.Character && currentTarget.targetState == TargetState.MovingToBlock)
                {
                    currentTarget.SearchBlock();
                }
            }
        }
            
    }

    /// <summary>
    /// Returns true when a deferred click was replayed and consumed.
    /// </summary>
    public bool ProcessNextBlock()
    {
        
        if (nextClickedBlock != null)
        {
            InputManager.instance.OnClickBlock(nextClickedBlock);

            nextClickedBlock = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// On arriving at the path's end, a character target starts an attack and a position target
    /// ends movement. An action target starts the action, turns toward its block over 0.2 seconds
    /// around the Y axis and clears the block's highlight. With no target the character goes idle.
    /// </summary>
    public override void OnNaturalFinishPath()
    {
        base.OnNaturalFinishPath();


        if (currentTarget != null)
        {
            if (currentTarget.targetType == TargetDataType.Character)
            {
                if (mState != CharacterState.Attacking)
                {
                    mState = CharacterState.Attacking;
                }
            }
            else if(currentTarget.targetType == TargetDataType.Position)
            {
                if (mState == CharacterState.Moving)
                {
                    mState = CharacterState.None;
                }
            }
            else if (currentTarget.targetType == TargetDataType.Action)
            {
                mState = CharacterState.PerformingAction;
                transform.DOLookAt(((TargetDataAction) this.currentTarget).block.transform.position, 0.2f,
                    AxisConstraint.Y);
                ((TargetDataAction)currentTarget).block.OnDisableSquare();
            }
        }
        else
        {
            mState = CharacterState.None;
        }
    }

    /// <summary>
    /// Returns true only when the block resolves to the same ActionBehaviourBase as the current
    /// Action target. Action resolution matches OnActionBlockSelected.
    /// </summary>
    public bool OnTryToReachBlock(Block b)
    {
        ActionBehaviourBase t = null;
        if (b.type == BlockType.ACTION ||
            (b.type == BlockType.BUNKER_DOOR &&  !((Bunker_Door_Block)b.bHelper).door.isOpened)|| b.type == BlockType.BUNKER_FLOOR)
        {
            if (b.type == BlockType.ACTION)
            {
                t = ((Action_Block) b.bHelper).actionItem;
            }
            else if(b.type == BlockType.BUNKER_DOOR)
            {
                t = ((Bunker_Door_Block) b.bHelper).door;
            }
            else if(b.type == BlockType.BUNKER_FLOOR)
            {
                t = ((Bunker_Floor_Block) b.bHelper).currentObstacle.GetComponent<ActionBehaviourBase>();
            }
        }


        if (t != null)
        {
            if (currentTarget != null)
            {
                if (currentTarget.targetType == TargetDataType.Action)
                {
                    if (((TargetDataAction) currentTarget).action == t)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Stops the current path, clears the highlights on its blocks and on an action target's block,
    /// and drops the path. ActionAvailable returns right after that. Otherwise, while Moving,
    /// TargetBlockChanged searches again and PathChanged keeps Moving, because its caller restarts
    /// the path. Any other type returns the character to None. A force-finish during
    /// PerformingAction also returns to None.
    /// </summary>
    public override void OnForceFinishPath(ForcePathType forceType  = ForcePathType.None)
    {
        base.OnForceFinishPath();
        
        if (walkBehaviour.path != null)
        {
            if (walkBehaviour.path.path != null)
            {
                foreach (Block path in walkBehaviour.path.path)
                {
                    path.OnDisableSquare();
                }

        
                if (currentTarget != null)
                {
                    if (currentTarget.targetType == TargetDataType.Action)
                    {
                        ((TargetDataAction) this.currentTarget).block.OnDisableSquare();
                    }
                }

            }
        }

        walkBehaviour.path = null;
        
        if (forceType == ForcePathType.ActionAvailable)
        {
            return;
        }
        
        if (forceType == ForcePathType.PathChanged)
        {
            if (debugEnabled)
            {
                Debug.Log("Force finish path by obstacle!");
            }
        }
        else if (debugEnabled)
        {
            Debug.Log("Force finish to optimize path");
        }

        if (mState == CharacterState.Moving)
        {
            if (forceType == ForcePathType.TargetBlockChanged)
            {
                if (currentTarget != null)
                {
                    currentTarget.targetState = TargetState.SearchBlock;
                    currentTarget.SearchBlock();
                }
            }else if (forceType == ForcePathType.PathChanged)
            {
                
            }
            else
            {
                mState = CharacterState.None;
            }
        }else if (mState == CharacterState.PerformingAction)
        {
            Debug.Log("Force finish path while performing action!");
            mState = CharacterState.None;
        }
    }
    
    /// <summary>
    /// Both strike coroutines are started by string name, which is what StopCoroutine(string) can
    /// stop.
    /// </summary>
    public void StopAttackingCoroutines()
    {
        StopCoroutine("AttackZombie");
        StopCoroutine("AttackZombieBehaviour");
    }

    /// <summary>
    /// When a new path begins, a Character, Position or Action target puts the character into
    /// Moving. Without a target it logs an error, goes idle and returns before reading the path.
    /// Path blocks other than the current one are highlighted white, and an action target's block
    /// green.
    /// </summary>
    public override void OnStartNewPath()
    {
        base.OnStartNewPath();

        if (currentTarget != null)
        {
            if (currentTarget.targetType == TargetDataType.Character
                || currentTarget.targetType == TargetDataType.Position
                || currentTarget.targetType == TargetDataType.Action)
            {
                if (mState != CharacterState.Moving)
                {
                    mState = CharacterState.Moving;
                }
            }
        }
        else
        {
            Debug.LogError("Ha empezado un camino y no tiene objetivo");
            mState = CharacterState.None;
            return;
        }

        foreach (var path in walkBehaviour.path.path)
        {
            if (path == currentBlock) continue;
            
            path.OnEnableSquare(Color.white);
        }

        
        if (currentTarget != null)
        {
            if (currentTarget.targetType == TargetDataType.Action)
            {
                ((TargetDataAction) this.currentTarget).block.OnEnableSquare(Color.green);
            }
        }

    }

    public void OnDisableArea()
    {
        mAreaRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Strike loop that runs while an attack target exists. It acts only when the target is alive
    /// and the character is idle. Within attackDistance, measured between fixedPositions, it
    /// requests a path and allows a strike when both stand in the same zone. It also allows one
    /// when a bunker is open and either the player is outside its own zone or the path length minus
    /// 2 does not exceed the distance. For example, a distance of 3 with a 5-block path strikes,
    /// and with a 6-block path it waits 0.1 seconds.
    /// </summary>
    public IEnumerator AttackZombieBehaviour()
    {
        mAreaRenderer.Initialize(selectedWeapon.attackDistance);
        
        while (targetSelected != null)
        {
            if (targetSelected.target.life.lifePoints > 0 && mState == CharacterState.None) // target esta vivo
            {
                float blockAmountToPlayerDistance = Vector3.Distance(fixedPosition, targetSelected.target.fixedPosition);

                if (blockAmountToPlayerDistance <= selectedWeapon.attackDistance)
                {
                    // The static flag is set only for the span of this synchronous path request
                    // and cleared right after it.
                    WorldGenerator.testingReachability = true;
                    var pathToTarget = WorldGenerator.instance.requestPathImmediate(
                        new AStar_2D.Index(currentBlock.rowIndex, currentBlock.columnIndex),
                        new AStar_2D.Index(targetSelected.target.currentBlock.rowIndex,
                            targetSelected.target.currentBlock.columnIndex));
                    WorldGenerator.testingReachability = false;

                    bool areSameZone = GridUtilities.InSameZone(currentBlock, targetSelected.target.currentBlock);
                    var zombieZone = GridUtilities.GetBunkerForBlock(targetSelected.target.currentBlock);

                    var playerZone = GridUtilities.GetBunkerForBlock(currentBlock);
                    // True only when the two blocks are in different zones and either the zombie's
                    // or the player's zone is an opened bunker.
                    bool zones_opened = (!areSameZone && zombieZone != null && zombieZone.type == ZoneType.Bunker &&
                                         ((BunkerZone) zombieZone).isOpened) || (!areSameZone && playerZone != null &&
                                                                                 playerZone.type == ZoneType.Bunker &&
                                                                                 ((BunkerZone) playerZone).isOpened);

                    bool pathAvailable = pathToTarget != null;

                    if (blockAmountToPlayerDistance <= selectedWeapon.attackDistance)
                    {
                        if (areSameZone || (zones_opened && ((playerZone != null && playerZone.InsideZone(currentBlock, false) == false) ||
                                            (pathAvailable &&
                                             (blockAmountToPlayerDistance >= (pathToTarget.Count - 2))))))
                        {
                            // Waiting on the nested coroutine makes the loop wait for the whole
                            // strike, so strikes never overlap.
                            yield return StartCoroutine("AttackZombie");
                        }
                        else
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            yield return null;
        }
        
        if(targetSelected != null)
        {
            if (targetSelected.target.life.lifePoints <= 0)
            {
                targetSelected = null;
            }
        }

        // Once the target is gone, automatic targeting is enabled again.
        PlayerProperties.instance.attackState = AttackMode.Enabled;
    }

    /// <summary>
    /// Performs one strike. It enters Attacking, turns toward the zombie and fills the attack
    /// slider linearly over attackRate seconds, then hides it. After the wind-up it checks again
    /// that the target exists, is alive and is in range, since it may have died or moved. Only then
    /// does it fire and use up the weapon. For example, an attackRate of 0.8 gives an 0.8-second
    /// wind-up.
    /// </summary>
    public IEnumerator AttackZombie()
    {
        // The zombie is captured before the wait, so the post-wait checks refer to the zombie that
        // was attacked.
        var attackedEnemie = ((ZombieBehaviour) targetSelected.target);

        mState = CharacterState.Attacking;

        transform.DOLookAt(((ZombieBehaviour) targetSelected.target).transform.position, 0.2f,
            AxisConstraint.Y);
        life.attackSlider.gameObject.SetActive(true);
        life.attackSlider.value = 0;
        life.attackSlider.DOValue(1, selectedWeapon.attackRate).SetEase(Ease.Linear);
        yield return new WaitForSeconds(selectedWeapon.attackRate);
        life.attackSlider.DOKill();
        life.attackSlider.value = 0;
        life.attackSlider.gameObject.SetActive(false);

        
        if (targetSelected != null)
        {
            if (attackedEnemie != null )
            {
                if (attackedEnemie.life.lifePoints > 0)
                {
                    float blockAmountToPlayerDistance = Vector3.Distance(fixedPosition, targetSelected.target.fixedPosition);
 
                    if (blockAmountToPlayerDistance <= selectedWeapon.attackDistance)
                    {
                        // Melee weapons mark the target MeeleAttacking and every other weapon type
                        // PerformingAction.
                        targetSelected.targetState = selectedWeapon.weaponType == WeaponType.Melee? TargetState.MeeleAttacking: TargetState.PerformingAction;

                        if (selectedWeapon.sound != null)
                        {
                            AudioManager.instance.PlaySound(this.selectedWeapon.sound);
                        }
                    

                        OnStartAttackZombie(this.selectedWeapon);

                        PlayerProperties.instance.OnUseWeapon(selectedWeapon);
                    }
                }
            }
           
            
        }

        if (targetSelected != null)
        {
            targetSelected.targetState = TargetState.ReadyToAction;
        }
        
                
        // Returning to None lets the next AttackZombieBehaviour iteration pass its idle check.
        mState = CharacterState.None;
    }

    /// <summary>
    /// After a hit, a target whose lifePoints is exactly 0 is released: the UI target is cleared
    /// and attacking is enabled again. The state returns to None only if currentTarget is the same
    /// object as targetSelected. With no target at all, everything is reset unconditionally.
    /// </summary>
    public void OnZombieAttacked(CharacterBehaviour enemie)
    {
        if (targetSelected != null)
        {
            if (enemie.life.lifePoints == 0)
            {
                if (this.currentTarget == this.targetSelected)
                {
                    this.mState = CharacterState.None;
                }
                UIController.instance.UpdateTarget(null);
                this.targetSelected = null;
                PlayerProperties.instance.attackState = AttackMode.Enabled;
            }
        }
        else
        {
            this.mState = CharacterState.None;
            targetSelected = null;
            UIController.instance.UpdateTarget(null);
            PlayerProperties.instance.attackState = AttackMode.Enabled;
        }
    }

    /// <summary>
    /// Fires the strike. A weapon with a bullet prefab spawns a projectile 0.75 units up, hands it
    /// the target and returns, which leaves the damage to the projectile. OnFinishAttackZombie
    /// takes a WeaponBehaviour for that case. Other weapons play recoil feedback and an optional
    /// effect, then apply damage at once.
    /// </summary>
    public void OnStartAttackZombie(WeaponData attackWeapon)
    {
        this.attackedWeapon = attackWeapon;

        if (selectedWeapon.bulletPrefab != null)
        {
            var proyectil = Instantiate(selectedWeapon.bulletPrefab);
            proyectil.transform.position = mTrans.position + Vector3.up * .75f;
            proyectil.GetComponent<WeaponBehaviour>().Initialize(targetSelected.target,this);
            return;
        }
        else
        {
            var localPos = player_graphics.localPosition;
            player_graphics.transform.DOKill(true);

            // A melee lunge covers 35 percent of the offset to the target. For example, a target 2
            // units away gives a 0.7-unit lunge over 0.035 seconds, followed by a 0.1-second
            // return that starts at 0.045 seconds.
            var lookDir = (targetSelected.target.fixedPosition - fixedPosition) * 0.35f;
            if (attackWeapon.weaponType == WeaponType.Melee)
            {
                player_graphics.transform.DOLocalMove(player_graphics.InverseTransformDirection(lookDir),
                    0.035f);
                player_graphics.transform.DOLocalMove(localPos, 0.1f).SetDelay(0.045f);
            }else if (attackWeapon.weaponType == WeaponType.Distance)
            {
                // Ranged weapons shake for 0.2 seconds, then snap back to the captured position
                // over 0.05 seconds.
                player_graphics.transform.DOShakePosition(0.2f, 0.3f, 10, 120, false);
                player_graphics.transform.DOLocalMove(localPos, 0.05f).SetDelay(0.2f);
            }
            
            if (selectedWeapon.effectPrefab != null)
            {
                var effectGo = Instantiate(selectedWeapon.effectPrefab, weaponMesh.transform);
                effectGo.transform.localPosition = Vector3.zero;
                // The effect is parented to the weapon mesh and offset by the weapon's Y and Z
                // values, with the mesh's local rotation copied.
                effectGo.transform.localPosition += new Vector3(0, selectedWeapon.effectYOffset, selectedWeapon.effectZOffset);
                effectGo.transform.localEulerAngles = weaponMesh.transform.localEulerAngles;
            }
        }

        
        if (targetSelected != null && targetSelected.target != null)
        {
            OnFinishAttackZombie(null, targetSelected.target);
        }
        else
        {
            // Without a live target, the attack slider is reset instead of applying damage.
            life.attackSlider.DOKill();
            life.attackSlider.value = 0;
            life.attackSlider.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Applies the hit. A projectile's weapon data is used when given, and selectedWeapon
    /// otherwise. It shows the attack effect if one is named, damages the zombie by the weapon's
    /// force, and then checks for the kill through OnZombieAttacked.
    /// </summary>
    public void OnFinishAttackZombie(WeaponBehaviour w, CharacterBehaviour target)
    {
        var weapon = (w!=null)? w.weapon: selectedWeapon;

        if (!string.IsNullOrEmpty(weapon.attackAnimationEffect))
        {
            UIController.instance.CreateAttackEffect(target, 1, weapon.attackAnimationEffect);
        }

        ((ZombieBehaviour) target).OnGetAttacked(weapon.force);
        
        OnZombieAttacked(target);
    }


    /// <summary>
    /// Hits are ignored once the character is Finished or Dead.
    /// </summary>
    public void OnGetAttacked(int force = 1)
    {
        if (mState == CharacterState.Finished || mState == CharacterState.Dead) return;
        
        // Armor of the selected weapon is subtracted and the result floored at zero. For example,
        // force 5 with armor 2 deals 3, and force 1 with armor 3 deals 0.
        var dmg = Mathf.Max(force - (selectedWeapon.armor), 0);

        var g = Instantiate(UIController.instance.armorTxt_prefab, UIController.instance.mainPanel);
        var pos = mTrans.position +  new Vector3(0,2,0);
        var targetView = Camera.main.WorldToScreenPoint(pos);
        g.GetComponent<Text>().text =(selectedWeapon.armor).ToString();
        g.GetComponent<Text>().color = armorColor;
        
        var outline = g.AddComponent<NicerOutline>();
        outline.effectColor =Color.black;
        outline.effectDistance = new Vector2(2,2);
        g.transform.localScale = Vector3.zero;
        // The armor label appears after 0.25 seconds and rises 1.5 units over 1.25 seconds from
        // 0.5 seconds. It shrinks from 1.35 to 1.5 seconds and is destroyed at 1.65 seconds.
        g.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InCubic).SetDelay(0.25f);
        g.transform.position = UIController.instance.uiCamera.ScreenToWorldPoint(targetView);
        g.transform.DOMove(UIController.instance.uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos + Vector3.up * 1.5f)),1.25f).SetDelay(0.5f).SetEase(Ease.OutCubic);
        g.transform.DOScale(Vector3.zero, 0.15f).SetDelay(1.35f);
        Destroy(g.gameObject,1.65f);
        
        // The stored life count is clamped to the range 0 to maxLife before the life component
        // receives the damage.
        PlayerProperties.instance.lifes = Mathf.Clamp(PlayerProperties.instance.lifes-dmg,0, life.maxLife);
        life.OnLoseLifePoints(dmg);

        // A hit during an action cancels that action and drops it as the main target.
        if (currentTarget != null)
            if (currentTarget.targetType == TargetDataType.Action && mState == CharacterState.PerformingAction)
            {
                ((TargetDataAction) currentTarget).action.OnCancelAction();
                currentTarget = null;
                mState = CharacterState.None;
            }
    }

    /// <summary>
    /// Flashes the material red over 0.25 seconds, then back to white over 0.1 seconds. Death is
    /// triggered only when lifePoints is exactly 0.
    /// </summary>
    public override void OnLoseLifePoint()
    {
        base.OnLoseLifePoint();

        if (mRenderer != null)
        {            
            mRenderer.material.DOColor(Color.red, 0.25f);
            mRenderer.material.DOColor(Color.white, 0.1f).SetDelay(0.25f);
        }

        if (life.lifePoints == 0)
        {
            OnDied();
        }

    }

    /// <summary>
    /// Order matters here. OnCancelGame stops coroutines and sets Finished, so later hits are
    /// ignored. The level is then reported lost, and only after that is the body thrown by physics.
    /// </summary>
    public override void OnDied()
    {
        base.OnDied();

        OnCancelGame();

        GameManager.instance.OnFinishLevel(LevelResult.LOST);
        
        ForceOnDied();
    }

    /// <summary>
    /// Turns the rigidbody dynamic and throws the body with an impulse of 5, applied 0.75 units
    /// above the pivot. The impulse points away from the attack target, or backward along the
    /// graphics' forward direction when there is none. A local X-axis torque of 30 spins it:
    /// negative when looking Left or Down, positive when looking Right or Up.
    /// </summary>
    public void ForceOnDied()
    {
        GetComponent<Rigidbody>().isKinematic = false;
            
        var dirLookEnemie = targetSelected != null ? transform.position - targetSelected.target.transform.position : -player_graphics.transform.forward;
        dirLookEnemie = dirLookEnemie.normalized;
        Vector3 torqueAxis = new Vector3(0,0,0);
        if (lookDirection == CharacterLookDirection.Left)
        {
            torqueAxis.x = -1;
        }

        if (lookDirection == CharacterLookDirection.Right)
        {
            torqueAxis.x = 1;
        }
        if (lookDirection == CharacterLookDirection.Up)
        {
            torqueAxis.x = 1;
        }
        if (lookDirection == CharacterLookDirection.Down)
        {
            torqueAxis.x = -1;
        }
            
        GetComponent<Rigidbody>().AddForceAtPosition(dirLookEnemie * 5, transform.position + Vector3.up * 0.75f, ForceMode.Impulse);
        GetComponent<Rigidbody>().AddRelativeTorque(torqueAxis * 30, ForceMode.Impulse);
    }

    /// <summary>
    /// Re-routes toward a target whose block changed, when the target is searching, moving or
    /// ready. It force-finishes with PathChanged so a Moving state survives, marks the target
    /// MovingToBlock, starts moving if idle, and starts walkBehaviour.lastSearchPath. That path
    /// must already hold the route to the new block.
    /// </summary>
    public void OnTargetBlockPositionUpdated(Block newBlock)
    {
        if (currentTarget.targetState == TargetState.SearchBlock)
        {
            OnForceFinishPath(ForcePathType.PathChanged);
            if (currentTarget != null)
            {
                currentTarget.targetState = TargetState.MovingToBlock;

                if (mState == CharacterState.None)
                {
                    mState = CharacterState.Moving;
                }

                walkBehaviour.StartPath(walkBehaviour.lastSearchPath);
            }
        }else if(currentTarget.targetState == TargetState.MovingToBlock || currentTarget.targetState == TargetState.ReadyToAction)
        {
            OnForceFinishPath(ForcePathType.PathChanged);
            currentTarget.targetState = TargetState.MovingToBlock;

            if (mState == CharacterState.None)
            {
                mState = CharacterState.Moving;
            }

            walkBehaviour.StartPath(walkBehaviour.lastSearchPath);
        }
        
    }
    

    /// <summary>
    /// Every finished action returns the character to None. Finishing the trap door also ends the
    /// level: the character leaves its block and its path, the tutorial is completed if active, a
    /// win is reported, the heliport zone is left, and all child mesh renderers are hidden.
    /// </summary>
    public void OnFinishAction(ActionBehaviourBase pickup)
    {
        mState = CharacterState.None;

        if (pickup.actionType == CharacterActionType.TrapDoor)
        {
            currentBlock.SetCharacter(null);
            OnForceFinishPath();
            
            if (TutorialController.instance.tutorial_enabled)
            {
                TutorialController.instance.OnCompleteLevel();
            }
            
            GameManager.instance.OnFinishLevel(LevelResult.WIN);
            WorldGenerator.instance.heliportZone.OnLeaveBunker();
            foreach (var m in GetComponentsInChildren<MeshRenderer>())
            {
                m.enabled = false;
            }
        }
    }

    /// <summary>
    /// Handles the result of a target's block search. With a path, the current path is
    /// force-finished and targetData becomes the main target, which promotes a queued target. If
    /// the character is not on the block, it re-routes while the target is searching or when the
    /// block changed. If it is already on an action block, the action begins at once. Without a
    /// path, a main target sends the character idle and puts Character and Position targets back to
    /// SearchBlock.
    /// </summary>
    public override void OnTargetBlockFound(TargetDataBase targetData,Block b,bool sameBlock)
    {
        base.OnTargetBlockFound(targetData,b,sameBlock);
        var existsPath = walkBehaviour.OnGoToBlock(b);

        if (existsPath)
        {
            if (!targetData.isMainTarget)
            {
                OnForceFinishPath();
                
                currentTarget = targetData;
                currentTarget.isMainTarget = true;
            }
            else
            {
                OnForceFinishPath();
                currentTarget = targetData;
            }
        
            if (currentBlock != b)
            {
                if (currentTarget.targetState == TargetState.SearchBlock || !sameBlock)
                {
                    OnTargetBlockPositionUpdated(b);
                }
            } else
            {
                if (targetData.targetType == TargetDataType.Action)
                {
                    mState = CharacterState.PerformingAction;
                    currentTarget.targetState = TargetState.ReadyToAction;
                    transform.DOLookAt(((TargetDataAction) this.currentTarget).block.transform.position, 0.2f,
                        AxisConstraint.Y);
                }
            }
        }
        else
        {
            if (targetData.isMainTarget)
            {
                mState = CharacterState.None;

                if (currentTarget != null)
                {
                    if (currentTarget.targetType == TargetDataType.Character)
                    {
                        currentTarget.targetState = TargetState.SearchBlock;
                    }

                    if (currentTarget.targetType == TargetDataType.Position)
                    {
                        currentTarget.targetState = TargetState.SearchBlock;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A queued target that cannot be placed is simply dropped. A main target sends the character
    /// idle, and if a current target exists the path is cleared, targetData becomes the current
    /// target and its search is started again.
    /// </summary>
    public override void OnTargetBlockNotFound(TargetDataBase targetData)
    {
        base.OnTargetBlockNotFound(targetData);
        if (targetData == nextTarget)
        {
            nextTarget = null;
        }else
        if (targetData.isMainTarget)
        {
            mState = CharacterState.None;

            
            if (currentTarget != null)
            {
                OnForceFinishPath();
                currentTarget = targetData;
                currentTarget.targetState = TargetState.SearchBlock;
                currentTarget.SearchBlock();
            }
        }
    }
}
