/*
 * Describes a one- or two-block spot for a bunker obstacle, with its wall label, its orientation
 * and whether it is still free.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BunkerPosition
{
	public BunkerObstaclePosition position;
	public List<Block> blocks; 
	public BunkerObstacleOrientation orientation;

	/// <summary>
	/// Average of the blocks' walk positions, e.g. (1,0,2) and (2,0,2) give (1.5,0,2).
	/// </summary>
	public Vector3 walkPosition
	{
		get { 
			Vector3 w = new Vector3 (0, 0, 0);
			foreach (Block b in blocks) {
				w += b.walkPosition;
			}
			return w / (float)blocks.Count;
		}
	}

	public bool isFree = true;

	public BunkerPosition(List<Block> bs,BunkerObstaclePosition pos, BunkerObstacleOrientation or = BunkerObstacleOrientation.None)
	{
		this.position = pos;
		this.orientation = or;
		this.blocks = bs;
	}

	public BunkerPosition(Block b,BunkerObstaclePosition pos, BunkerObstacleOrientation or = BunkerObstacleOrientation.None)
	{
		this.position = pos;
		this.orientation = or;
		this.blocks = new List<Block>();
		this.blocks.Add (b);
	}
}
