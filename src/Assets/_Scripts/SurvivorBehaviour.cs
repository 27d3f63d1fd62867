/*
 * Survivor character that waits on its start block until rescued, then follows a target character
 * and finally walks to the trap door or to a fixed menu cell. Initialize places it facing a random
 * direction and, outside the BASE world with a tutorial component present, turns its block into an
 * action cell. BeRescued switches to following and starts the Behaviour coroutine, which searches
 * the path again while the target is more than one unit away. Movement runs through currentTarget
 * and walkBehaviour, whose callbacks below update the state and the base mesh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(WalkBehaviour))]
public class SurvivorBehaviour : CharacterBehaviour
{
    public MeshRenderer mRenderer;
    public int initPosX;
    public int initPosZ;
    public CharacterBehaviour target;
    public MeshRenderer survivorGraphics;
    [Header("[Automatico]Distancia actual hacia el jugador")]
    public float blockAmountToPlayerDistance;
    public SurvivorState survivorState;
    public Block startBlock;

    public enum SurvivorState
    {
        WaitingForRescue,
        Following
    }
    
    /// <summary>
    /// True while following a character; Behaviour only searches when it is set, and the trap-door
    /// route clears it.
    /// </summary>
    private bool followPlayer;

    public override void Initialize(Block b)
    {
        startBlock = b;
        walkBehaviour = GetComponent<WalkBehaviour>();
        mTrans.rotation = Quaternion.identity;
        // Integer Random.Range(0, 4) gives 0 to 3, cast to a look direction, and the switch turns
        // forward to match it.
        lookDirection = (CharacterLookDirection)UnityEngine.Random.Range(0, 4);
        switch (lookDirection)
        {
            case CharacterLookDirection.Left:
                mTrans.forward = Vector3.left;
                break;
            case CharacterLookDirection.Right:
                mTrans.forward = Vector3.right;
                break;
            case CharacterLookDirection.Up:
                mTrans.forward = Vector3.forward;
                break;
            case CharacterLookDirection.Down:
                mTrans.forward = Vector3.back;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        mState = CharacterState.None;
        // Unparented so the position set next is a plain world position.
        transform.parent = null;
        Vector3 pos = startBlock.walkPosition;
        pos.y = startBlock.characterHeight;
        mTrans.position = pos;
        walkBehaviour.stepDuration = 0.2f;
        maxLife = 50;
        
        
        // Only outside the BASE world does the survivor wait for rescue. With a tutorial
        // component, the start block becomes an action cell linked to this survivor's action
        // behaviour; the cast relies on b.bHelper being the Action_Block that SetType just added.
        if (WorldGenerator.instance.currentWorldType != WorldType.BASE)
        {
            survivorState = SurvivorState.WaitingForRescue;

            if (GetComponent<RescueCharacterTutorialBehaviour>())
            {
                b.SetType(BlockType.ACTION);
                GetComponent<RescueCharacterTutorialBehaviour>().Initialize(b);
                ((Action_Block) b.bHelper).actionItem = GetComponent<ActionBehaviourBase>();
            }
        }
    }

    public void OnStartLevel()
    {
    }

    public void MoveToMenuPlacement()
    {
        // Starts again from the start block and picks a fixed grid cell, indexed [row, column],
        // from the last quest type; for any other quest type end stays null when the target is
        // built.
        currentBlock = startBlock;
        walkBehaviour.stepDuration = 0.35f;
        Block end = null;
        
        if (GameManager.instance.lastLevelType == QuestType.RESCUE_BLACKSMITH)
        {
            end = WorldGenerator.instance.grid[4, 7];
        }
        else if(GameManager.instance.lastLevelType == QuestType.RESCUE_FARMER)
        {
            end = WorldGenerator.instance.grid[4, 31];
        }
        else if(GameManager.instance.lastLevelType == QuestType.RESCUE_SCIENTIST)
        {
            end = WorldGenerator.instance.grid[4, 50];
        }
        
        currentTarget = new TargetDataBlock(this, end, true);
    }

    public void BeRescued()
    {
        // Order matters: target must be set before OnFollowPlayer builds the character target from
        // it, and the coroutine starts only once that target exists.
        survivorState = SurvivorState.Following;
        currentBlock = startBlock;
        target = CrossyController.instance;
        OnFollowPlayer();
        StartCoroutine("Behaviour");
    }

    public override void OnReachBlock(Block block)
    {
        base.OnReachBlock(block);
    }

    public IEnumerator Behaviour()
    {
        // Runs until target becomes null; when following and more than 1 world unit from the
        // target, it searches again and waits half a second, otherwise it checks again on the next
        // frame.
        while (target != null)
        {
            if (followPlayer)
            {
                blockAmountToPlayerDistance = Vector3.Distance(fixedPosition, target.fixedPosition);

                if (blockAmountToPlayerDistance > 1)
                {
                    currentTarget.SearchBlock();
                    
                    yield return new WaitForSeconds(0.5f);
                }
            }

            yield return null;
        }
    }

    public void OnFollowTrapDoor()
    {
        // Faster steps than when following (0.15 against 0.25 seconds), and the follow loop stops
        // searching so it does not redirect the survivor away from the trap door.
        walkBehaviour.stepDuration = 0.15f;
        followPlayer = false;
        currentTarget = new TargetDataBlock(this, WorldGenerator.instance.trapDoorBlock, true);
    }
    
    public void OnFollowPlayer()
    {
        walkBehaviour.stepDuration = 0.25f;
        followPlayer = true;
        currentTarget = new TargetDataCharacter(this, target, true);
    }
    
    public override void SetLifeWidget(LifeWidgetBehaviour w)
    {
        life = w;
    }

    /// <summary>
    /// Returns a cell within two steps of the target for this character to stand on, or null when
    /// none qualifies. The own cell is cleared first so it cannot block the path checks, and it is
    /// set again before returning.
    /// </summary>
    public override Block FindSuitableBlockToAttack(CharacterBehaviour target)
    {
        currentBlock.SetCharacter(null);
        List<Block> availableBlocks = new List<Block>();
        
        int thisCharacterRowIndex = currentBlock.rowIndex;
        int thisCharacterColumnIndex = currentBlock.columnIndex;
        
        // The side opposite the target's look direction is collected first; the four checks after
        // it add every other direction except the one the target looks toward, so cells on that
        // side are never candidates.
        if (target.lookDirection == CharacterLookDirection.Down)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Up, 2, target.currentBlock, true));
        }

        if (target.lookDirection == CharacterLookDirection.Up)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Down, 2, target.currentBlock, true));
        }

        if (target.lookDirection == CharacterLookDirection.Right)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Left, 2, target.currentBlock, true));
        }

        if (target.lookDirection == CharacterLookDirection.Left)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Right, 2, target.currentBlock, true));
        }
        
        if (target.lookDirection != CharacterLookDirection.Up)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Up, 2, target.currentBlock, true));
        }

        if (target.lookDirection != CharacterLookDirection.Down)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Down, 2, target.currentBlock, true));
        }

        if (target.lookDirection != CharacterLookDirection.Right)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Right, 2, target.currentBlock, true));
        }

        if (target.lookDirection != CharacterLookDirection.Left)
        {
            availableBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Left, 2, target.currentBlock, true));
        }


        // Drops candidates that lie on the part of the target's path not yet walked, from index
        // current onward; walking j downwards keeps RemoveAt from skipping entries.
        if (target.walkBehaviour.path != null)
        {
            for (int j = availableBlocks.Count -1 ; j >= 0; j--)
            {
                for (int i = target.walkBehaviour.path.current; i < target.walkBehaviour.path.path.Count; i++)
                {
                    if (availableBlocks[j] == target.walkBehaviour.path.path.ElementAt<Block>(i ))
                    {
                        availableBlocks.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        List<Block> positionsToCheckForPath = new List<Block>();

        // Each candidate must leave the target a path to these positions: the doors of its bunker,
        // if it is inside one, and the trap door when a path runs from the start point to it.
        if (GridUtilities.InsideBunker(target.currentBlock))
        {
            GridZone z = GridUtilities.GetBunkerForBlock(target.currentBlock);
            positionsToCheckForPath.AddRange(z.doorBlocks);
        }

        LinkedList<Block> p = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(WorldGenerator.instance.startPointBlock.rowIndex, WorldGenerator.instance.startPointBlock.columnIndex), new AStar_2D.Index(WorldGenerator.instance.trapDoorBlock.rowIndex, WorldGenerator.instance.trapDoorBlock.columnIndex));

        if (p != null)
        {
            positionsToCheckForPath.Add(WorldGenerator.instance.trapDoorBlock);
        }

        Block best_b = null;
        
        bool possible = true;

        if (best_b == null)
        {
            
            foreach (Block b in availableBlocks)
            {
                possible = true;

                // A walkable candidate is marked unwalkable for the test and restored afterwards;
                // an unwalkable one skips the tests and is accepted as it is. The first candidate
                // that passes wins, and with no positions to check the first candidate wins.
                if (b.isWalkable)
                {
                    b.isWalkable = false;

                    foreach (Block b2 in positionsToCheckForPath)
                    {
                        LinkedList<Block> ll = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(target.currentBlock.rowIndex, target.currentBlock.columnIndex), new AStar_2D.Index(b2.rowIndex, b2.columnIndex));

                        if (ll == null)
                        {
                            possible = false;
                            break;
                        }
                    }

                    b.isWalkable = true;
                }

                if (possible)
                {
                    best_b = b;
                    break;
                }
            }
            
            List<Block> backs = new List<Block>();

            // Fallback near a door: tries cells within two steps of the survivor, taking the first
            // one it can reach whose blocking still leaves the target a path to the survivor.
            if (best_b == null && GridUtilities.NearDoor(currentBlock))
            {
                backs.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Up, 2, currentBlock, false));
                backs.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Down, 2, currentBlock, false));
                backs.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Left, 2, currentBlock, false));
                backs.AddRange(GridUtilities.AvailableBlocksInDirection(Direction.Right, 2, currentBlock, false));

                foreach (Block b in backs)
                {
                    bool orig = b.isWalkable;

                    LinkedList<Block> path_1 = walkBehaviour.CheckPath(currentBlock, b);
                    
                    b.isWalkable = false;
                    
                    LinkedList<Block> path_2 = walkBehaviour.CheckPath(target.currentBlock, currentBlock);

                    b.isWalkable = orig;
                    
                    if (path_1 != null && path_2 != null)
                    {
                        best_b = b;
                        break;
                    }
                }
            }
        }

        
        currentBlock.SetCharacter(this);
        
        return best_b;
    }

    /// <summary>
    /// Flashes red for 0.25 seconds, then back to white over 0.1 seconds after that delay,
    /// subtracts force from the life widget, and chases target again if no current target is set.
    /// </summary>
    public void OnGetAttacked(int force)
    {
        if (mRenderer != null)
        {
            mRenderer.material.DOColor(Color.red, 0.25f);
            mRenderer.material.DOColor(Color.white, 0.1f).SetDelay(0.25f);
        }
        life.OnLoseLifePoints(force);

        if (currentTarget == null)
        {
            currentTarget = new TargetDataCharacter(this, target, true);
        }
    }


    public override void OnLoseLifePoint()
    {
        base.OnLoseLifePoint();
        // Death triggers at zero or below, so damage beyond the remaining points still counts.
        if (life.lifePoints <= 0)
        {
            OnDied();
        }
    }


    public override void OnDied()
    {
        if (mState == CharacterState.Dead)
        {
            return;
        }
        base.OnDied();
        currentBlock.SetCharacter(null);
        // The Rigidbody is added before ForceOnDied, which pushes it; the object is destroyed 1.5
        // seconds later, which leaves time for the fall.
        gameObject.AddComponent<Rigidbody>();
        ForceOnDied();
        Destroy(life.gameObject);
        Destroy(gameObject, 1.5f);
    }

    public void ForceOnDied()
    {
        // Pushes the body away from target with an impulse of 5 applied 0.75 units above its
        // origin, which tips it over, and spins it on its local x axis with 30; target must be
        // set.
        Vector3 direction = (this.transform.position - target.transform.position).normalized;
        
        Vector3 torqueDir = new Vector3(0,0,0);
        
        if (lookDirection == CharacterLookDirection.Left)
        {
            torqueDir.x = -1;
        }
        if (lookDirection == CharacterLookDirection.Right)
        {
            torqueDir.x = 1;
        }
        if (lookDirection == CharacterLookDirection.Up)
        {
            torqueDir.x = 1;
        }
        if (lookDirection == CharacterLookDirection.Down)
        {
            torqueDir.x = -1;
        }
        
        gameObject.GetComponent<Rigidbody>().AddForceAtPosition(direction * 5f, (this.transform.position + Vector3.up * .75f), ForceMode.Impulse );
        gameObject.GetComponent<Rigidbody>().AddRelativeTorque(torqueDir * 30f, ForceMode.Impulse);        
    }
    
    public override void OnNaturalFinishPath()
    {
        base.OnNaturalFinishPath();

        mState = CharacterState.None;

        // Reaching a Position target or the trap door ends the survivor: its coroutines stop and
        // the object is destroyed.
        if (currentTarget.targetType == TargetDataType.Position ||
            currentBlock == WorldGenerator.instance.trapDoorBlock)
        {
            StopAllCoroutines();
            Destroy(gameObject);
        }
    }


    public override void OnForceFinishPath(ForcePathType forceType = ForcePathType.None)
    {
        // The requested force type is ignored; the base always gets None.
        base.OnForceFinishPath(ForcePathType.None);

        mState = CharacterState.None;
    }

    public override void OnStartNewPath()
    {
        base.OnStartNewPath();
    }

    public void OnTargetBlockPositionUpdated(Block newBlock)
    {
        // Both branches do the same: stop the current walk, mark the target as moving, start the
        // last path walkBehaviour found, and set Moving; other target states are left alone.
        if (currentTarget.targetState == TargetState.None)
        {
            OnForceFinishPath(ForcePathType.None);
            currentTarget.targetState = TargetState.MovingToBlock;
            walkBehaviour.StartPath(walkBehaviour.lastSearchPath);

            mState = CharacterState.Moving;
        }
        else if (currentTarget.targetState == TargetState.MovingToBlock || currentTarget.targetState == TargetState.ReadyToAction)
        {
            OnForceFinishPath(ForcePathType.None);
            currentTarget.targetState = TargetState.MovingToBlock;
            walkBehaviour.StartPath(walkBehaviour.lastSearchPath);
				
            mState = CharacterState.Moving;
        }
    }

    public override void OnTargetBlockFound(TargetDataBase targetData, Block b, bool sameBlock)
    {
        base.OnTargetBlockFound(targetData, b, sameBlock);

        TargetDataBase orig = currentTarget;

        // OnGoToBlock reports whether a path to b exists; on success a secondary target is
        // promoted to main and becomes current.
        bool ispath = walkBehaviour.OnGoToBlock(b);

        if (ispath)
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

            // A new walk starts only when the survivor is not already on b and the target was idle
            // or its block changed.
            if (currentBlock != b)
            {
                if (currentTarget.targetState == TargetState.None || !sameBlock)
                {
                    OnTargetBlockPositionUpdated(b);
                }
            }
            else
            {
                
            }
        }
        else
        {
            // With no path, only a main target falls back to searching; failures of secondary
            // targets are ignored.
            if (targetData.isMainTarget)
            {
                if (currentTarget != null)
                {
                    currentTarget.targetState = TargetState.SearchBlock;
                }
                
                mState = CharacterState.None;
            }
            else
            {
            }
        }
    }

    public override void ChangeState(CharacterState state)
    {
        base.ChangeState(state);
    }

    public override void OnChangeState(CharacterState lastState, CharacterState newState)
    {
        // Same-state transitions return before the base sees them; a state not listed in either
        // switch throws.
        if (lastState == newState)
        {
            return;
        }
        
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
                throw new ArgumentOutOfRangeException();
        }
        switch (newState)
        {
            case CharacterState.None:
                baseMeshFilter.sharedMesh = normalPeana;
                break;
            case CharacterState.Moving:
                // The base mesh shows actionPeana only while moving toward an Action target; None
                // and Dead restore normalPeana, and the other states keep the current mesh.
                if (currentTarget != null && currentTarget.targetType == TargetDataType.Action)
                {
                    baseMeshFilter.sharedMesh = actionPeana;
                }
                else
                {
                    baseMeshFilter.sharedMesh = normalPeana;
                }
                break;
            case CharacterState.Attacking:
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
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void OnTargetBlockNotFound(TargetDataBase targetData)
    {
        
        base.OnTargetBlockNotFound(targetData);
        mState = CharacterState.None;
    }

    /// <summary>
    /// Freezes the survivor: Finished state, current path stopped and the follow coroutine ended.
    /// </summary>
    public void OnPlayerDead()
    {
        mState = CharacterState.Finished;
        OnForceFinishPath(ForcePathType.None);
        StopAllCoroutines();
    }
}
