/*
 * Behaviour of a maze block that serves as a bunker entrance. Init makes the block walkable, and
 * SetMesh fits the path mesh to neighbouring path and door blocks through
 * WorldGenerator.instance.pathHelper. SetZone attaches the bunker zone and, for every zone type
 * except Heliport, creates a door with CreateDoor. IsWalkable then depends on the block flag, the
 * occupying character and, when a door exists, whether that door is open.
 */
using UnityEngine;

public class Bunker_Door_Block : BlockHelper
{
    public BunkerZone zone;
    public DoorBehaviour door;

    public override bool IsWalkable
    {
        get
        {
            // A block with no door (a Heliport zone, or before SetZone) is walkable whenever it is
            // free; with a door it also needs door.isOpened.
            return b.isWalkable && character == null && (door == null || door.isOpened);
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
    }

    public override void SetMesh()
    {
        PathBlockConnection conn = WorldGenerator.instance.pathHelper.GetBlockConnectionData(b);

        if (conn != null)
        {
            // The mesh is only reassigned when it differs, and it stays unchanged when no
            // connection entry matches.
            if (conn.mesh != this.b.mRenderer.GetComponent<MeshFilter>().sharedMesh)
            {
                this.b.mRenderer.GetComponent<MeshFilter>().sharedMesh = conn.mesh;
            }
        }
    }


    public void SetZone(BunkerZone z)
    {
        zone = z;

        if (zone.data.bunkerType != BunkerType.Heliport)
        {
            CreateDoor();
        }

    }

    //Usar los límites y colocar las puertas en los bordes del bunker
    public void CreateDoor()
    {
        // CreateDoor reads zone.data, so SetZone must set the zone first. The door is instantiated
        // at the prefab's default pose and is only moved if the block lies on a zone edge.
        GameObject d = Instantiate(zone.data.doorPrefab) as GameObject;
        door = d.GetComponent<DoorBehaviour>();
        door.Initialize(b);

        // Columns are compared with the zone's Z bounds and rows with its X bounds. Edges are
        // tested in the order maxZ, minZ, minX, maxX, so a block on two edges takes the first
        // match. The Y rotations are 90 for maxZ, -90 for minZ, 0 for minX and 180 for maxX.
        if (zone.maxZ == b.columnIndex)
        {
            d.transform.position = b.walkPosition;
            d.transform.eulerAngles = new Vector3(0, 90, 0);

        } else if (zone.minZ == b.columnIndex)
        {
            d.transform.position = b.walkPosition;
            d.transform.eulerAngles = new Vector3(0, -90, 0);

        } else if (zone.minX == b.rowIndex)
        {
            d.transform.position = b.walkPosition;
            d.transform.eulerAngles = new Vector3(0, 0, 0);

        } else if (zone.maxX == b.rowIndex)
        {
            d.transform.position = b.walkPosition;
            d.transform.eulerAngles = new Vector3(0, 180, 0);

        }
        //Ajustar la altura del character en la puerta
        b.characterHeight = 0.1f;
    }

}
