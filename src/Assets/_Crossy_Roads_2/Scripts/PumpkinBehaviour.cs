/*
 * A thrown projectile. SearchNearPlayerBlock picks a random available block one step from the
 * target in the four directions, or returns null. OnStartPumpkin jump-tweens the projectile there,
 * with duration equal to distance over speed. On landing it calls OnFinish only if the target is
 * within damageDistance on the ground plane, then destroys itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

//Calabaza que lanza el zombie MJ: cae en un bloque libre junto al jugador y le daña si sigue al lado
public class PumpkinBehaviour : WeaponBehaviour
{
    public float speed = 4f;
    public float height = 2f;
    public float damageDistance = 1.5f;

    private Block targetBlock;

    public Block SearchNearPlayerBlock()
    {
        List<Block> nearBlocks = new List<Block>();

        foreach (Direction d in new Direction[] { Direction.Up, Direction.Down, Direction.Right, Direction.Left })
        {
            nearBlocks.AddRange(GridUtilities.AvailableBlocksInDirection(d, 1, target.currentBlock, true));
        }

        if (nearBlocks.Count == 0)
        {
            return null;
        }

        return nearBlocks[Random.Range(0, nearBlocks.Count)];
    }

    public void OnStartPumpkin(Block b)
    {
        targetBlock = b;
        // Keeps travel speed constant: 6 units at speed 4 takes 1.5 seconds.
        float t = Vector3.Distance(transform.position, b.walkPosition) / speed;
        transform.DOJump(b.walkPosition, height, 1, t).SetEase(Ease.Linear).OnComplete(OnLand);
    }

    public void OnLand()
    {
        Vector3 landPos = targetBlock.walkPosition;
        Vector3 targetPos = target.transform.position;
        // Compares x and z only, so height differences do not count.
        float distance = Vector2.Distance(new Vector2(landPos.x, landPos.z), new Vector2(targetPos.x, targetPos.z));

        if (distance <= damageDistance)
        {
            OnFinish();
        }

        Destroy(gameObject);
    }
}
