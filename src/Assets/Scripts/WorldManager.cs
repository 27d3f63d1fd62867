/*
 * Keeps one instance that persists across scene loads and spawns obstacles from a pool onto
 * blocks, picking obstacle data by ID or by a randomly drawn priority from the current terrain
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldManager : MonoBehaviour {

	public static WorldManager instance;

	public GameObject defaultObstacle_prefab;
	public GameObject detailPrefab;

	public WorldTerrainData currentData;


	// Use this for initialization
	void Awake () {
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	public GameObject CreateObstacle(int id, Block block)
	{
		return CreateObstacle (GetObstacleByID (id), block);
	}

	/// <summary>
	/// The spawned object gets a random Y rotation. Default obstacles also get a random mesh on
	/// their own renderer, while others get the shared material on every child renderer.
	/// </summary>
	public GameObject CreateObstacle(BunkerObstacleData data, Block block)
	{
		var o = KeplerPool.instance.Spawn (data.poolType, block.WorldPosition, Quaternion.identity);
		o.transform.eulerAngles = new Vector3(0, data.randomAngleValue, 0);

		if (!data.isDefault) {
			foreach (MeshRenderer m in o.GetComponentsInChildren<MeshRenderer> ()) {
				m.sharedMaterial = WorldGenerator.instance.normalMaterial;
			}
		} else {
			o.GetComponent<MeshRenderer> ().sharedMaterial = WorldGenerator.instance.normalMaterial;
			o.GetComponent<MeshFilter> ().sharedMesh = data.randomMesh;
		}

		return o.gameObject;
	}			

	public BunkerObstacleData GetObstacleByID(int id)
	{
		return this.currentData.obstacles.Find ((BunkerObstacleData o) => { return o.obstacleID == id; });
	}

	/// <summary>
	/// At least one obstacle must match the drawn priority, otherwise indexing the empty list
	/// throws.
	/// </summary>
	public GameObject CreateRandomObstacle(Block b)
	{
		ObstaclePriority p = MathUtilities.GetObstaclePriority ();
		List<BunkerObstacleData> valids = this.currentData.obstacles.FindAll ((BunkerObstacleData ob) => { return ob.priority == p; });

		return CreateObstacle (valids [Random.Range (0, valids.Count)], b);
	
	}
																																  
}
