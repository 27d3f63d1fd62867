/*
 * Block helper for cells on the generated best path: they start walkable, are named after their
 * grid coordinates, and show the mesh from the path helper's connection data for the cell, if
 * there is any.
 */
using System.Collections.Generic;
using UnityEngine;

public class Best_Path_Block : BlockHelper
{
    public List<Block> path;

    public bool isEnd
    {
        get
        {
            // True when this cell is the last entry of path; path must hold at least one block, or
            // indexing Count - 1 throws.
            return path[path.Count - 1] == b;
        }
    }

    public override bool IsWalkable {
        get
        {
            return b.isWalkable && character == null;
        }
    }

    public override void SetCharacter(CharacterBehaviour ch)
    {
        character = ch;
    }

    public override void Init(Block b)
    {
        base.Init(b);
        b.isWalkable = true;
        this.gameObject.name = "PATH_BLOCK_" + b.rowIndex + "-" + b.columnIndex;
    }

    public override void SetMesh()
    {
        PathBlockConnection data = WorldGenerator.instance.pathHelper.GetBlockConnectionData(b);

        if (data != null)
        {
            if (data.mesh != b.mRenderer.GetComponent<MeshFilter>().sharedMesh)
            {
                b.mRenderer.GetComponent<MeshFilter>().sharedMesh = data.mesh;
            }
        }
    }
}
