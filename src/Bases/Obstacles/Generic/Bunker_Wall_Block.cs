/*
 * Behaviour of a wall block on the rim of a bunker zone, which is never walkable. SetZone stores
 * the zone and calls UpdateWall. On first use UpdateWall spawns one pooled wall mesh object under
 * the block. It then picks a straight or corner mesh, and its rotation or mirroring, from where
 * the block sits on the zone's bounds.
 */
using UnityEngine;

public class Bunker_Wall_Block : BlockHelper
{
    public BunkerZone zone;
    public MeshFilter wall;

    public Direction wallDirection;

    public override bool IsWalkable
    {
        get
        {
            //las paredes nunca son caminables
            return false;
        }
    }

    public override void Init(Block b)
    {
        base.Init(b);
        b.isWalkable = false;

    }

    public void SetZone(BunkerZone z)
    {
        zone = z;
        UpdateWall();
    }

    public void UpdateWall(bool inside = false)
    {

        // The pooled wall is spawned only once per block; later calls reuse it and overwrite its
        // mesh, scale and rotation.
        if (wall == null)
        {
            PoolData data = KeplerPool.instance.Spawn(PoolItemType.BUNKER_WALL, b.walkPosition, Quaternion.identity);
            data.transform.SetParent(transform);
            wall = data.GetComponent<MeshFilter>();
        }


        Mesh m = null;

        Vector3 angles = new Vector3(0, 0, 0);
        Vector3 scale = new Vector3(1, 1, 1);
        bool isCorner = false;


        // Corners, where a Z bound meets an X bound, mirror one corner mesh by negative scale
        // instead of rotating it: no flip at maxZ/minX, X at maxZ/maxX, Z at minZ/minX, and X and
        // Z at minZ/maxX. Straight edges rotate around Y: 0 at maxZ, 180 at minZ, -90 at minX and
        // 90 at maxX. A block on no edge keeps the unrotated straight wall.
        if (zone.maxZ == b.columnIndex)
        {
            //Esquina máxima del eje Z
            if (zone.minX == b.rowIndex)
            {
                isCorner = true;

            }
            else if (zone.maxX == b.rowIndex)
            {
                isCorner = true;
                scale = new Vector3(-1, 1, 1);//flipX
            }
            else
            {
                angles = new Vector3(0, 0, 0);
            }

        }
        else if (zone.minZ == b.columnIndex)
        {
            //Esquina mínima del eje Z
            if (zone.minX == b.rowIndex)
            {
                isCorner = true;
                scale = new Vector3(1, 1, -1);//flipZ

            }
            else if (zone.maxX == b.rowIndex)
            {
                isCorner = true;
                scale = new Vector3(-1, 1, -1);//flipX flipZ

            }
            else
            {
                angles = new Vector3(0, 180, 0);

            }

        }
        else if (zone.minX == b.rowIndex)
        {
            //Esquina mínima del eje X
            angles = new Vector3(0, -90, 0);

        }
        else if (zone.maxX == b.rowIndex)
        {
            //Esquina máxima del eje X
            angles = new Vector3(0, 90, 0);

        }

        if (isCorner)
        {
            // inside picks index 0 and the default false picks index 1 of corners or walls.
            m = inside ? zone.data.corners[0] : zone.data.corners[1];
        } else
        {
            m = inside ? zone.data.walls[0] : zone.data.walls[1];
        }

        wall.transform.localScale = scale;
        // eulerAngles sets the rotation in world space, not relative to the parent block.
        wall.transform.eulerAngles = angles;
        wall.sharedMesh = m;
    }


}
