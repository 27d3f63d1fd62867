/*
 * Blocking block helper. Init marks the block unwalkable, IsWalkable always returns false, and
 * CreateObstacle asks WorldManager for a random obstacle on the block.
 */
using UnityEngine;

public class Wall_Block : BlockHelper
{
    public override bool IsWalkable
    {
        get
        {
            //la vegetacion nunca es caminable
            return false;
        }
    }

    public override void Init(Block b)
    {
        base.Init(b);
        b.isWalkable = false;
    }

    public void CreateObstacle()
    {
        WorldManager.instance.CreateRandomObstacle(b);
    }
}
