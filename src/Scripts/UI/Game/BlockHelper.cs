/*
 * Component attached to a grid block. Init links the block and this helper both ways before
 * calling the SetMesh hook. Subclasses override IsWalkable, which is false here.
 */
using UnityEngine;

public class BlockHelper : MonoBehaviour
{
    public Block b;

    public CharacterBehaviour character;

    public virtual void SetMesh()
    {
    }
    
    public virtual void SetCharacter(CharacterBehaviour character)
    {
    }

    public virtual bool IsWalkable
    {
        get
        {
            return false;
        }
    }

    public virtual void Init(Block block)
    {
        b = block;
        b.bHelper = this;
        SetMesh();
    }
}
