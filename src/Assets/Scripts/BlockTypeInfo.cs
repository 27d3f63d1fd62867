/*
 * Pairs a block type with its mesh variants and picks one of them uniformly at random.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class BlockTypeInfo { 
	public BlockType type;
	public List<Mesh> meshes;

	public Mesh randomMesh {
		get { return meshes[Random.Range(0,meshes.Count)]; }
	}
}
