/*
 * Creates and tracks zombies for a level. CreateTutorialZombies places a fixed layout,
 * CreateRandomZombies spreads the current level's zombie list over reachable floor and bunker
 * blocks away from the start point, and CreateZombie instantiates each prefab and registers it in
 * zombies_in_scene. zombies_for_quest holds the subset that counts toward a quest and shrinks in
 * OnZombieDead, while OnStartGame, OnResumeGame and OnFinishGame pass game events to every tracked
 * zombie. The object survives scene loads, and both lists are cleared by CreateRandomZombies and
 * OnFinishGame.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class ZombiesManager : MonoBehaviour {

		public static ZombiesManager instance;

		public GameObject zombiePrefab;
		public GameObject zombie_wolf_Prefab;
		/// <summary>
		/// NextZombieAvailable returns the first entry above the player's level, so the order of
		/// this list decides which zombie comes next.
		/// </summary>
		public List<ZombieData> zombies;

		public List<ZombieBehaviour> zombies_in_scene;
		public List<ZombieBehaviour> zombies_for_quest;

		int maxZombiesCount = 5;

		void Awake(){
				instance = this;
				DontDestroyOnLoad (this.gameObject);
				zombies_in_scene = new List<ZombieBehaviour> ();
				zombies_for_quest = new List<ZombieBehaviour> ();
		}

		public void CreateTutorialZombies(){

			// Every tutorial zombie uses zombies[0] on fixed grid cells, and only the first one is
			// added to the quest list; the lists are not cleared here.
			ZombieBehaviour z = CreateZombie (WorldGenerator.instance.grid [6, 16], zombies[0]);
			zombies_for_quest.Add (z);
			z.SetLookDirection (CharacterLookDirection.Down);

			z = CreateZombie (WorldGenerator.instance.grid [2, 22], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Right);

			z = CreateZombie (WorldGenerator.instance.grid [4, 22], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Down);

			z = CreateZombie (WorldGenerator.instance.grid [7, 22], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Down);

			z = CreateZombie (WorldGenerator.instance.grid [4, 28], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Left);

			z = CreateZombie (WorldGenerator.instance.grid [6, 28], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Right);

			z = CreateZombie (WorldGenerator.instance.grid [2, 26], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Left);

			z = CreateZombie (WorldGenerator.instance.grid [3, 26], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Right);

			z = CreateZombie (WorldGenerator.instance.grid [5, 31], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Down);

			z = CreateZombie (WorldGenerator.instance.grid [4, 30], zombies[0]);
			z.SetLookDirection (CharacterLookDirection.Down);

		}

		public void CreateRandomZombies(){

			if (WorldGenerator.instance.currentLevel.zombies == null || WorldGenerator.instance.currentLevel.zombies.Count == 0) {
				return;
			}

			// Doors stay open during placement and are closed again at the end; the early return
			// above skips both.
			WorldGenerator.instance.SetDoorsState (true);

			zombies_in_scene.Clear ();
			zombies_for_quest.Clear ();

			int minDis = WorldGenerator.instance.currentLevel.minDistanceToStartPoint;

			List<ZombieData> zombiesSel = new List<ZombieData> ();

			foreach (LevelEditorZombie levelZombie in WorldGenerator.instance.currentLevel.zombies) {
				
				// Expands the level list into one entry per zombie, so amounts 2 and 3 give five
				// entries.
				for (int i = 0; i < levelZombie.amount; i++) {
					
					zombiesSel.Add (levelZombie.data);

				}

			}

			Block startBlock = WorldGenerator.instance.startPointBlock;

			List<Block> freeBlocksInMap = new List<Block> ();

			for (int i = 0; i < WorldGenerator.rowSize; i++) {
				for (int j = 0; j < WorldGenerator.columnSize; j++) {
					Block b = WorldGenerator.instance.grid [i, j];

					// Every walkable block that is neither an action block nor a bunker door is a
					// candidate.
					if ((b.type != BlockType.ACTION && b.type != BlockType.BUNKER_DOOR) && b.IsWalkable) {
						freeBlocksInMap.Add (b);
					}
				}
			}

			List<Block> availableFloorBlocks = freeBlocksInMap.FindAll (b => (b.type == BlockType.FLOOR || b.type == BlockType.BEST_PATH)).ToList ();

			Block lastBlock = WorldGenerator.instance.startPointBlock;

			// Walking backwards keeps the remaining indices valid after RemoveAt; a floor block
			// stays only if a path exists between it and the start block, and testingReachability
			// is set only around that request.
			for (int i = availableFloorBlocks.Count - 1; i >= 0; i--) {

				Block b = availableFloorBlocks [i];

				WorldGenerator.testingReachability = true;
				LinkedList<Block> path = WorldGenerator.instance.requestPathImmediate (new AStar_2D.Index (b.rowIndex, b.columnIndex), new AStar_2D.Index (lastBlock.rowIndex, lastBlock.columnIndex));
				WorldGenerator.testingReachability = false;

				if (path == null || path.Count == 0) {
					availableFloorBlocks.RemoveAt (i);
				} 

			}

			// Bunker candidates leave out heliport zones and blocks near a zone door.
			List<Block> bunkerFloorBlocks = freeBlocksInMap.FindAll (b => b.type == BlockType.BUNKER_FLOOR && (((Bunker_Floor_Block)b.bHelper).zone.data.bunkerType != BunkerType.Heliport) && !((Bunker_Floor_Block)b.bHelper).zone.NearDoor (b.rowIndex, b.columnIndex)).ToList ();

			List<Block> finalBlocks = new List<Block> ();

			do {

				Block blockSel = null;


				// Each zone's doors are opened for the path test and closed again; this filtering
				// repeats on every pass of the loop.
				for (int i = bunkerFloorBlocks.Count - 1; i >= 0; i--) {
					Block b = bunkerFloorBlocks [i];

					BunkerZone zone = ((Bunker_Floor_Block)b.bHelper).zone;

					foreach (Block d in zone.doorBlocks) {
						((Bunker_Door_Block)d.bHelper).door.isOpened = true;
					}

					if (!zone.isPathToPosition (b)) {
						bunkerFloorBlocks.RemoveAt (i);
					}

					foreach (Block d in zone.doorBlocks) {
						((Bunker_Door_Block)d.bHelper).door.isOpened = false;
					}

				}

				// Takes an open-floor block with about 65% chance while any remain, otherwise a
				// bunker block; if no bunker block is left, blockSel stays null.
				if (Random.value > 0.35f && availableFloorBlocks.Count > 0) {
					
					blockSel = availableFloorBlocks [Random.Range (0, availableFloorBlocks.Count)];
					availableFloorBlocks.Remove (blockSel);

				} else {
					if (bunkerFloorBlocks.Count > 0) {
						blockSel = bunkerFloorBlocks [Random.Range (0, bunkerFloorBlocks.Count)];
						bunkerFloorBlocks.Remove (blockSel);
					}
				}

				int dis = 0;

				if (blockSel != null) {
					// Manhattan distance from the start point: a block at (5,10) with the start at
					// (2,4) gives 3 + 6 = 9, and it is kept only if it is strictly greater than
					// minDis. Rejected blocks are still removed from their pool.
					dis = Mathf.Abs (blockSel.rowIndex - startBlock.rowIndex) + Mathf.Abs (blockSel.columnIndex - startBlock.columnIndex); 
				}

				if (dis > minDis) {
					finalBlocks.Add (blockSel);
				}

			} while (finalBlocks.Count < zombiesSel.Count && (availableFloorBlocks.Count > 0 || bunkerFloorBlocks.Count > 0));

			foreach (Block b in finalBlocks) {

					// Types are drawn at random without replacement, one entry per placed zombie.
					ZombieData data = zombiesSel [Random.Range (0, zombiesSel.Count)];
					zombiesSel.Remove (data);

					ZombieBehaviour zombieAdded = CreateZombie (b, data);

					if (WorldGenerator.instance.currentLevel.levelType == LevelType.Resources) {
						// In Resources levels a zombie joins the quest list while the count of its
						// type there is below questAmount of the level entry whose data is the
						// same reference.
						if (zombies_for_quest.Where (z => z.zombieData.type == data.type).Count () < WorldGenerator.instance.currentLevel.zombies.Find (lz => lz.data == data).questAmount) {
							zombies_for_quest.Add (zombieAdded);
						}
					}
	
			}

			Debug.Log ("Zombies amount = " + zombies_in_scene.Count);

			WorldGenerator.instance.SetDoorsState (false);

		}

		public ZombieBehaviour CreateZombie(Block b, ZombieData data){

			GameObject prefab = data.prefab;

			bool bunkerFloor = GridUtilities.InsideBunker (b.rowIndex, b.columnIndex);

			GameObject z = GameObject.Instantiate (prefab);

			ZombieBehaviour zBehaviour = z.GetComponent<ZombieBehaviour> ();
			zBehaviour.Initialize (b);

			// Every created zombie is tracked here, whether or not it counts toward the quest.
			zombies_in_scene.Add (zBehaviour);

			return zBehaviour;

		}

		public void OnZombieDead(ZombieBehaviour z){

				// Removing a zombie that is not in the list leaves the list unchanged.
				zombies_in_scene.Remove (z);

				if (zombies_for_quest.Contains (z)) {
                Debug.Log("Remove zombies HUD");
						zombies_for_quest.Remove (z);
				}

		}

		public void OnFinishGame(){
				foreach (ZombieBehaviour z in zombies_in_scene) {
					z.OnCancelGame ();
				}
				zombies_in_scene.Clear ();
				zombies_for_quest.Clear ();
		}

		public void OnResumeGame(){

			foreach (ZombieBehaviour z in zombies_in_scene) {

				// A zombie that is not attacking and has an unfinished path gets OnReachBlock
				// again, so it carries on walking before OnResumeGame runs.
				if (z.mState != CharacterState.Attacking) {

						if (z.walkBehaviour.path != null && !z.walkBehaviour.path.pathFinished) {
							z.walkBehaviour.OnReachBlock ();
						}

				}

				z.OnResumeGame ();

			}
		}

		public void OnStartGame(){
				foreach (ZombieBehaviour z in zombies_in_scene) {
						z.OnStartLevel ();
				}
		}

		public bool NewZombieForLevel(int l){
				// True when any catalogue entry unlocks at exactly level l.
				return zombies.Exists (w => w.level == l);
		}

		public ZombieData NextZombieAvailable(){
				ZombieData data = null;
				for (int i = 0; i < zombies.Count; i++) {
						// Returns the first entry above levelData.level, or null when none is
						// higher.
						if (zombies[i].level > PlayerProperties.instance.playerData.levelData.level) {
							return zombies[i];
						}
				}
				return data;
		}

		public ZombieData IsNewZombieInLaboratory(){

			ZombieData data = null;

				// Scans all records, so when several are new the last match is returned; null when
				// none is new or its id is not in the catalogue.
				foreach (PlayerZombie pz in PlayerProperties.instance.playerData.zombies) {
						if (pz.isNew) {
							data = zombies.Find (z => (int)z.type == pz.id);
						}
				}

			return data;
		}

		public void OnZombieSeenInLaboratory(ZombieData z){
				// Does nothing when the player has no record of this type; otherwise it clears the
				// flag, saves, and refreshes the laboratory notification count.
				if (PlayerProperties.instance.playerData.zombies.Exists (zo => zo.id == (int)z.type)) {
						PlayerProperties.instance.playerData.zombies.Find (zo => zo.id == (int)z.type).isNew = false;
					PlayerProperties.instance.SavePlayerData ();
						LaboratoryManager.instance.UpdateNotificationAmount ();
				}
		}

}

[System.Serializable]
public class ZombiePriorityByLevel{
		public int min;
		public int max;
		public int percent;

		public bool Contains(int level){
				// Both bounds are inclusive, so min 3 and max 5 contain levels 3 and 5.
				return level >= min && level <= max;
		}
}
