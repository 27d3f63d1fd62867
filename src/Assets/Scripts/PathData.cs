/*
 * Serializable cursor over a block path: current indexes the block the walker is on, First reads
 * that block, next reads the one after it, and Next advances the cursor and returns the new block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PathData 
{
	public LinkedList<Block> path;
    public int current;

    public CharacterBehaviour target;
    
    public PathData(LinkedList<Block> newPath)
    {
        path = newPath;
		current = 0;
    }

    public Block next{
        get{
			return path.ElementAt(current+1);
        }
    }

    public Block First(){
		return path.ElementAt(current);
    }

    public Block Next(){
        current++;
		return path.ElementAt(current);
    }

    public bool pathFinished{
        get{
            // True when current is the second-to-last index, e.g. 5 blocks and current 3.
            if(current+1 == (path.Count-1)) return true;
            return false;
        }
    }

}
