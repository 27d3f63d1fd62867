using UnityEngine;

public class Trap_Door_Block : BlockHelper
{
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
}
