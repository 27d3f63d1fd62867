/*
 * After an attack, OnAttackFinished restarts MoveAway. The zombie drops to no state and walks to a
 * block up to moveAwayDistance from its target, then waits for the path to end and for attackRate
 * seconds. Unless it lost its target, died or finished meanwhile, it then resumes its attack
 * coroutine against the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Zombie MJ: tras lanzar la calabaza se aleja del jugador sin dejar de mirarle y vuelve a su comportamiento
[RequireComponent(typeof(ZombieBehaviour))]
public class MJ_ZombieBehaviour : MonoBehaviour
{
    public int moveAwayDistance = 2;

    private ZombieBehaviour zombie;

    public void OnAttackFinished()
    {
        // The component is fetched here, so MoveAway and SearchAwayBlock rely on OnAttackFinished
        // running first.
        zombie = GetComponent<ZombieBehaviour>();
        StopAllCoroutines();
        StartCoroutine("MoveAway");
    }

    public IEnumerator MoveAway()
    {
        if (zombie.target == null)
        {
            yield break;
        }

        zombie.mState = CharacterState.None;

        Block away = SearchAwayBlock();
        if (away != null)
        {
            //Ir a una posicion: WalkBehaviour le hace mirar al jugador mientras anda
            zombie.currentTarget = new TargetDataBlock(zombie, away, true);

            while (zombie.walkBehaviour.path != null)
            {
                yield return null;
            }
        }

        yield return new WaitForSeconds(zombie.attackRate);

        if (zombie.target == null || zombie.mState == CharacterState.Dead || zombie.mState == CharacterState.Finished)
        {
            yield break;
        }

        zombie.mState = CharacterState.None;
        zombie.currentTarget = new TargetDataCharacter(zombie, zombie.target, true);
        zombie.StartCoroutine("AttackPlayerBehaviour");
    }

    private Block SearchAwayBlock()
    {
        Block from = zombie.currentBlock;
        Block player = zombie.target.currentBlock;

        // Moves along the axis with the larger gap. From row 5, column 2 with the player at row 3,
        // column 1, dx=2 beats dz=1, so it goes Right. Ties pick the row axis.
        int dx = from.rowIndex - player.rowIndex;
        int dz = from.columnIndex - player.columnIndex;

        Direction d;
        if (Mathf.Abs(dx) >= Mathf.Abs(dz))
        {
            d = dx >= 0 ? Direction.Right : Direction.Left;
        }
        else
        {
            d = dz >= 0 ? Direction.Up : Direction.Down;
        }

        List<Block> line = GridUtilities.AvailableBlocksInDirection(d, moveAwayDistance, from, true);
        // Takes the farthest available block on that line. With none, the zombie skips walking and
        // only waits.
        return line.Count > 0 ? line[line.Count - 1] : null;
    }
}
