/*
 * Grid cell that is also an A* node: it stores its row, column and walk height, and hands
 * walkability, occupancy and mesh choice to a BlockHelper component that SetType swaps for the
 * helper matching a BlockType. CheckWalkable, the A* member, returns the raw isWalkable field,
 * while IsWalkable asks the helper and, during reachability tests, lets passable types through. A
 * sprite square marks the cell and fades out when SetCharacter receives the CrossyController
 * instance.
 */
using System;
using AStar_2D.Pathfinding;
using AStar_2D.Visualisation;
using DG.Tweening;
using UnityEngine;

public class Block : MonoBehaviour, INode, IViewNode
{
    public BlockType type;
    public int rowIndex;
    public int columnIndex;
    public float characterHeight;
    public MeshRenderer mRenderer;
    public BlockHelper bHelper;

    public GameObject square;
    
    public bool isWalkable;

    
    /// <summary>
    /// The spot a character stands on: the block's x and z, with the stored character height in
    /// place of the block's own y.
    /// </summary>
    public Vector3 walkPosition {
        get
        {
            return new Vector3(transform.position.x, characterHeight, transform.position.z);
        }
    }

    /// <summary>
    /// x becomes the row index and z the column index; the renderer is cached here, so Init must
    /// run before anything reads mRenderer.
    /// </summary>
    public virtual void Init(int x, int z, float h, BlockType t)
    {
        this.type = t;
        this.rowIndex = x;
        this.columnIndex = z;
        this.characterHeight = h;
        this.mRenderer = this.GetComponent<MeshRenderer>();
    }
    
    public virtual void SetMesh()
    {
        bHelper.SetMesh();
    }
    
    public void SetCharacter(CharacterBehaviour character)
    {
        bHelper.SetCharacter(character);

        // Only the CrossyController instance hides the square, and only while it is showing; the
        // 0.25 second fade ends in OnDisableSquare.
        if (character != null && character == CrossyController.instance && square.activeSelf)
        {
            this.square.GetComponent<SpriteRenderer>().DOFade(0, 0.25f).OnComplete(OnDisableSquare);
        }
    }

    public void OnDisableSquare()
    {
        // Running tweens are killed first so a pending fade cannot act after the square is hidden;
        // the colour goes back to opaque white for the next show.
        square.GetComponent<SpriteRenderer>().DOKill(false);
        square.gameObject.SetActive(false);
        square.GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void OnEnableSquare(Color c)
    {
        square.GetComponent<SpriteRenderer>().DOKill(false);
        square.gameObject.SetActive(true);
        // Alpha is forced to 1 whatever the caller passed, then faded down to 0.6 over 0.25
        // seconds.
        c.a = 1;
        square.GetComponent<SpriteRenderer>().color = c;
        square.GetComponent<SpriteRenderer>().DOFade(.6f, 0.25f);
    }
    
    public virtual void SetType(BlockType b_type)
    {
        Component newBlockHelper = null;
        
        // The old helper is captured before the new one is added, so its character can be copied
        // over and the old component destroyed at the end.
        BlockHelper original = this.gameObject.GetComponent<BlockHelper>();
        
        switch (b_type)
        {
            case BlockType.TERRAIN:
                newBlockHelper = this.gameObject.AddComponent<Terrain_Block>();
                break;
            case BlockType.BEST_PATH:
                newBlockHelper = this.gameObject.AddComponent<Best_Path_Block>();
                break;
            case BlockType.WALL:
                newBlockHelper = this.gameObject.AddComponent<Wall_Block>();
                break;
            case BlockType.BUNKER_FLOOR:
                newBlockHelper = this.gameObject.AddComponent<Bunker_Floor_Block>();
                break;
            case BlockType.BUNKER_DOOR:
                newBlockHelper = this.gameObject.AddComponent<Bunker_Door_Block>();
                break;
            case BlockType.ACTION:
                newBlockHelper = this.gameObject.AddComponent<Action_Block>();
                break;
            case BlockType.EMPTY:
                newBlockHelper = this.gameObject.AddComponent<Empty_Block>();
                break;
            case BlockType.BUNKER_WALL:
                newBlockHelper = this.gameObject.AddComponent<Bunker_Wall_Block>();
                break;
            case BlockType.TRAP_DOOR:
                newBlockHelper = this.gameObject.AddComponent<Trap_Door_Block>();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        this.type = b_type;
        
        if (newBlockHelper != null)
        {
            ((BlockHelper)newBlockHelper).Init(this);

            if (original != null)
            {
                ((BlockHelper) newBlockHelper).SetCharacter(original.character);
            }
        }
        
        
        // DestroyImmediate removes the old helper within this call rather than at the end of the
        // frame.
        DestroyImmediate(original);
    }

    public virtual bool IsWalkable {
        get
        {
            // During reachability tests, action, best-path, terrain and bunker-floor cells, and
            // bunker doors whose door is open, count as walkable even when occupied; every other
            // case falls back to the helper. A BUNKER_DOOR cell must carry a Bunker_Door_Block
            // helper for the cast.
            if (WorldGenerator.testingReachability)
            {
                bool isPassableType = type == BlockType.ACTION || type == BlockType.BEST_PATH || type == BlockType.TERRAIN
                                             || type == BlockType.BUNKER_FLOOR ||
                                             (type == BlockType.BUNKER_DOOR && ((Bunker_Door_Block)bHelper).door != null &&
                                              ((Bunker_Door_Block)bHelper).door.isOpened);
                

                if (isPassableType)
                {
                    return true;
                }
            }
            return bHelper.IsWalkable;
        }
    }

    public virtual float Weighting
    {
        get
        {
            // A closed bunker door costs 1; every other cell, including open doors and door cells
            // without a door object, costs 0.
            if (type == BlockType.BUNKER_DOOR && ((Bunker_Door_Block) bHelper).door != null && !((Bunker_Door_Block) bHelper).door.isOpened)
            {
                return 1;
            }

            return 0;
        }
    }
    
    /// <summary>
    /// Implementacion del metodo de AStar_2D
    /// </summary>
    public bool CheckWalkable
    {
        get
        {
            return isWalkable;
        }
    }

    public Vector3 WorldPosition {
        get
        {
            return transform.position;
        }
    }

    /// <summary>
    /// For example, row 3, column 5 prints as [Block: Row=3, Column=5].
    /// </summary>
    public override string ToString() {
        return string.Format("[Block: Row={0}, Column={1}]", this.rowIndex, this.columnIndex);
    }

    private void OnDrawGizmos()
    {
        // Debug view: a small cube at the walk position, green when the helper reports walkable
        // and red otherwise.
        if (this.bHelper != null)
        {
            if (bHelper.IsWalkable)
            {
                Gizmos.color = Color.green;
            }
            else
            {
                Gizmos.color = Color.red;
            }

            Gizmos.DrawCube(walkPosition, Vector3.one * 0.4f);
        }
    }
}
