/*
 * Base for grid characters, both player and enemies, with hooks that subclasses override.
 * Assigning mState reports a real change through OnChangeState. Assigning currentBlock moves the
 * block occupancy, then fires bunker enter or leave events when the player crosses a door's near
 * zone, or shows or hides an enemy's renderer by bunker position. Awake caches the transform in
 * mTrans, which SetLookDirection and aiming projectiles use.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class CharacterBehaviour : MonoBehaviour
{
    public CharacterType characterType;

    public WeaponData selectedWeapon;
    public WeaponData minWeapon;

    [Header("ENABLE DEBUGS")]
    public bool debugEnabled;
    
    public LifeWidgetBehaviour life;

    public CharacterState _mState;

    public WalkBehaviour walkBehaviour;
    
    public Block lastBlock;
    public Block _currentBlock;

    public CharacterLookDirection lookDirection;

    public TargetDataBase currentTarget;
    
    [HideInInspector]
    public Transform mTrans;

    public MeshFilter baseMeshFilter;

    [Header("Peana de accion")]
    public Mesh actionPeana;

    [Header("Peana normal")]
    public Mesh normalPeana;

    [Header("Vida máxima e inicial del personaje")]
    public int maxLife = 20;

    /// <summary>
    /// The setter stores the old value before assigning so ChangeState can compare; assigning the
    /// same state fires no OnChangeState.
    /// </summary>
    public CharacterState mState
    {
        get { return _mState; }
        set
        {
            var last = _mState;
            _mState = value;
            ChangeState(last);
        }
    }

    /// <summary>
    /// Position flattened to height 0.5, used as an aim point.
    /// </summary>
    public Vector3 fixedPosition
    {
        get
        {
            return new Vector3(transform.position.x, 0.5f, transform.position.z);
        }
    }

    public Block currentBlock
    {
        get { return _currentBlock; }
        // The setter keeps the two-way link: the old block forgets this character, lastBlock
        // remembers the old block, and the new block takes the character. Assigning null only
        // clears the old block.
        set
        {
            if (_currentBlock != null)
            {
                _currentBlock.SetCharacter(null);
            }
            
            lastBlock = _currentBlock;
            
            _currentBlock = value;

            if (_currentBlock != null)
            {
                _currentBlock.SetCharacter(this);

                // Both branches need a previous block, so the first placement triggers no bunker
                // event and no renderer change.
                if (characterType == CharacterType.Player && lastBlock != null)
                {
                    var inBunkerLast = GridUtilities.InsideBunker(lastBlock);
                    // NearDoor is checked only outside a bunker, so a block inside one counts as
                    // not near.
                    var nearInLast = false;
                    if (!inBunkerLast)
                    {
                        nearInLast = GridUtilities.NearDoor(lastBlock);
                    }
                    
                    var inBunkerCur = GridUtilities.InsideBunker(_currentBlock);
                    var nearInCur = false;
                    if (!inBunkerCur)
                    {
                        nearInCur = GridUtilities.NearDoor(_currentBlock);
                    }
                    

                    if (inBunkerCur || inBunkerLast)
                    {
                        //estoy andando por dentro el bunker, no pasa nada
                        return;
                    }

                    // Only a crossing matters. Leaving the near-door zone fires OnLeaveBunker for
                    // the bunker by the previous block, and entering it fires OnEnterBunker for
                    // the one by the new block. Staying near or staying away fires nothing.
                    if (nearInLast && !nearInCur)
                    {
                        var bunker1 = GridUtilities.GetBunkerForNearDoorBlock(lastBlock);
                        // The zone type is checked before the cast because the near-door lookup
                        // returns a general zone.
                        if (bunker1.type == ZoneType.Bunker)
                        {
                            ((BunkerZone)bunker1).OnLeaveBunker();
                        }
                    }else if (!nearInLast && nearInCur)
                    {
                        var bunker = GridUtilities.GetBunkerForNearDoorBlock(currentBlock);
                        if (bunker.type == ZoneType.Bunker)
                        {
                            ((BunkerZone)bunker).OnEnterBunker();
                        }
                    }
                }
                else if (characterType == CharacterType.Enemy && lastBlock != null)
                {
                    var inBunkerCur = GridUtilities.InsideBunker(_currentBlock);
                    
                    // Enemies stay visible outside bunkers, beside a door or on a bunker door
                    // block. Deeper inside, they are hidden only when that bunker is not enabled;
                    // otherwise their renderer state is left as it was.
                    if(!inBunkerCur || 
                       GridUtilities.NearDoor(_currentBlock) || 
                       currentBlock.type == BlockType.BUNKER_DOOR)
                    {
                        EnableRenderer();
                    }
                    else if (inBunkerCur)
                    {
                        var bunker = GridUtilities.GetBunkerForBlock(currentBlock);
                        if (!bunker.isEnabled)
                        {
                            DisableRenderer();
                        }
                    }
                }
            }
        }
    }

    private void Awake()
    {
        // Cached for SetLookDirection and for projectiles that aim at mTrans.position.
        mTrans = transform;

        currentTarget = null;
    }

    public virtual void Initialize()
    {
        
    }
    
    public virtual void Initialize(Block b)
    {
    }

    public virtual IEnumerator MoveCharacter()
    {
        yield return null;
    }
    
    public virtual void OnTryToWalkToNotWalkableBlock(Block b)
    {
        
    }

    public virtual void PlayRunAnimation()
    {
        
    }

    public virtual void PlayIdleAnimation()
    {
        
    }

    public virtual void OnReachBlock(Block block)
    {
        
    }

    public virtual void OnForceFinishPath(ForcePathType forceType = ForcePathType.None)
    {
        // Killing the transform's tweens stops any movement tween in progress.
        transform.DOKill();
    }

    public virtual void OnStartNewPath()
    {
        transform.DOKill();
    }

    public virtual void OnNaturalFinishPath()
    {
        
    }

    public virtual void OnLoseLifePoint()
    {
        
    }

    public virtual void SetLifeWidget(LifeWidgetBehaviour w)
    {
        
    }

    public virtual Block FindSuitableBlockToAttack(CharacterBehaviour target)
    {
        return null;
    }
    
    public virtual Block FindSuitableBlockToAttack(Block target)
    {
        return null;
    }

    public virtual void OnTargetBlockFound(TargetDataBase data, Block b, bool sameBlock)
    {
        
    }

    public virtual void OnTargetBlockNotFound(TargetDataBase data)
    {
        
    }

    public virtual void OnChangeState(CharacterState lastState, CharacterState newState)
    {
        
    }
    
    public virtual void ChangeState(CharacterState lastState)
    {
        if(lastState == mState) return;
            
        OnChangeState(lastState, mState);
    }

    public virtual void OnDied()
    {
        transform.DOKill();
        // Setting the state through the property notifies OnChangeState with Dead before the walk
        // behaviour is told.
        mState = CharacterState.Dead;
        walkBehaviour.OnDied();
    }

    public void SetLookDirection(CharacterLookDirection direction)
    {
        lookDirection = direction;
        Debug.Log("set look direction = " + direction.ToString());
        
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
                // Values outside the four directions throw rather than leaving the facing
                // unchanged.
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public void SetLookDirection()
    {
        // The integer overload excludes the upper bound, so this picks 0 to 3 and casts the result
        // to the enum.
        SetLookDirection((CharacterLookDirection) Random.Range(0, 4));
    }

    public virtual void EnableRenderer()
    {
        
    }
    
    public virtual void DisableRenderer()
    {
        
    }

    public virtual void OnResumeGame()
    {
        
    }

    public virtual void OnCancelGame()
    {
        
    }
}
