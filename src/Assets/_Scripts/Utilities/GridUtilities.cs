using System.Collections.Generic;
using UnityEngine;

public enum Direction
{
    None,
    Up,
    Down,
    Right,
    Left
}

public static class GridUtilities
{
    public static bool ExistPosition(int x, int z)
    {
        Block[,] grid = WorldGenerator.instance.grid;
        return x >= 0 && z >= 0 && x < grid.GetLength(0) && z < grid.GetLength(1);
    }

    //Dentro del bunker incluye sus paredes y puertas
    public static bool InsideBunker(Block b)
    {
        return InsideBunker(b.rowIndex, b.columnIndex);
    }

    public static bool InsideBunker(int x, int z)
    {
        return GetBunkerForPosition(x, z) != null;
    }

    public static GridZone GetBunkerForBlock(Block b)
    {
        return GetBunkerForPosition(b.rowIndex, b.columnIndex);
    }

    static GridZone GetBunkerForPosition(int x, int z)
    {
        return WorldGenerator.instance.zones.Find(zone => zone.InsideZone(x, z, true));
    }

    public static bool NearDoor(Block b)
    {
        return GetBunkerForNearDoorBlock(b) != null;
    }

    public static GridZone GetBunkerForNearDoorBlock(Block b)
    {
        return WorldGenerator.instance.zones.Find(zone => zone.NearDoor(b.rowIndex, b.columnIndex));
    }

    //Fuera de los bunkers todo es la misma zona
    public static bool InSameZone(Block a, Block b)
    {
        return GetBunkerForBlock(a) == GetBunkerForBlock(b);
    }

    public static Block GetBlockWithOperation(Block b, Vector2 operation)
    {
        int x = b.rowIndex + Mathf.RoundToInt(operation.x);
        int z = b.columnIndex + Mathf.RoundToInt(operation.y);

        if (!ExistPosition(x, z))
        {
            return null;
        }
        return WorldGenerator.instance.grid[x, z];
    }

    //Bloques caminables en linea recta desde b (sin incluirlo) hasta la distancia, se para en el primero que no lo es.
    //Con checkCharacters un personaje corta la linea, sin el se mira solo el terreno.
    public static List<Block> AvailableBlocksInDirection(Direction d, int distance, Block b, bool checkCharacters = false)
    {
        List<Block> blocks = new List<Block>();
        Vector3 dir = ControlsHelper.GetWorldDirection(d);

        for (int i = 1; i <= distance && dir != Vector3.zero; i++)
        {
            Block next = GetBlockWithOperation(b, new Vector2(dir.x, dir.z) * i);
            if (next == null || !IsWalkable(next, checkCharacters))
            {
                break;
            }
            blocks.Add(next);
        }
        return blocks;
    }

    //El bloque libre mas cercano a b por donde se puede andar: suelo sin personaje ni accion. b vale aunque tenga su personaje
    //(el zombie que muere) salvo con skipOrigin (el jugador esta encima); con withGold tambien vale un monton de oro.
    public static Block GetAvailableBlockForPickUp(Block b, bool withGold = false, bool skipOrigin = false)
    {
        List<Block> open = new List<Block>() { b };
        HashSet<Block> visited = new HashSet<Block>() { b };

        for (int i = 0; i < open.Count; i++)
        {
            Block current = open[i];
            bool isOrigin = current == b;

            if (!(isOrigin && skipOrigin) && CanHoldPickUp(current, withGold, isOrigin))
            {
                return current;
            }

            if (!isOrigin && !IsWalkable(current, false))
            {
                continue;
            }

            foreach (Direction d in new Direction[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left })
            {
                Vector3 dir = ControlsHelper.GetWorldDirection(d);
                Block next = GetBlockWithOperation(current, new Vector2(dir.x, dir.z));
                if (next != null && visited.Add(next))
                {
                    open.Add(next);
                }
            }
        }
        return b;
    }

    static bool CanHoldPickUp(Block b, bool withGold, bool ignoreCharacter)
    {
        if (b.type == BlockType.ACTION)
        {
            ActionBehaviourBase item = ((Action_Block)b.bHelper).actionItem;
            return withGold && item != null && item.GetComponent<GoldPickUpBehaviour>() != null;
        }

        bool ground = b.type == BlockType.TERRAIN || b.type == BlockType.BEST_PATH || b.type == BlockType.BUNKER_FLOOR;
        return ground && IsWalkable(b, !ignoreCharacter);
    }

    static bool IsWalkable(Block b, bool checkCharacters)
    {
        CharacterBehaviour ch = b.bHelper.character;
        if (checkCharacters || ch == null)
        {
            return b.IsWalkable;
        }

        b.bHelper.character = null;
        bool walkable = b.IsWalkable;
        b.bHelper.character = ch;
        return walkable;
    }
}
