/*
 * Chooses the path-tile mesh for a maze block from the layout of its neighbours.
 * GetConnectionForBlock reads the eight cells around a block in WorldGenerator.instance.grid. For
 * each neighbour that is BEST_PATH or BUNKER_DOOR it ORs one Connection flag into the result. The
 * other methods look that combined value up in path_connections by exact equality. Each entry
 * pairs a Connection value with a mesh and is authored on this ScriptableObject asset, so every
 * combination that can occur needs its own entry or the lookup yields null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PathHelperData : ScriptableObject
{

    /// <summary>
    /// Searched with List.Find, so when two entries share a connection value the first one wins.
    /// </summary>
    public List<PathBlockConnection> path_connections;

    /// <summary>
    /// Returns null when no entry matches the block's exact flag combination, so the caller must
    /// handle a missing mesh.
    /// </summary>
    public Mesh GetMeshForPathBlock(Block b)
    {
        Connection orientation = GetConnectionForBlock(b);
        PathBlockConnection pathBlock = path_connections.Find(c => c.connection == orientation);

        if (pathBlock != null)
        {
            return pathBlock.mesh;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same lookup as GetMeshForPathBlock, but returns the whole entry, or null when nothing
    /// matches.
    /// </summary>
    public PathBlockConnection GetBlockConnectionData(Block b)
    {
        Connection orientation = GetConnectionForBlock(b);
        return GetBlockConnectionData(orientation);
    }

    public PathBlockConnection GetBlockConnectionData(Connection cn)
    {
        return path_connections.Find(c => c.connection == cn);
    }

    public Connection GetConnectionForBlock(Block b)
    {
        // NONE is the starting value, so a block with no matching neighbours, or only neighbours
        // off the grid, returns NONE.
        Connection result = Connection.NONE;
        //Check all around
        for (int i = b.rowIndex - 1; i <= b.rowIndex + 1; i++)
        {
            for (int j = b.columnIndex - 1; j <= b.columnIndex + 1; j++)
            {
                //ignore the actual tile
                if (i == b.rowIndex && j == b.columnIndex)
                    continue;

                // Neighbours off the edge of the grid are skipped before the grid is indexed, so
                // border blocks only see their in-grid neighbours.
                if (GridUtilities.ExistPosition(i, j))
                {
                    //BEST PATH and DOORS
                    Block blockToCheck = WorldGenerator.instance.grid[i, j];
                    // Only BEST_PATH and BUNKER_DOOR neighbours add a flag; every other block type
                    // is ignored.
                    if (blockToCheck.type == BlockType.BEST_PATH || blockToCheck.type == BlockType.BUNKER_DOOR)
                    {
                        //Asign connection to orientation

                        if (i == b.rowIndex && j > b.columnIndex)
                        {
                            // Same row with a higher column maps to UP_CENTER and a lower column
                            // to DOWN_CENTER; a higher row maps to RIGHT and a lower row to LEFT;
                            // the diagonals get the corner flags below. Example: BEST_PATH at (r,
                            // c+1) and (r+1, c) gives UP_CENTER | RIGHT.
                            result = result | Connection.UP_CENTER;
                        }
                        else if (i == b.rowIndex && j < b.columnIndex)
                        {
                            result = result | Connection.DOWN_CENTER;
                        }
                        else if (i > b.rowIndex && j == b.columnIndex)
                        {
                            result = result | Connection.RIGHT;
                        }
                        else if (i < b.rowIndex && j == b.columnIndex)
                        {
                            result = result | Connection.LEFT;
                        }
                        else if (i < b.rowIndex && j > b.columnIndex)
                        {
                            result = result | Connection.UP_LEFT;
                        }
                        else if (i > b.rowIndex && j > b.columnIndex)
                        {
                            result = result | Connection.UP_RIGHT;
                        }
                        else if (i < b.rowIndex && j < b.columnIndex)
                        {
                            result = result | Connection.DOWN_LEFT;
                        }
                        else if (i > b.rowIndex && j < b.columnIndex)
                        {
                            result = result | Connection.DOWN_RIGHT;
                        }



                    }
                }

            }
        }

        // Each flag is ORed in independently, so the value can carry up to eight flags at once.
        return result;
    }

}
