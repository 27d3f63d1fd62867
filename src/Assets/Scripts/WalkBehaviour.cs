/*
 * Moves a character block by block along a grid path. CheckPath asks WorldGenerator for an A*
 * route, CreateNewPathTo stores it in lastSearchPath, and StartPath makes a PathData the active
 * path and calls OnReachBlock. From then on, OnReachBlock and the Move coroutine alternate:
 * OnReachBlock checks the next block, advances the PathData and calls MoveToBlock, which turns the
 * character and starts Move, and Move calls OnReachBlock again after one step. The active path,
 * the character's current block and its current target form the shared state. The loop stops on
 * the first OnReachBlock call that does not reach MoveToBlock, such as when the path finishes, the
 * next block is blocked or the target changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class WalkBehaviour : MonoBehaviour
{
	public enum PathTarget
	{
		JustPosition,
		SuitableAttackPosition,
		OtherAction
	}

	/// <summary>
	/// Fetched in Awake from the same GameObject; MoveToBlock casts it to CrossyController for
	/// players and to ZombieBehaviour for enemies.
	/// </summary>
	public CharacterBehaviour charBehaviour;

    [Header("ENABLE DEBUGS")]
	public bool enableDebugs;
    /// <summary>
    /// Active path being walked; while it is null, OnReachBlock does nothing beyond its target
    /// check.
    /// </summary>
    public PathData path;
    public float stepDuration;
    public float jumpForce=0.5f;
    public float lookForwardDuration;


    /// <summary>
    /// Result of the latest successful CreateNewPathTo; it is only walked once it is passed to
    /// StartPath.
    /// </summary>
    public PathData lastSearchPath;

	void Awake()
	{
		charBehaviour = GetComponent<CharacterBehaviour>();
        path = null;
	}

	public bool OnGoToBlock(Block b)
	{
		return CreateNewPathTo(charBehaviour.currentBlock, b);
	}

	/// <summary>
	/// Temporarily opens every closed door in every bunker zone and makes every non-walkable action
	/// block walkable, recording each one it changed in the lists so AfterCreateNewPathTo can undo
	/// exactly those changes.
	/// </summary>
	public void BeforeCreateNewPathTo(Block fromBlock, Block toBlock, ref List<DoorBehaviour> openedDoors, ref List<ActionBehaviourBase> actionBlocks)
	{
		//PARA CONTROLAR SI HAY QUE ABRIR LAS PUERTAS TEMPORALMENTE
		bool fromBlockInBunker = GridUtilities.InsideBunker(fromBlock.rowIndex, fromBlock.columnIndex);
		bool toBlockInBunker = GridUtilities.InsideBunker(toBlock.rowIndex, toBlock.columnIndex);
		
		foreach(GridZone gz in WorldGenerator.instance.zones)
		{
			if(gz.type == ZoneType.Bunker)
			{
				foreach(Block b in gz.doorBlocks)
				{
					DoorBehaviour d = ((Bunker_Door_Block)b.bHelper).door;
					// Only doors that were closed get recorded, so the restore step never closes a
					// door that was already open.
					if(d != null && !d.isOpened)
					{
						d.isOpened = true;
						openedDoors.Add(d);
					}
				}
			}
		}

		//PARA CONTROLAR SI HAY QUE OBVIAR LOS ACTION BLOCKS TEMPORALMENTE
		foreach(ActionBehaviourBase a in WorldGenerator.instance.actionBlocks)
		{
			if(a.block.isWalkable)
				continue;
			actionBlocks.Add(a);
			a.block.isWalkable = true;
		}
	}

	/// <summary>
	/// Reverts BeforeCreateNewPathTo by closing the recorded doors and making the recorded action
	/// blocks non-walkable again; it must run after the search and use the same lists.
	/// </summary>
	public void AfterCreateNewPathTo(Block fromBlock, Block toBlock, ref List<DoorBehaviour> openedDoors, ref List<ActionBehaviourBase> actionBlocks)
	{
		foreach(DoorBehaviour d in openedDoors)
		{
			d.isOpened = false;
		}

		foreach(ActionBehaviourBase a in actionBlocks)
		{
			a.block.isWalkable = false;
		}
	}

	/// <summary>
	/// Returns true and stores a new PathData starting at index 0 when a non-empty path exists;
	/// returning false leaves lastSearchPath untouched.
	/// </summary>
	public bool CreateNewPathTo(Block fromBlock, Block toBlock)
	{
		LinkedList<Block> p = CheckPath(fromBlock, toBlock);
        if (p != null && p.Count > 0) 
        {
			lastSearchPath = new PathData(p);
            return true;
        }
        return false;
	}

	public LinkedList<Block> CheckPath(Block fromBlock, Block toBlock)
	{
		LinkedList<Block> p = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(fromBlock.rowIndex,fromBlock.columnIndex), new AStar_2D.Index(toBlock.rowIndex,toBlock.columnIndex));

		//ESTO SIRVE PARA CONTROLAR CUANDO UN JUGADOR PASA POR UNA PUERTA CERRADA, COMO NO SE ACTUALIZA EN TIEMPO REAL
		if(charBehaviour.characterType == CharacterType.Player)
		{
			// Manhattan distance between the two blocks, in blocks.
			int distance = Mathf.Abs(fromBlock.rowIndex - toBlock.rowIndex) + Mathf.Abs(fromBlock.columnIndex - toBlock.columnIndex);
			// Players get a second search with doors and action blocks opened when there is no
			// path or when the path length minus two exceeds that distance. For example, distance
			// 3 and a 6-block path give 4 > 3, which triggers the retry. The retry's result
			// replaces the first one even when it is null.
			if(p == null || (p != null && (p.Count - 2) > distance))
			{
				List<DoorBehaviour> openedDoors = new List<DoorBehaviour>();
				List<ActionBehaviourBase> actionBlocks = new List<ActionBehaviourBase>();
				BeforeCreateNewPathTo(fromBlock, toBlock, ref openedDoors, ref actionBlocks);
				p = WorldGenerator.instance.requestPathImmediate(new AStar_2D.Index(fromBlock.rowIndex,fromBlock.columnIndex), new AStar_2D.Index(toBlock.rowIndex,toBlock.columnIndex));
				AfterCreateNewPathTo(fromBlock, toBlock, ref openedDoors, ref actionBlocks);
			}
		}

		return p;
	}

    /// <summary>
    /// Makes nextPath the active path, notifies the character and calls OnReachBlock directly to
    /// take the first step; because current is 0, that call skips the per-block arrival handling.
    /// </summary>
    public void StartPath(PathData nextPath)
	{
		if(enableDebugs)
            Debug.Log("Start new path!!!!!");

        path = nextPath;

        charBehaviour.OnStartNewPath();
        OnReachBlock();
	}

    public void MoveToBlock(Block nextBlock)
    {
		if(enableDebugs)
			Debug.Log("Start move to block " + nextBlock);

		// The exact comparisons only match axis-aligned steps, so any other direction keeps the
		// previous lookDirection.
		Vector3 dir = (nextBlock.transform.position - charBehaviour.lastBlock.transform.position).normalized;
		if(dir.z == 1)
		{
			charBehaviour.lookDirection = CharacterLookDirection.Up;
		}
		else if(dir.z == -1)
		{
			charBehaviour.lookDirection = CharacterLookDirection.Down;
		}
		else if(dir.x == 1)
		{
			charBehaviour.lookDirection = CharacterLookDirection.Right;
		}
		else if(dir.x == -1)
		{
			charBehaviour.lookDirection = CharacterLookDirection.Left;
		}

		//COMPORTAMIENTO DEPENDIENDO DE LA SELECCION DEL OBJETIVO
		bool changeLookDir = true;
		if(charBehaviour.characterType == CharacterType.Player)
		{
			CrossyController cc = (CrossyController)charBehaviour;
			if(cc.targetSelected != null && cc.targetSelected.target != null)
			{
				int distance = Mathf.Abs(charBehaviour.currentBlock.rowIndex - cc.targetSelected.target.currentBlock.rowIndex) + Mathf.Abs(charBehaviour.currentBlock.columnIndex - cc.targetSelected.target.currentBlock.columnIndex);
				// Within 5 blocks (Manhattan) of the selected target, a player faces the target
				// instead of the step direction.
				if(distance < 6)
				{
					changeLookDir = false;
					transform.DOLookAt(cc.targetSelected.target.transform.position, lookForwardDuration, AxisConstraint.Y, null);
				}
			}
		}
		else if(charBehaviour.characterType == CharacterType.Enemy)
		{
			// MJ-type zombies whose current target is a position face their target's transform
			// while walking.
			if(((ZombieBehaviour)charBehaviour).zombieData.type == ZombieType.MJ)
			{
				if(charBehaviour.currentTarget != null)
				{
					if(charBehaviour.currentTarget.targetType == TargetDataType.Position)
					{
						changeLookDir = false;
						
						//COMPORTAMIENTO DEPENDIENDO DE LA SELECCION DEL OBJETIVO
						transform.DOLookAt(((ZombieBehaviour)charBehaviour).target.transform.position, lookForwardDuration, AxisConstraint.Y, null);
					}
				}
			}
		}

		if(changeLookDir)
		{
			transform.DOLookAt(nextBlock.transform.position, lookForwardDuration, AxisConstraint.Y, null);
		}

		// Stops any step that is still running before starting the new one; both calls use the
		// string form, so they refer to the same coroutine name.
		StopCoroutine("Move");
		StartCoroutine("Move",nextBlock);
    }

	public void OnDied()
	{
		// Killing the tweens and stopping Move means the step in progress never reaches its
		// closing OnReachBlock call.
		this.transform.DOKill();
		StopCoroutine("Move");
	}

	public IEnumerator Move(Block nBlock)
	{
		// The jump takes at most 0.25 s and the rest of stepDuration is waited out. For example,
		// stepDuration 0.4 gives a 0.25 s jump then a 0.15 s wait, while stepDuration 0.2 gives a
		// 0.2 s jump and no wait.
		float animDuration = Mathf.Min(0.25f,stepDuration);
		float waitAfterAnimation = stepDuration - animDuration; 
		yield return this.transform.DOJump(nBlock.walkPosition, jumpForce, 1, animDuration,false).WaitForCompletion();
		yield return new WaitForSeconds(waitAfterAnimation);
		// Chains the next step, so each completed step triggers the next check.
		OnReachBlock();
	}

    public void OnReachBlock()
    {
		// When called from Move, currentBlock already holds the block just reached, because
		// OnReachBlock set it before starting the move.
		Block currentBlock = charBehaviour.currentBlock;
		if(enableDebugs)
        	Debug.Log("On Reach Block " + currentBlock);

		if(charBehaviour.currentTarget == null)
		{
			Debug.LogError("No tiene target!, no continuar...");
            return;
		}
        

        
		// The target and its block are captured before charBehaviour.OnReachBlock runs, so any
		// change it makes to them can be detected below.
		TargetDataBase thisTarget = charBehaviour.currentTarget;
		Block thisDestBlock = charBehaviour.currentTarget.block;

        // Skipped on the call from StartPath, where current is still 0.
        if(path != null && path.current > 0)
        {
            charBehaviour.OnReachBlock(currentBlock);
            //MIRAMOS SI HA CAMBIADO EL TARGET, SI ES ASI, NO CONTINUAR CON LO DE ABAJO!
			if(charBehaviour.currentTarget != thisTarget || thisDestBlock != charBehaviour.currentTarget.block)
			{	
				if(enableDebugs)
					Debug.Log("No continuar con la ejecución del final de movimiento");
				return;
			}
        }     

        // With pathFinished, the walk ends on the second-to-last block of the list and the
        // character is told the path finished normally.
        if(path != null && path.pathFinished)
        {
            charBehaviour.OnNaturalFinishPath();
            path = null;
        }
        else if(path != null)
        {
			Block nextBlock = path.next;

			// A closed bunker door, or a non-walkable action block holding an item, counts as
			// something to interact with rather than as a plain obstacle.
			bool isClosedDoor = nextBlock.type == BlockType.BUNKER_DOOR && ((Bunker_Door_Block)nextBlock.bHelper).door != null && ((Bunker_Door_Block)nextBlock.bHelper).door.isOpened == false;

			bool isActionblockWithItem = nextBlock.type == BlockType.ACTION && (nextBlock.isWalkable == false && ((Action_Block)nextBlock.bHelper).actionItem != null);

			if(!path.next.IsWalkable || isClosedDoor || isActionblockWithItem)
			{
				//EL SIGUIENTE PUNTO NO ES CAMINABLE
				//EN VEZ DE CANCELAR EL MOVIMIENTO, Y SI VOVLER A BUSCAR UNO, INDICAR QUE TARGET TIENE UN PROBLEMA
				
				if(enableDebugs)
					Debug.Log(this.name + " No puede llegar al final de su ruta...");
                // A blocked step ends the path and turns the character toward the blocking block.
                // Plain obstacles restart the target's block search, while doors and item blocks
                // go to the player's action handling.
                charBehaviour.OnForceFinishPath((isClosedDoor || isActionblockWithItem) ? ForcePathType.ActionBlockDetected : ForcePathType.CantFindNextBlock);
                path = null;
               	transform.DOLookAt(nextBlock.transform.position, lookForwardDuration, AxisConstraint.Y, null);
				if(!isClosedDoor && !isActionblockWithItem)
				{
					//REINICIAR BUSQUEDA DE POSICION DE DESTINO
					if(thisTarget != null)
						thisTarget.SearchBlock();
				}
				else if(charBehaviour.characterType == CharacterType.Player)
				{
					//INDICAR QUE HAY QUE INTERACTUAR CON UN ACTION BLOCK (PUERTA, ACTION BLOCK...)
					CrossyController.instance.OnActionBlockSelected(nextBlock);
				}
			}
			else
			{
				// During play outside the tutorial, no step starts if less than stepDuration
				// remains on the timer; the path stays set, but nothing here calls OnReachBlock
				// again.
				if(GameManager.instance.state == GameManager.GameState.Playing && !TutorialController.instance.tutorial_enabled)
				{
					if(TimeManager.instance.leftTime < stepDuration)
						return;
				}

				//EMPEZAR A RECORRER EL NUEVO PATH
				charBehaviour.currentBlock = path.Next(); 
				MoveToBlock(charBehaviour.currentBlock);
			}
        }
    }

    /// <summary>
    /// In play mode, draws black cubes over every path block, a red one over the current block and
    /// a yellow one over the next block.
    /// </summary>
    private void OnDrawGizmos() {
        if(Application.isPlaying)
        {
            if(path != null && path.path != null)
            {
                Gizmos.color = Color.black;
                foreach(Block b in path.path)
                {
                    Gizmos.DrawCube(b.transform.position + Vector3.up*1.5f, Vector3.one*0.35f);
                }

                Gizmos.color = Color.red;
                Gizmos.DrawCube(path.path.ElementAt(path.current).transform.position + Vector3.up*1.25f, Vector3.one*0.25f);

                if(path.next != null)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawCube(path.next.transform.position + Vector3.up*1.25f, Vector3.one*0.25f);
                }
            }
        }
    }
}
