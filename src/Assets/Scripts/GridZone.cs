/*
 * Describes a rectangular region of the world grid: its outer ring is the border, and its inner
 * cells are where obstacles go. SetDoors fills the door blocks and then builds the list of
 * candidate obstacle spots, so it must run before the path checks, the spot queries and
 * OnCreatedObstacle, which all read those lists. Placing an obstacle goes through
 * SpaceAvailableForObstacle, GetRandomPositionAvailable and path checks that request A* paths from
 * WorldGenerator. OnCreatedObstacle then marks the overlapping spots as taken. BunkerZone adds the
 * open, enter and leave handling that shows or hides doors, roofs, obstacles, walls and
 * characters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

[System.Serializable]
public class GridZone
{
	public ZoneType type;
	public int originX;
	public int originZ;
	public int width;
	public int height;
	public bool isEnabled = false;

	public List<WorldGenerator.door> doors;
	public List<Block> doorBlocks;

	public List<BunkerObstacleData> obstacles;

	public List<BunkerPosition> positionsAvailable;

	public List<GameObject> obstacle_instances;

	public List<List<Block>> mPaths;



	/// <summary>
	/// Bounds are inclusive: a zone at originX 10 with width 6 spans x 10 to 15, and x 10 and x 15
	/// form part of its border ring.
	/// </summary>
	public int maxZ { get { return originZ + height - 1; } }
	public int maxX { get { return originX + width - 1; } }
	public int minX { get { return originX; } }
	public int minZ { get { return originZ; } }

	/// <summary>
	/// Cells left after removing the border ring, e.g. a 6 by 5 zone gives 4 * 3 = 12.
	/// </summary>
	public int walkableBlockAmount { get { return ((width - 2) * (height - 2)); }}

	/// <summary>
	/// Each placed obstacle adds its spaceAmount, so repeated copies of one ID all count.
	/// </summary>
	public int obstaclesSpace {
		//Space that obstacles are using	
		get { 
			int totals = 0;
			foreach (BunkerObstacleData b in obstacles) {
				totals += b.spaceAmount;
			} 
			return totals;
		}
	}

	/// <summary>
	/// Rounded to a whole percent: 3 obstacle blocks in 12 interior blocks gives 25.
	/// </summary>
	public int filledAmount {
		//Percent of free blocks which are currently used
		get { return Mathf.RoundToInt(((float)obstaclesSpace/(float)walkableBlockAmount) * 100f); } 
	}

	/// <summary>
	/// Base zones offer no obstacles; BunkerZone overrides both lists from its data.
	/// </summary>
	public virtual List<BunkerObstacleData> GetAvailableObstacles()
	{ return null; }

	public virtual List<BunkerObstacleData> GetGoldObstacles()
	{ return null; }

	/// <summary>
	/// Walks paths from the player's current block to each door and skips any door with no path.
	/// Distance is the path node count minus two, compared against a 9999 starting value. Ties keep
	/// the earlier door, and null comes back when no door is reachable.
	/// </summary>
	public Block GetNearestDoorBlock() 		{
		Block playerBlock = CrossyController.instance.currentBlock;

		Block closestBlock = null;
		int closestDistance = 9999;

		foreach (Block valid_door in doorBlocks) {
			LinkedList<Block> path = CrossyController.instance.walkBehaviour.CheckPath (playerBlock, valid_door);

			if (path != null) {
		
				int pathCount = (path.Count - 2);
				if (pathCount < closestDistance) {
					closestBlock = valid_door;
					closestDistance = pathCount;
				}
			} 
		}

		return closestBlock;

	}
	/// <summary>
	/// Caps each obstacle ID at maxAmount: with maxAmount 2 and one copy placed it returns true,
	/// with two placed it returns false. An ID not yet placed is always allowed.
	/// </summary>
	public bool SpaceAvailableForObstacle(BunkerObstacleData newObstacleData)
	{
		bool found = obstacles.Exists((BunkerObstacleData o) => { return (o.obstacleID == newObstacleData.obstacleID); });
		if (found) {
			return newObstacleData.maxAmount > obstacles.Count((BunkerObstacleData o) => { return (o.obstacleID == newObstacleData.obstacleID); });
		}

		return true;
	}

	/// <summary>
	/// Door blocks are looked up in the grid at each door's coordinates. Candidate spots are
	/// rebuilt afterwards because NearDoor depends on the new doors.
	/// </summary>
	public void SetDoors(List<WorldGenerator.door> newDoors)
	{
		doors = newDoors;
		doorBlocks = new List<Block> ();
		foreach (WorldGenerator.door d in doors) {
			doorBlocks.Add (WorldGenerator.instance.grid [d.x, d.z]);
		}
		SearchObstaclePositionsAvailable ();
	}

	/// <summary>
	/// True only for the four cells orthogonally next to a door; the door cell itself and diagonal
	/// cells give false.
	/// </summary>
	public bool NearDoor(int x , int z)
	{
		bool near = false;
		foreach (WorldGenerator.door d in doors) {
			if (d.x == x && d.z + 1 == z) { return true; }
			if (d.x == x && d.z - 1 == z) { return true; }
			if (d.z == z && d.x + 1 == x) { return true; }
			if (d.z == z && d.x - 1 == x) { return true; }
		}

		return near;
	}

	/// <summary>
	/// The integer Random.Range excludes maxX and maxZ, so samples run from minX + 1 to maxX - 1
	/// and minZ + 1 to maxZ - 1. Sampling stops at a walkable cell not next to a door, or after 50
	/// tries. Returns null if the last sample still fails.
	/// </summary>
	public Block GetRandomBlock()
	{
		int xr = 0; int zr = 0;
		Block b = null;

		int attempt = 50;

		do {
			xr = Random.Range (minX + 1, maxX);
			zr = Random.Range (minZ + 1, maxZ);
			b = WorldGenerator.instance.grid [xr, zr];

			attempt--;

		} while (attempt > 0 && (NearDoor(b.rowIndex, b.columnIndex) || !b.IsWalkable));
	
		if (NearDoor(b.rowIndex, b.columnIndex) || !b.IsWalkable)
			return null;

		return b;
	}

	/// <summary>
	/// withBorders includes the border ring; the default accepts only interior cells, so for x
	/// spanning 10 to 15 only 11 to 14 pass.
	/// </summary>
	public bool InsideZone(Block b, bool withBorders = false)
	{
		if (withBorders) {
			if (b.rowIndex >= minX && b.rowIndex <= maxX && b.columnIndex >= minZ  && b.columnIndex <= maxZ) {
					return true;		
			}
			return false;
		} else {
			if (b.rowIndex > minX && b.rowIndex < maxX && b.columnIndex > minZ  && b.columnIndex < maxZ) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Same test on raw coordinates, used for neighbours that may fall on the border.
	/// </summary>
	public bool InsideZone(int x ,int z , bool withBorders = false)
	{
		if (withBorders) {
			if (x >= minX && x <= maxX && z >= minZ  && z <= maxZ) {
				return true;		
			}
			return false;
		} else {
			if (x > minX && x < maxX && z > minZ  && z < maxZ) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Labels an interior block by the wall it sits next to, testing LEFT, RIGHT, BOTTOM and TOP in
	/// that order. A corner block such as (minX + 1, minZ + 1) is therefore LEFT. In a zone 4 wide
	/// every interior x is minX + 1 or maxX - 1, so no block gets CENTER.
	/// </summary>
	public BunkerObstaclePosition GetPositionOfBlock(Block b)
	{
		if (b.rowIndex == this.minX + 1) {
			return  BunkerObstaclePosition.LEFT;
		}

		if (b.rowIndex == this.maxX - 1) {
			return BunkerObstaclePosition.RIGHT;
		}

		if (b.columnIndex == this.minZ + 1) {
			return  BunkerObstaclePosition.BOTTOM;
		}
		if (b.columnIndex == this.maxZ - 1) {
			return  BunkerObstaclePosition.TOP;
		}
		return BunkerObstaclePosition.CENTER;
	}

	/// <summary>
	/// First checks the candidate spot's own blocks. Then it rechecks every spot already marked
	/// taken, returning false at the first one without a path.
	/// </summary>
	public bool CheckPathForBunker(BunkerPosition bp)
	{
		bool ispath = isPathToPosition (bp);

		if (!ispath) {
			return false;
		}

		if (ispath) {
			foreach (BunkerPosition dbp in positionsAvailable) {
				if (!dbp.isFree) {
					if (!isPathToPosition (dbp))
						return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Every block of the spot must pass IsPathAvailableToBlock; a spot with no blocks passes.
	/// </summary>
	public bool isPathToPosition(BunkerPosition position)
	{
		foreach (Block b in position.blocks) {
			if(!isPathToPosition (b))
				return false;
		}		

		return true;
	}

	public bool isPathToPosition(Block b)
	{
		return IsPathAvailableToBlock(b);
	}

	/// <summary>
	/// With several doors, each ordered pair of distinct doors must be linked, and the block must
	/// reach each door. With one door, only the block-to-door path is needed. doorBlocks must hold
	/// at least one block. A path counts as missing when it is null or has more nodes than
	/// walkableBlockAmount + 2, e.g. more than 14 in a 6 by 5 zone.
	/// </summary>
	public bool IsPathAvailableToBlock(Block b)
	{
		if (doorBlocks.Count > 1) {
			foreach (Block d in doorBlocks) {
				foreach (Block d2 in doorBlocks) {
					if (d2 == d)
						continue;
					
					LinkedList<Block> otherDoorPath = WorldGenerator.instance.requestPathImmediate (new AStar_2D.Index (d2.rowIndex, d2.columnIndex), new AStar_2D.Index (d.rowIndex, d.columnIndex));
					if (otherDoorPath == null || otherDoorPath.Count > this.walkableBlockAmount + 2) {
						return false;
					}

					LinkedList<Block> path = WorldGenerator.instance.requestPathImmediate (new AStar_2D.Index (b.rowIndex, b.columnIndex), new AStar_2D.Index (d.rowIndex, d.columnIndex));
					if (path == null || path.Count > walkableBlockAmount + 2) {
						return false;
					}
				}

			}
		} else {
			LinkedList<Block> path = WorldGenerator.instance.requestPathImmediate (new AStar_2D.Index (b.rowIndex, b.columnIndex), new AStar_2D.Index (doorBlocks[0].rowIndex, doorBlocks[0].columnIndex));
			if (path == null || path.Count > walkableBlockAmount + 2) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// A spot's flags must be contained in data.position: with LEFT | RIGHT, a LEFT spot passes
	/// because OR-ing it in changes nothing, while a TOP spot fails. One match is picked uniformly,
	/// or null comes back if there is none.
	/// </summary>
	public BunkerPosition GetRandomPositionAvailable(BunkerObstacleData data)
	{
		List<BunkerPosition> freePosition = new List<BunkerPosition> ();

		//Positions that are free, have space amount like blocks of the obstacle data, obstacle position is supported on this position, and all blocks on this position are walkable
		freePosition = positionsAvailable.FindAll (
			(BunkerPosition bp) => { return (bp.isFree && bp.blocks.Count == data.spaceAmount && (data.position == (bp.position | data.position)) && !bp.blocks.Exists((Block b)=> {return (b.type != BlockType.BUNKER_FLOOR); })); }
		);

		if (freePosition == null || freePosition.Count == 0)
			return null;

		return freePosition [Random.Range (0, freePosition.Count)];
	}

	/// <summary>
	/// Every free spot sharing any block with the new one is marked taken, the chosen spot
	/// included, so overlapping spots are not reused. The instance stays inactive until
	/// OnEnterBunker shows it.
	/// </summary>
	public void OnCreatedObstacle(GameObject obstacle_instance , BunkerPosition newObstaclePosition, BunkerObstacleData newObstacleData)
	{
		obstacle_instances.Add (obstacle_instance);
		obstacles.Add (newObstacleData);

		foreach (BunkerPosition pa in positionsAvailable) {
			if (pa.isFree == true) {
				foreach (Block b in newObstaclePosition.blocks) {
					if (pa.blocks.Contains (b)) {
						pa.isFree = false;
						break;
					}
				}
			}
		}
		
		obstacle_instance.gameObject.SetActive (false);
	}

	/// <summary>
	/// Rebuilds the candidate spots from scratch. Each interior walkable cell not next to a door
	/// gives a single-block spot, plus two-block spots with each interior neighbour not next to a
	/// door. Neighbours are not checked for walkability here; GetRandomPositionAvailable filters by
	/// floor type later. A pair whose two blocks are both candidates is added once from each end.
	/// </summary>
	public void SearchObstaclePositionsAvailable()
	{
		List<Block> potentialBlockPositions = new List<Block> ();
		positionsAvailable = new List<BunkerPosition>();

		for(int rowIndex = (this.minX + 1); rowIndex < this.maxX; rowIndex++)
		{
			for (int columnIndex = this.minZ + 1; columnIndex < this.maxZ; columnIndex++) {
				if (!NearDoor (rowIndex, columnIndex) && WorldGenerator.instance.grid[rowIndex,columnIndex].IsWalkable)
					potentialBlockPositions.Add(WorldGenerator.instance.grid[rowIndex,columnIndex]);
			}
		}

		foreach (Block pbc in potentialBlockPositions) {
			BunkerObstaclePosition posibleposition = GetPositionOfBlock (pbc);

			// In zones at the minimum bunker size on either axis, CENTER blocks are skipped, and
			// so are the pairs built from them.
			if (width == WorldGenerator.minBunkerSize || height == WorldGenerator.minBunkerSize ) {
				if (posibleposition == BunkerObstaclePosition.CENTER)
					continue;
			}

			//Posición en mitad del bloque
			positionsAvailable.Add(new BunkerPosition (pbc, posibleposition));

			//Posición en 2 bloques verticales
			for (int ix = pbc.rowIndex - 1; ix <= pbc.rowIndex + 1; ix += 2) {
				if (InsideZone (ix, pbc.columnIndex) && !NearDoor (ix, pbc.columnIndex)) {

					BunkerObstaclePosition p1 = posibleposition;
					BunkerObstaclePosition p2 =  BunkerObstaclePosition.CENTER;

					Block n1 = (WorldGenerator.instance.grid [ix,  pbc.columnIndex]); 
					p2 = GetPositionOfBlock (n1);

					// A pair built from a CENTER block takes its neighbour's label when that label
					// uses only the four edge flags, so the pair is classed by the wall it
					// touches.
					if (p1 == BunkerObstaclePosition.CENTER && (p2 == (p2 & (BunkerObstaclePosition.LEFT | BunkerObstaclePosition.RIGHT | BunkerObstaclePosition.TOP | BunkerObstaclePosition.BOTTOM))))
						p1 = p2;
	
					positionsAvailable.Add (new BunkerPosition (new List<Block> () { pbc, n1}, p1, BunkerObstacleOrientation.Horizontal));
				}
			}

			//Posición en 2 bloques horizontales
			for (int iz = pbc.columnIndex - 1; iz <= pbc.columnIndex + 1; iz += 2) {
				if (InsideZone (pbc.rowIndex, iz) && !NearDoor (pbc.rowIndex, iz)) {
					
					BunkerObstaclePosition p1 = posibleposition;
					BunkerObstaclePosition p2 = BunkerObstaclePosition.CENTER;

					Block n1 = (WorldGenerator.instance.grid [pbc.rowIndex,  iz]); 
					p2 = GetPositionOfBlock (n1);

					if (p1 == BunkerObstaclePosition.CENTER && (p2 == (p2 & (BunkerObstaclePosition.LEFT | BunkerObstaclePosition.RIGHT | BunkerObstaclePosition.TOP | BunkerObstaclePosition.BOTTOM))))
						p1 = p2;
					
					positionsAvailable.Add (new BunkerPosition (new List<Block> () {pbc, (WorldGenerator.instance.grid [pbc.rowIndex,  iz])}, p1, BunkerObstacleOrientation.Vertical));
				}
			}			
		}
	}

	/// <summary>
	/// Needs a path from this zone's doors to the doors of every other bunker and to the world
	/// start block. It returns false at the first gap, leaving mPaths holding only the paths found
	/// so far.
	/// </summary>
	public bool CheckPathsAvailable()
	{
		mPaths = new List<List<Block>>();

		List<GridZone> bunkers = WorldGenerator.instance.zones.FindAll ((GridZone z) => { return (z.type == ZoneType.Bunker); });

		foreach (GridZone bz in bunkers) {
			if (bz == this)
				continue;
			
			List<Block> path = GetPathForTarget (bz.doorBlocks);
			if (path != null )
				mPaths.Add (path);
			else
				return false;
		}

		List<Block> pathToStart = GetPathForTarget (new List<Block> () { WorldGenerator.instance.startPointBlock });
		if (pathToStart != null ) {
			mPaths.Add (pathToStart);
			return true;
		}

		return false;
}

	/// <summary>
	/// Tries every target and door pair and returns the shortest non-empty path by node count, or
	/// null when there is none; each path runs from the target to one of this zone's doors.
	/// </summary>
	public List<Block> GetPathForTarget(List<Block> targets)
	{
		List<List<Block>>valid_paths = new List<List<Block>> ();

		foreach (Block b in targets) {
			foreach (Block d in doorBlocks) {
				LinkedList<Block> path = WorldGenerator.instance.requestPathImmediate (new AStar_2D.Index (b.rowIndex, b.columnIndex), new AStar_2D.Index (d.rowIndex, d.columnIndex));
				if (path != null && path.Count > 0) {
					valid_paths.Add(path.ToList<Block> ());
				}
			}
		}

		//Ordenamos los caminos por longitud para tener el más corto
		if (valid_paths != null && valid_paths.Count > 1) {
			// Sorts ascending by length; among equal lengths the first one is not fixed, since
			// List.Sort is unstable.
			valid_paths.Sort (delegate(List<Block> x, List<Block> y) {
				if (x.Count < y.Count)
					return -1;
				else if (x.Count == y.Count)
					return 0;
				else
					return 1;
			});

			return valid_paths [0];

		} else if (valid_paths.Count == 1) {
			return valid_paths [0];
		}
			

		return null;
	}

}

/// <summary>
/// Bunker variant whose obstacle lists come from its BunkerData and whose interior is shown only
/// between OnEnterBunker and OnLeaveBunker.
/// </summary>
[System.Serializable]
public class BunkerZone : GridZone
{
	public BunkerData data;
	public List<GameObject> roofs;
	public bool isOpened = false;

	/// <summary>
	/// doorBlocks and positionsAvailable stay unset until SetDoors runs. Heliport bunkers start
	/// opened, so OnEnterBunker works for them without OnOpenZone.
	/// </summary>
	public BunkerZone(BunkerData d,int oX, int oZ, int w, int h)
	{
		this.data = d;
		this.originX = oX;
		this.originZ = oZ;
		this.width = w;
		this.height = h;
		this.type = ZoneType.Bunker;
		this.obstacles = new List<BunkerObstacleData>();
		this.doors = new List<WorldGenerator.door>();
		this.roofs = new List<GameObject> ();
		this.obstacle_instances = new List<GameObject> ();
		if (d.bunkerType == BunkerType.Heliport)
			isOpened = true;
	}

	/// <summary>
	/// Returns a new list of the data's obstacles whose ID is still under its maxAmount in this
	/// zone.
	/// </summary>
	public override List<BunkerObstacleData> GetAvailableObstacles()
	{
		return this.data.obstacles.FindAll ((BunkerObstacleData bod) => { return SpaceAvailableForObstacle (bod);; }).ToList<BunkerObstacleData> ();
	}

	/// <summary>
	/// Same filter, limited to obstacles flagged containsGold.
	/// </summary>
	public override List<BunkerObstacleData> GetGoldObstacles()
	{
		return this.data.obstacles.FindAll ((BunkerObstacleData bod) => { return bod.containsGold && SpaceAvailableForObstacle (bod);; }).ToList<BunkerObstacleData> ();
	}

	/// <summary>
	/// The tutorial hook fires only on the first opening, because isOpened is read before it is
	/// set.
	/// </summary>
	public void OnOpenZone()
	{
		if (!isOpened && TutorialController.instance.tutorial_enabled) {
			TutorialController.instance.OnOpenTheHouse ();
		}

		isOpened = true;
	}

	/// <summary>
	/// Does nothing until the bunker is opened. Otherwise it hides opened doors and roofs and shows
	/// the placed obstacles. It updates border walls with true and turns on the renderers of
	/// characters on floor blocks. For a heliport it also hides the helicopter parent.
	/// </summary>
	public void OnEnterBunker()
	{
		if (!isOpened)
			return;

		this.isEnabled = true;
		//Abrimos los bunkers abiertos.

		foreach (Block door in doorBlocks) {
			DoorBehaviour doorTemp = ((Bunker_Door_Block)door.bHelper).door;
			if (doorTemp != null && doorTemp.isOpened) {
				doorTemp.gameObject.SetActive (false);
			}
		}

		foreach (GameObject g in roofs) {
			g.SetActive (false);
		}
			
		foreach (GameObject g in obstacle_instances) {
			g.SetActive (true);
		}

		// Covers the whole zone, border included; cells that fail the interior test form the
		// border ring where the walls are.
		for (int i = this.minX; i <= this.maxX; i++) {
			
			for (int iz = this.minZ; iz <= this.maxZ; iz++) {

				Block currentBlockInLoop = WorldGenerator.instance.grid[i, iz];
				if (!this.InsideZone(i, iz) && currentBlockInLoop.type == BlockType.BUNKER_WALL)
				{
					((Bunker_Wall_Block)currentBlockInLoop.bHelper).UpdateWall(true);
				}

				if (currentBlockInLoop.type == BlockType.BUNKER_FLOOR)
				{
					if (currentBlockInLoop.bHelper.character != null)
					{
						currentBlockInLoop.bHelper.character.EnableRenderer();
					}
				}
			}
		}

		if (data.bunkerType == BunkerType.Heliport) 
			StartLevelManager.instance.helicopterParent.SetActive (false);
		
	}

	/// <summary>
	/// Undoes each step of OnEnterBunker, with no opened check.
	/// </summary>
	public void OnLeaveBunker()
	{
		this.isEnabled = false;

		foreach (Block door in doorBlocks) {
			DoorBehaviour doorTemp = ((Bunker_Door_Block)door.bHelper).door;
			if (doorTemp != null && doorTemp.isOpened) {
				doorTemp.gameObject.SetActive (true);
			}
		}

		foreach (GameObject g in roofs) {
			g.SetActive (true);
		}
		foreach (GameObject g in obstacle_instances) {
			g.SetActive (false);
		}

		for (int i = this.minX; i <= this.maxX; i++) {
			
			for (int iz = this.minZ; iz <= this.maxZ; iz++) {

				Block currentBlockInLoop = WorldGenerator.instance.grid[i, iz];
				if (!this.InsideZone(i, iz) && currentBlockInLoop.type == BlockType.BUNKER_WALL)
				{
					((Bunker_Wall_Block)currentBlockInLoop.bHelper).UpdateWall(false);
				}

				if (currentBlockInLoop.type == BlockType.BUNKER_FLOOR)
				{
					if (currentBlockInLoop.bHelper.character != null)
					{
						currentBlockInLoop.bHelper.character.DisableRenderer();
					}
				}
			}
		}

		if (data.bunkerType == BunkerType.Heliport) 
			StartLevelManager.instance.helicopterParent.SetActive (true);
	
	}
}
