/*
 * Runs one enemy on the block grid. Initialize places it on its block, copies its stats from
 * zombieData and wires up its life widget and attack-area canvas. OnStartLevel then starts the
 * AttackPlayerBehaviour coroutine, which checks the distance to the player on every pass. While
 * idle (None), that loop either paths toward the player or switches to Attacking. While Attacking,
 * it shows the attack circle, runs the timed AttackPlayer wind-up and then fires a projectile or
 * deals a direct hit. Path callbacks from walkBehaviour and currentTarget move mState between
 * None, Moving and Attacking, and the damage, death and cancel handlers stop the coroutines and
 * reset the tweens and UI the attack left active.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Initialize fetches this component with GetComponent, so it has to be on the same object.
/// </summary>
[RequireComponent(typeof(WalkBehaviour))]
public class ZombieBehaviour : CharacterBehaviour
{
    /// <summary>
    /// Source of the stats and mesh variants. Initialize copies its values into the fields below,
    /// so inspector values for those fields are overwritten.
    /// </summary>
    public ZombieData zombieData;
    public MeshRenderer mRenderer;
    public int initPosX;
    public int initPosZ;
    public int attackForce;
    /// <summary>
    /// Wind-up time in seconds. AttackPlayer uses it as the slider tween duration and as the timer
    /// limit.
    /// </summary>
    public float attackRate;
    /// <summary>
    /// Compared against Vector3.Distance between fixedPositions, so it is in world units, not path
    /// steps.
    /// </summary>
    public int attackDistance;
    public GameObject attackEffect_prefab;
    /// <summary>
    /// Set to the player in Initialize. Setting it to null ends the AttackPlayerBehaviour while
    /// loop.
    /// </summary>
    public CharacterBehaviour target;

    [Header("[Automatico]Distancia actual hacia el jugador")]
    public float blockAmountToPlayerDistance;
 
    [Header("Distancia de vision por cercania")]
    private float seePlayerDistance = 4;
    [Header("Distancia de vision en direccion")]
    private int forwardingPlayerSeeDistance = 6;
    [Header("Distancia de alejamiento hacia el objetivo antes de perderlo de vista")]
    private int maxPathDistanceToFollow = 8;
    
    /// <summary>
    /// Found among the children in Initialize and bound to a canvas that UIController creates.
    /// </summary>
    public AreaBehaviour mArea;
    public GameObject isTargetMarket;
    public Transform zombie_graphics;
    /// <summary>
    /// When set, AttackPlayer spawns this object and does not call OnFinishAttackPlayer itself.
    /// </summary>
    public GameObject bullet_prefab;

    /// <summary>
    /// Must run before OnStartLevel, because the attack loop reads target, currentTarget,
    /// walkBehaviour and mArea, which are all assigned here.
    /// </summary>
    public override void Initialize(Block b)
    {
        currentBlock = b;
        walkBehaviour = GetComponent<WalkBehaviour>();
        target = CrossyController.instance;
        currentTarget = new TargetDataCharacter(this, target, true);
        mTrans.rotation = Quaternion.identity;
        SetLookDirection();
        mState = CharacterState.None;
        // Detaching means a later move of the former parent no longer carries the zombie.
        transform.parent = null;
        zombie_graphics.GetComponent<MeshRenderer>().enabled = true;

        if (zombieData.zombie_addons != null && zombieData.zombie_addons.Count > 0)
        {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Count-1 can be picked.
            zombie_graphics.GetComponent<MeshFilter>().mesh = zombieData.zombie_addons[UnityEngine.Random.Range(0, zombieData.zombie_addons.Count)];
        }
        
        // A zombie spawned on a bunker floor starts hidden. EnableRenderer shows it again.
        if (b.type == BlockType.BUNKER_FLOOR) //Estas en la salida
        {
            zombie_graphics.GetComponent<MeshRenderer>().enabled = false;
        }

        Vector3 pos = currentBlock.walkPosition;
        pos.y = currentBlock.characterHeight;
        mTrans.position = pos;

        mTrans.localScale = Vector3.one;
        // Speed becomes time per step. For example, a moveSpeed of 2 gives 1 / 2 = 0.5 seconds per
        // block.
        walkBehaviour.stepDuration = 1f / zombieData.moveSpeed;
        maxLife = zombieData.life;
        attackForce = zombieData.attackForce;
        attackDistance = zombieData.attackDistance;
        attackRate = zombieData.attackSpeed;
        seePlayerDistance = zombieData.seeDistance;

        // life has to be set before any attack, since AttackPlayer and every teardown method use
        // life.attackSlider.
        UIController.instance.CreateHeartForCharacter(this);

        GameObject go = UIController.instance.CreateAreaCanvas();
        mArea = mTrans.gameObject.GetComponentInChildren<AreaBehaviour>();
        // Starting Disabled lets the first approach inside attackDistance + 2 run Initialize and
        // ShowArea on the area.
        mArea.state = AreaBehaviour.AreaState.Disabled;
        mArea.areaCanvas = go.GetComponent<Canvas>();
        mArea.character = this;
        mArea.border = go.transform.Find("border").GetComponent<UICircle>();
        mArea.circle = go.transform.Find("circle").GetComponent<UICircle>();
    }

    public void OnStartLevel()
    {
        // Started by name. OnResumeGame restarts it with the same string.
        StartCoroutine("AttackPlayerBehaviour");
    }

    public void SetPlayerTarget(bool t)
    {
        isTargetMarket.gameObject.SetActive(t);
    }

    public override void EnableRenderer()
    {
        zombie_graphics.GetComponent<MeshRenderer>().enabled = true;
    }

    public override void DisableRenderer()
    {
        zombie_graphics.GetComponent<MeshRenderer>().enabled = false;
    }

    /// <summary>
    /// While moving toward an action target, the search runs again on every block reached, so the
    /// route follows a player who keeps moving.
    /// </summary>
    public override void OnReachBlock(Block block)
    {
        base.OnReachBlock(block);

        if (mState == CharacterState.Moving)
        {
            if (currentTarget != null && currentTarget.targetState == TargetState.MovingToBlock &&
                currentTarget.targetType == TargetDataType.BlockAction)
            {
                currentTarget.SearchBlock();
            }
        }
    }

    /// <summary>
    /// Runs until target becomes null. In Attacking, it shows or hides the area, attacks when the
    /// player is reachable and in range, and otherwise re-paths. In None, it switches to Attacking
    /// within attackDistance, or starts a path search within seePlayerDistance. Every pass ends
    /// with a yield, so it never loops more than once per frame without waiting.
    /// </summary>
    public IEnumerator AttackPlayerBehaviour()
    {
        while (target != null)
        {
            if (mState == CharacterState.Attacking)
            {
                float blockAmountToPlayerDistance = Vector3.Distance(fixedPosition, target.fixedPosition);

                // The area is hidden two units past the attack range. For example, with
                // attackDistance 3 it hides beyond 5.
                if (blockAmountToPlayerDistance > attackDistance + 2 &&  mArea.state == AreaBehaviour.AreaState.Enabled)
                    mArea.ShowArea(false);

                // Path and zone checks run only once the player is within sight. Otherwise the
                // loop waits 0.25 seconds.
                if (blockAmountToPlayerDistance <= seePlayerDistance)
                {
                    bool inSameZone = GridUtilities.InSameZone(currentBlock, target.currentBlock);

                    // The flag is raised only for this one immediate query and lowered right after
                    // it.
                    WorldGenerator.testingReachability = true;
                    
                    LinkedList<Block> pathToTarget = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(currentBlock.rowIndex, currentBlock.columnIndex), 
                            new AStar_2D.Index(target.currentBlock.rowIndex, target.currentBlock.columnIndex));
                    WorldGenerator.testingReachability = false;
                    
                    GridZone zombieZone = GridUtilities.GetBunkerForBlock(currentBlock);
                    GridZone playerZone = GridUtilities.GetBunkerForBlock(target.currentBlock);

                    // True when the two are in different zones but the zombie's bunker or the
                    // player's bunker is open.
                    bool notSameZoneButZoneOpened = (!inSameZone && zombieZone != null && zombieZone.type == ZoneType.Bunker &&((BunkerZone) zombieZone).isOpened) ||
                                                    (!inSameZone && playerZone != null && playerZone.type == ZoneType.Bunker && ((BunkerZone) playerZone).isOpened);

                    bool pathAvailable = pathToTarget != null;

                    // The player counts as reachable if both are in the same zone, or if an open
                    // bunker separates them and A* found a path.
                    if (inSameZone || (notSameZoneButZoneOpened && pathAvailable))
                    {
                        // The same two-unit margin as above decides whether the circle is shown or
                        // hidden.
                        if (blockAmountToPlayerDistance <= attackDistance + 2)
                        {
                            if (mArea.state == AreaBehaviour.AreaState.Disabled)
                            {
                                mArea.Initialize(attackDistance);
                                mArea.ShowArea(true);
                            }
                        }
                        else
                        {
                            if (mArea.state == AreaBehaviour.AreaState.Enabled)
                                mArea.ShowArea(false);
                        }

                        bool attacked = false;
                        
                        if (blockAmountToPlayerDistance <= attackDistance)
                        {
                            // Without inSameZone, the enclosing condition already required
                            // pathAvailable, so pathToTarget is not null here. A path that is not
                            // much longer than the straight distance means no long detour. For
                            // example, at distance 3 a 4-block path passes (3 >= 2), but an
                            // 8-block path fails (3 < 6).
                            if (inSameZone || (notSameZoneButZoneOpened && ((zombieZone != null && !zombieZone.InsideZone(currentBlock, false)) || blockAmountToPlayerDistance >= pathToTarget.Count - 2f)))
                            {
                                // Yielding a nested coroutine makes this loop wait until the
                                // wind-up either finishes or is aborted.
                                yield return StartCoroutine("AttackPlayer");
                                attacked = true;
                            }
                        }

                        if (!attacked && blockAmountToPlayerDistance <= seePlayerDistance)
                        {
                            // The search runs again only when walkBehaviour has no path, no block
                            // list or no target, so an active walk is not interrupted.
                            if (walkBehaviour.path == null || (walkBehaviour.path != null && walkBehaviour.path.path == null) || walkBehaviour.path.target == null)
                            {
                                currentTarget.SearchBlock();
                                yield return new WaitForSeconds(0.1f);
                            }
                        }
                    }
                    else
                    {
                        // The player is unreachable across zones, but the zombie still keeps
                        // searching whenever it is not already walking.
                        if (walkBehaviour.path == null || (walkBehaviour.path != null && walkBehaviour.path.path == null) || walkBehaviour.path.target == null)
                        {
                            currentTarget.SearchBlock();
                            yield return new WaitForSeconds(0.1f);
                        }
                        else
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                    }
                }
                else
                {
                    yield return new WaitForSeconds(0.25f);
                }
            }
            else if (mState == CharacterState.None)
            {
                // Idle state. Unlike the Attacking branch, this one never attacks directly. It
                // only switches state or starts walking.
                float blockAmountToPlayerDistance = Vector3.Distance(fixedPosition, target.fixedPosition);
                
                if (blockAmountToPlayerDistance > attackDistance + 2 && mArea.state == AreaBehaviour.AreaState.Enabled)
                    mArea.ShowArea(false);
                
                if (blockAmountToPlayerDistance <= attackDistance)
                {
                    mState = CharacterState.Attacking;
                }
                else if (blockAmountToPlayerDistance <= seePlayerDistance)
                {
                    bool inSameZone = GridUtilities.InSameZone(currentBlock, target.currentBlock);
                    
                    WorldGenerator.testingReachability = true;
                    LinkedList<Block> pathToTarget = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(currentBlock.rowIndex, currentBlock.columnIndex), 
                        new AStar_2D.Index(target.currentBlock.rowIndex, target.currentBlock.columnIndex));
                    WorldGenerator.testingReachability = false;
                    
                    GridZone zombieZone = GridUtilities.GetBunkerForBlock(currentBlock);
                    GridZone playerZone = GridUtilities.GetBunkerForBlock(target.currentBlock);
                    
                    bool notSameZoneButZoneOpened = (!inSameZone && zombieZone != null && zombieZone.type == ZoneType.Bunker &&((BunkerZone) zombieZone).isOpened) ||
                                                    (!inSameZone && playerZone != null && playerZone.type == ZoneType.Bunker && ((BunkerZone) playerZone).isOpened);

                    // This condition is stricter than the Attacking branch. The path may be at
                    // most three blocks longer than the straight distance. For example, at
                    // distance 4 a 7-block path passes and an 8-block path fails.
                    bool pathAvailable = pathToTarget != null && blockAmountToPlayerDistance >= pathToTarget.Count - 3;
                            
                    if (inSameZone || (notSameZoneButZoneOpened && pathAvailable))
                    {
                        if (blockAmountToPlayerDistance <= seePlayerDistance)
                        {
                            if (walkBehaviour.path == null || (walkBehaviour.path != null && walkBehaviour.path.path == null) || walkBehaviour.path.target == null)
                            {
                                // In the tutorial, the level is lost when a quest zombie starts
                                // chasing while the current step's action index is 7 and the game
                                // is Playing.
                                if (TutorialController.instance.tutorial_enabled) 
                                {
                                    if (GameManager.instance.state == GameManager.GameState.Playing)
                                    {
                                        if (ZombiesManager.instance.zombies_for_quest.Contains(this))
                                        {
                                            if (TutorialController.instance.currentStep != null && TutorialController.instance.currentStep.group._currentAction == 7)
                                            {
                                                GameManager.instance.OnFinishLevel(LevelResult.LOST);
                                            }
                                        }
                                    }
                                }
                                
                                // The search starts before the area is updated, so the circle
                                // reflects the same distance that triggered the chase.
                                currentTarget.SearchBlock();
                                if (blockAmountToPlayerDistance <= attackDistance + 2)
                                {
                                    if (mArea.state == AreaBehaviour.AreaState.Disabled)
                                    {
                                        mArea.Initialize(attackDistance);
                                        mArea.ShowArea(true);
                                    }
                                }
                                else
                                {
                                    if (mArea.state == AreaBehaviour.AreaState.Enabled)
                                        mArea.ShowArea(false);
                                }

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
            }
            
            // Also covers Moving and any other state: those passes just wait one frame.
            yield return null;
        }
    }

    /// <summary>
    /// Wind-up before a hit. The slider fills from 0 to 1 linearly over attackRate while a timer
    /// counts the same span. If the player leaves attackDistance at any frame, the attack is
    /// abandoned with the slider reset and no damage.
    /// </summary>
    public IEnumerator AttackPlayer()
    {
        transform.DOLookAt(target.transform.position, 0.2f, AxisConstraint.Y);
        life.attackSlider.gameObject.SetActive(true);
        life.attackSlider.value = 0f;
        life.attackSlider.DOValue(1f, attackRate).SetEase(Ease.Linear);
        
        float timer = 0;
        float lerpTime = attackRate;

        while ((timer / lerpTime) < 1)
        {
            timer += Time.deltaTime;
            
            float blockAmountToPlayerDistance = Vector3.Distance(fixedPosition, target.fixedPosition);
            
            // Checked every frame, so stepping out of range even once cancels the whole wind-up.
            if (blockAmountToPlayerDistance > attackDistance)
            {
                life.attackSlider.DOKill();

                life.attackSlider.value = 0f;
                life.attackSlider.gameObject.SetActive(false);
                yield break;
            }

            yield return null;
        }

        // Reached only after a full wind-up. It hides the slider and plays the lunge or shake.
        OnStartAttackPlayer();

        if (bullet_prefab != null)
        {
            GameObject bullet = Instantiate(bullet_prefab);
            // Spawned 0.75 units above the zombie's pivot.
            bullet.transform.position = mTrans.position + new Vector3(0, 0.75f, 0);
            bullet.GetComponent<WeaponBehaviour>().Initialize(target, this);

            // An MJ-type projectile needs a landing block near the player. If one is found, it
            // launches, MJ_ZombieBehaviour is told the attack finished, and every coroutine on
            // this component stops, including the behaviour loop. If none is found, the projectile
            // is destroyed and this cycle deals no damage.
            if (zombieData.type == ZombieType.MJ)
            {
                Block blockNearToPlayerPosition = bullet.GetComponent<PumpkinBehaviour>().SearchNearPlayerBlock();
                if (blockNearToPlayerPosition != null)
                {
                    bullet.GetComponent<PumpkinBehaviour>().OnStartPumpkin(blockNearToPlayerPosition);
                    GetComponent<MJ_ZombieBehaviour>().OnAttackFinished();
                    StopAllCoroutines();
                }
                else
                {
                    Destroy(bullet);
                }
            }

            // In the projectile branch, damage is not applied here.
            yield break;
        }
        else
        {
            // Without a projectile, the hit lands at once.
            OnFinishAttackPlayer(null, target);
        }
    }

    /// <summary>
    /// Clears the attack slider, then animates only zombie_graphics, so the character's grid
    /// position stays put.
    /// </summary>
    public void OnStartAttackPlayer()
    {
        life.attackSlider.DOKill();
        life.attackSlider.value = 0f;
        life.attackSlider.gameObject.SetActive(false);

        Vector3 start_pos = zombie_graphics.localPosition;
        // Killing running tweens first keeps an earlier lunge from fighting this one.
        zombie_graphics.transform.DOKill();

        // The lunge covers 35% of the vector to the player. For example, a player 2 units away
        // gives a 0.7-unit lunge.
        Vector3 attack_forward_direction = (target.fixedPosition - fixedPosition) * 0.35f;
        
        // Short-range zombies, _PALETO and MJ lunge toward the player. The others shake in place.
        if (attackDistance < 2 || (zombieData.type == ZombieType._PALETO || (zombieData.type == ZombieType.MJ)))
        {
            // The world-space offset is converted into zombie_graphics' local space, because
            // DOLocalMove expects local coordinates.
            zombie_graphics.transform.DOLocalMove(zombie_graphics.InverseTransformDirection(attack_forward_direction), 0.035f);
            // The return starts after a 0.045-second delay, just after the 0.035-second lunge has
            // ended.
            zombie_graphics.transform.DOLocalMove(start_pos, 0.1f).SetDelay(0.045f);
        }
        else
        {
            zombie_graphics.transform.DOShakePosition(0.2f, 0.3f, 10, 120f);
            // The return is delayed 0.2 seconds to match the shake length.
            zombie_graphics.transform.DOLocalMove(start_pos, 0.05f).SetDelay(0.2f);
        }

        if (attackEffect_prefab != null)
        {
            // The effect object is activated here but not deactivated in this class.
            attackEffect_prefab.SetActive(true);
        }
    }

    /// <summary>
    /// Applies attackForce to the player and clears the slider. The cast throws
    /// InvalidCastException unless the target is a CrossyController. The parameter hides the field
    /// of the same name.
    /// </summary>
    public void OnFinishAttackPlayer(WeaponBehaviour w, CharacterBehaviour target)
    {
        CrossyController playerTarget = (CrossyController) target;
        playerTarget.OnGetAttacked(attackForce);
        
        life.attackSlider.DOKill();

        life.attackSlider.value = 0f;
        life.attackSlider.gameObject.SetActive(false);

        // The effect is created only when zombieData names an animation.
        if (!string.IsNullOrEmpty(zombieData.effectAnimationName))
        {
            UIController.instance.CreateAttackEffect(target, 0, zombieData.effectAnimationName);
        }

        if (zombieData.type == ZombieType.GRANJERO)
        {
            AudioManager.instance.PlaySound("gun");
        }
        else if (zombieData.type == ZombieType.ESQUELETOS_ARQUEROS)
        {
            AudioManager.instance.PlaySound("bow");
        }
    }

    /// <summary>
    /// Checks whether the player's block lies among the blocks returned for up to
    /// forwardingPlayerSeeDistance steps in the look direction. A look direction of None passes
    /// Direction.None through.
    /// </summary>
    public bool IsTargetInDirection()
    {
        Direction d = Direction.None;

        if (lookDirection == CharacterLookDirection.Up)
            d = Direction.Up;

        if (lookDirection == CharacterLookDirection.Down)
            d = Direction.Down;

        if (lookDirection == CharacterLookDirection.Right)
            d = Direction.Right;

        if (lookDirection == CharacterLookDirection.Left)
            d = Direction.Left;

        return GridUtilities.AvailableBlocksInDirection(d, forwardingPlayerSeeDistance, currentBlock)
            .Exists(b => b == target.currentBlock);
    }

    public override void SetLifeWidget(LifeWidgetBehaviour w)
    {
        life = w;
    }

    /// <summary>
    /// Picks the block to stand on to attack the target. Melee zombies use straight lines out from
    /// the player. Ranged zombies use a square around the player, filtered by block type, range and
    /// a CheckPath route. Blocks without an A* path are then dropped, and the nearest remaining
    /// block by grid steps is returned, or null if none remain.
    /// </summary>
    public override Block FindSuitableBlockToAttack(CharacterBehaviour target)
    {
        // Cleared so the candidate searches treat the zombie's own block as free. It is set again
        // before the A* pass below.
        currentBlock.SetCharacter(null);
        List<Block> avaliableBlocks = new List<Block>();
        int zombieX = currentBlock.rowIndex;
        int zombieZ = currentBlock.columnIndex;

        if (zombieData.attackDistance <= 1)
        {
            // Reach 1 or less: blocks in the four straight directions out from the player's block,
            // up to attackDistance each.
            avaliableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Up, attackDistance, target.currentBlock));
            avaliableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Down, attackDistance, target.currentBlock));
            avaliableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Right, attackDistance, target.currentBlock));
            avaliableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Left, attackDistance, target.currentBlock));
        }
        else
        {
            // A square of side 2 * attackDistance + 1 centred on the player. For example,
            // attackDistance 2 gives 25 cells, and a corner cell about 2.83 units away is dropped
            // by the distance test below.
            for (int x = target.currentBlock.rowIndex - zombieData.attackDistance; x <= target.currentBlock.rowIndex + zombieData.attackDistance; x++)
            {
                for (int z = target.currentBlock.columnIndex - zombieData.attackDistance; z <= target.currentBlock.columnIndex + zombieData.attackDistance; z++)
                {
                    if (GridUtilities.ExistPosition(x, z))
                    {
                        Block b = WorldGenerator.instance.grid[x, z];
                        
                        bool isPortal = b.type == BlockType.BUNKER_DOOR;
                        bool isWalkablePortal = b.type == BlockType.BUNKER_FLOOR && b.IsWalkable;
                        bool isWalkableBlock = (b.type == BlockType.PATH || b.type == BlockType.BEST_PATH) &&b.IsWalkable;
                        
                        if (isPortal || isWalkablePortal || isWalkableBlock)
                        {
                            // Measured from the walk position to the player's transform position,
                            // so height differences count too.
                            if (Vector3.Distance(b.walkPosition, target.mTrans.position) <= zombieData.attackDistance)
                            {
                                LinkedList<Block> blocks_in_path = walkBehaviour.CheckPath(currentBlock, b);
                                if (blocks_in_path != null)
                                    avaliableBlocks.Add(b);
                            }
                        }
                    }
                }
            }
        }

        currentBlock.SetCharacter(this);
        
        // Walking backwards lets RemoveAt drop entries without skipping the next one.
        for (int i = avaliableBlocks.Count - 1; i >= 0; i--)
        {
            Block b = avaliableBlocks[i];
            
            LinkedList<Block> blocks_in_path = new LinkedList<Block>();
            
            blocks_in_path = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(currentBlock.rowIndex, currentBlock.columnIndex), new AStar_2D.Index(b.rowIndex, b.columnIndex));
            
            if (blocks_in_path == null || blocks_in_path.Count==0)
            {
                avaliableBlocks.RemoveAt(i);
            }
        }

        if (avaliableBlocks == null || avaliableBlocks.Count == 0)
            return null;

        if (avaliableBlocks.Count > 1)
        {
            // Sorted by grid-step (Manhattan) distance to the zombie's starting cell. For example,
            // with the zombie at (5,5), block (6,5) scores 1 and comes before (3,7), which scores
            // 4.
            avaliableBlocks.Sort((x1, x2) =>
            {
                int x1_zombie_distance = Mathf.Abs(x1.rowIndex - zombieX) + Mathf.Abs(x1.columnIndex - zombieZ);
                int x2_zombie_distance = Mathf.Abs(x2.rowIndex - zombieX) + Mathf.Abs(x2.columnIndex - zombieZ);

                if (x1_zombie_distance > x2_zombie_distance)
                    return 1;
                else if (x2_zombie_distance > x1_zombie_distance)
                    return -1;
                return 0;
            });

            return avaliableBlocks[0];
        }

        // Only one block is left here, and Random.Range(0, 0) returns 0, so that block is
        // returned.
        return avaliableBlocks[UnityEngine.Random.Range(0, avaliableBlocks.Count - 1)];
    }

    /// <summary>
    /// Flashes red for 0.25 seconds, then back to white, and removes life points. An idle zombie
    /// also starts searching for the player when hit.
    /// </summary>
    public void OnGetAttacked(int force)
    {
        AudioManager.instance.PlaySound("zombieHit");
        
        if (mRenderer != null)
        {
            // Reading material gives this renderer its own material instance, so the tint does not
            // spread to zombies that share the material.
            mRenderer.material.DOColor(Color.red, 0.25f);
            mRenderer.material.DOColor(Color.white, 0.1f).SetDelay(0.25f);
        }

        life.OnLoseLifePoints(force);

        if (mState == CharacterState.None)
            currentTarget.SearchBlock();
    }

    /// <summary>
    /// Mid-attack state is dropped on resume. Every coroutine is stopped, the loop starts again by
    /// name, and the wind-up slider is reset.
    /// </summary>
    public override void OnResumeGame()
    {
        if (mState == CharacterState.Attacking)
        {
            Debug.Log("On Resume Game");
            StopAllCoroutines();
            StartCoroutine("AttackPlayerBehaviour");
            mState = CharacterState.None;
            life.attackSlider.DOKill();
            life.attackSlider.value = 0f;
            life.attackSlider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Guarded by Finished, so a second call does nothing. Clearing target ends the behaviour loop,
    /// and the life sliders are hidden.
    /// </summary>
    public override void OnCancelGame()
    {
        if (mState != CharacterState.Finished)
        {
            if (zombieData.type == ZombieType.MJ)
            {
                GetComponent<MJ_ZombieBehaviour>().StopAllCoroutines();
            }
            
            OnForceFinishPath();
            StopAllCoroutines();
            target = null;
            mArea.ShowArea(false);
            mState = CharacterState.Finished;
            life.attackSlider.DOKill();
            life.attackSlider.value = 0f;
            life.attackSlider.gameObject.SetActive(false);
            life.slider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dies once the life widget reports zero or fewer points.
    /// </summary>
    public override void OnLoseLifePoint()
    {
        base.OnLoseLifePoint();
        if (life.lifePoints <= 0)
            OnDied();
    }

    /// <summary>
    /// Returns early if already Dead. Quest zombies drop their pickup first, while currentBlock
    /// still holds their position. ForceOnDied runs before target is cleared, because it needs
    /// target to aim the knockback. The widget is destroyed at once, and the object after 1.5
    /// seconds, so the tumble can play out.
    /// </summary>
    public override void OnDied()
    {
        if (mState == CharacterState.Dead) return;
        
        if (ZombiesManager.instance.zombies_for_quest.Contains(this))
            CreateADN();

        StopAllCoroutines();
        base.OnDied();
        currentBlock.SetCharacter(null);
        ZombiesManager.instance.OnZombieDead(this);
        mArea.ShowArea(false);
        ForceOnDied();
        target = null;

        Destroy(life.gameObject);
        Destroy(gameObject, 1.5f);
    }

    /// <summary>
    /// Drops a pickup on a nearby block. That block is turned into an ACTION block holding the
    /// pickup, and the zombie's HUD entry is pointed at the pickup. If the block chosen is already
    /// ACTION, nothing is dropped and the HUD entry is removed.
    /// </summary>
    public void CreateADN()
    {
        Block availableBlockToPickup = GridUtilities.GetAvailableBlockForPickUp(currentBlock);

        if (availableBlockToPickup.type != BlockType.ACTION)
        {
            GameObject go = Instantiate(WorldGenerator.instance.adn_pickup_prefab);
            go.transform.position = mTrans.position + Vector3.up * 0.25f;
            go.transform.localScale = Vector3.zero;
            // Grows from zero to full scale over 0.25 seconds while making one 2.5-unit-high jump
            // lasting 0.75 seconds.
            go.transform.DOScale(Vector3.one, 0.25f);
            go.transform.DOJump(availableBlockToPickup.walkPosition + Vector3.up * 0.15f, 2.5f, 1, 0.75f);

            ZombieHUD zombieHUD =
                UIController.instance.zombies_huds.Find(zh => zh.referenceItem == gameObject);

            // bHelper is cast to Action_Block straight after this, so the type has to change
            // first.
            availableBlockToPickup.SetType(BlockType.ACTION);
            ((Action_Block)availableBlockToPickup.bHelper).actionItem =
                go.GetComponent<ActionBehaviourBase>();
            go.GetComponent<ADNPickUpBehaviour>().Initialize(availableBlockToPickup);
            if (zombieHUD != null)
            {
                zombieHUD.referenceItem = go;
                zombieHUD.hud.SetActive(false);
                zombieHUD.withZombie = false;
                zombieHUD.visible = false;
                zombieHUD.ConfigInput(availableBlockToPickup);
                GridZone bunker = GridUtilities.GetBunkerForBlock(availableBlockToPickup);

                if (bunker != null)
                {
                    zombieHUD.SetZone(bunker);
                }
            }
        }
        else
        {
            // HUD entries are matched by their referenceItem being this zombie's GameObject.
            ZombieHUD zombieHUD = UIController.instance.zombies_huds.Find(zh => zh.referenceItem == gameObject);

            if (zombieHUD != null)
            {
                Debug.LogError("No se ha creado el ADN!!");
                Destroy(zombieHUD.hud.gameObject);
                UIController.instance.zombies_huds.Remove(zombieHUD);
            }
        }
    }

    /// <summary>
    /// Only runs while target is set. It adds a Rigidbody and knocks the body away from the player
    /// with an impulse of 5, applied 0.75 units above the pivot. It also spins the body with torque
    /// of ±30 about its local x axis, with the sign set by the look direction.
    /// </summary>
    public void ForceOnDied()
    {
        if (target != null)
        {
            gameObject.AddComponent<Rigidbody>();

            Vector3 grow_vector = (transform.position - target.transform.position).normalized;
            Vector3 torque = new Vector3(0,0,0);
            
            if (lookDirection == CharacterLookDirection.Left)
                torque.x = -1;
            if (lookDirection == CharacterLookDirection.Right)
                torque.x = 1;
            if (lookDirection == CharacterLookDirection.Up)
                torque.x = 1;
            if (lookDirection == CharacterLookDirection.Down)
                torque.x = -1;
            
            gameObject.GetComponent<Rigidbody>().AddForceAtPosition(grow_vector * 5f,
                transform.position + Vector3.up * 0.75f, ForceMode.Impulse);
            
            gameObject.GetComponent<Rigidbody>().AddRelativeTorque(torque * 30, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Arriving at an action target means standing at the attack spot, so the state becomes
    /// Attacking. Arriving at a plain position returns to None.
    /// </summary>
    public override void OnNaturalFinishPath()
    {
        base.OnNaturalFinishPath();
        if (currentTarget != null)
        {
            if (currentTarget.targetType == TargetDataType.BlockAction)
            {
                mState = CharacterState.Attacking;
            }
            else if (currentTarget.targetType == TargetDataType.Position)
            {
                mState = CharacterState.None;
            }
        }
    }

    /// <summary>
    /// Clearing walkBehaviour.path makes the behaviour loop's null-path check start a new search on
    /// its next pass.
    /// </summary>
    public override void OnForceFinishPath(ForcePathType forceType = ForcePathType.None)
    {
        base.OnForceFinishPath();

        if (mState == CharacterState.Moving)
        {
            mState = CharacterState.None;
        }

        walkBehaviour.path = null;
    }

    public override void OnStartNewPath()
    {
        base.OnStartNewPath();
    }

    /// <summary>
    /// Both branches do the same thing: from None, MovingToBlock or ReadyToAction, the current walk
    /// stops and walkBehaviour.lastSearchPath starts. Any other target state is ignored.
    /// </summary>
    public void OnTargetBlockPositionUpdated(Block newBlock)
    {
        if(currentTarget.targetState == TargetState.None)
        {
            OnForceFinishPath();
            currentTarget.targetState = TargetState.MovingToBlock;
            walkBehaviour.StartPath(walkBehaviour.lastSearchPath);
            mState = CharacterState.Moving;
        }
        else if(currentTarget.targetState == TargetState.MovingToBlock || currentTarget.targetState == TargetState.ReadyToAction)
        {
            OnForceFinishPath();
            currentTarget.targetState = TargetState.MovingToBlock;
            walkBehaviour.StartPath(walkBehaviour.lastSearchPath);
            mState = CharacterState.Moving;
        }
    }

    /// <summary>
    /// Runs after a target search. If walkBehaviour accepts the block, the target becomes current
    /// (a non-main target is promoted to main). The zombie then walks there, or starts attacking if
    /// it already stands on the block. A failed main target falls back to searching.
    /// </summary>
    public override void OnTargetBlockFound(TargetDataBase targetData, Block b, bool sameBlock)
    {
        base.OnTargetBlockFound(targetData, b, sameBlock);
        bool finded = walkBehaviour.OnGoToBlock(b);

        if (finded)
        {
            if (!targetData.isMainTarget)
            {
                mState = CharacterState.None;
                currentTarget = targetData;
                currentTarget.isMainTarget = true;
            }
            else
            {
                currentTarget = targetData;
            }

                if (currentBlock != b)
                {
                    // A new walk starts only when no walk is under way or the found block differs
                    // from the previous one.
                    if (currentTarget.targetState == TargetState.None || !sameBlock)
                    {
                        OnTargetBlockPositionUpdated(b);
                    }
                }
                else
                {
                    if(currentTarget != null && currentTarget.targetType == TargetDataType.BlockAction)
                    {
                        currentTarget.targetState = TargetState.ReadyToAction;

                        if (mState != CharacterState.Attacking)
                        {
                            mState = CharacterState.Attacking;
                        }
                    }
                }
        }
        else
        {
            // Resetting to SearchBlock and None lets the behaviour loop request a new search.
            if (targetData.isMainTarget)
            {
                currentTarget.targetState = TargetState.SearchBlock;
                mState = CharacterState.None;
            }
        }
    }

    public override void ChangeState(CharacterState state)
    {
        base.ChangeState(state);
    }

    /// <summary>
    /// Ignores unchanged states. The first switch only rejects values outside the enum. The second
    /// switch sets the base mesh: actionPeana while moving to or attacking an action target,
    /// normalPeana otherwise.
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
                break;
            case CharacterState.Dead:
                break;
            case CharacterState.Falling:
                break;
            case CharacterState.Recharging:
                break;
            case CharacterState.PerformingAction:
                break;
            case CharacterState.Finished:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(lastState), lastState, null);
        }
        
        
        switch (newState)
        {
            case CharacterState.None:
                baseMeshFilter.sharedMesh = normalPeana;
                break;
            
            case CharacterState.Moving:
                if (currentTarget != null && currentTarget.targetType == TargetDataType.BlockAction)
                {
                    baseMeshFilter.sharedMesh = actionPeana;
                }
                else
                {
                    baseMeshFilter.sharedMesh = normalPeana;
                }
                break;
            
            case CharacterState.Attacking:
                // Without an action target, the attack setup is skipped with a warning and the
                // mesh is left unchanged.
                if (currentTarget == null || currentTarget.targetType != TargetDataType.BlockAction)
                {
                    Debug.LogWarning("Ha comenzado a atacar, pero no tiene objetivo o no es un enemigo!");
                    return;
                }
                baseMeshFilter.sharedMesh = actionPeana;
                currentTarget.targetState = TargetState.ReadyToAction;
                
                if (currentTarget.block != null)
                {
                    // Turns toward the targeted character's block over 0.2 seconds, only on the Y
                    // axis.
                    transform.DOLookAt(((TargetDataCharacter) currentTarget).target.currentBlock.transform.position, 0.2f, AxisConstraint.Y).WaitForCompletion();
                }
                break;
            
            case CharacterState.Dead:
                baseMeshFilter.sharedMesh = normalPeana;
                break;
            
            case CharacterState.Falling:
                break;
            
            case CharacterState.Recharging:
                break;
            
            case CharacterState.PerformingAction:
                break;
            
            case CharacterState.Finished:
                break;
            
            default:
                throw new ArgumentOutOfRangeException(nameof(newState), newState, null);
        }
    }

    /// <summary>
    /// Going back to None makes the behaviour loop search again on its next pass.
    /// </summary>
    public override void OnTargetBlockNotFound(TargetDataBase targetData)
    {
        base.OnTargetBlockNotFound(targetData);

        mState = CharacterState.None;
    }
}
