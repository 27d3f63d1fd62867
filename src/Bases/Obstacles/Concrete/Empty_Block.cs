/*
 * A block that is hidden and never walkable: Init disables its renderer, and SetCharacter only
 * logs an error without storing the character.
 */
using UnityEngine;

public class Empty_Block : BlockHelper
{
    public override bool IsWalkable
    {
        get
        {
            return false;
        }
    }

    public override void SetCharacter(CharacterBehaviour ch)
    {
        Debug.LogError("No puede tener un personaje!");
    }

    public override void Init(Block b)
    {
        base.Init(b);
        b.isWalkable = false;
        b.mRenderer.enabled = false;
        Debug.Log("init empty block!");
    }
}
