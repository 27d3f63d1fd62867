/*
 * Block helper for a cell that holds an action item: Init marks the cell walkable, but it refuses
 * entry while a character stands on it.
 */
using DG.Tweening;
using UnityEngine;

public class Action_Block : BlockHelper
{
    public ActionBehaviourBase actionItem;

    public override bool IsWalkable
    {
        get
        {
            return b.isWalkable && character == null;
        }
    }

    
    public override void SetCharacter(CharacterBehaviour ch)
    {
        character = ch;
    }

    public override void Init(Block b)
    {
        base.Init(b);
        b.isWalkable = true;
    }

    public override void SetMesh()
    {
        //nada aca
    }
}
