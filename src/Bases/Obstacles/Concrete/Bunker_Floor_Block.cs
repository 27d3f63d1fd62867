/*
 * Behaviour of a walkable floor block inside a bunker zone, which becomes blocked once an obstacle
 * is recorded on it. Init lowers the block to y -0.85. SetZone then takes the zone's character
 * height, picks a random floor mesh and lowers Store zones further, to -0.95.
 */
using UnityEngine;

public class Bunker_Floor_Block : BlockHelper
{
    public BunkerZone zone;
    public GameObject currentObstacle;

    public override bool IsWalkable
    {
        get
        {
            // OnCreateObstacle sets currentObstacle, which makes the tile unwalkable; Init resets
            // it to null.
            return b.isWalkable && character == null && currentObstacle == null;
        }
    }

    public override void SetCharacter(CharacterBehaviour ch)
    {
        character = ch;
    }

    public override void Init(Block b)
    {
        base.Init(b);
        currentObstacle = null;
        b.isWalkable = true;
        transform.position = new Vector3(transform.position.x, -0.85f, transform.position.z);
    }

    public void SetZone(BunkerZone z)
    {
        zone = z;
        b.characterHeight = zone.data.bunkerHeight;
        SetMesh();

        if (z.data.bunkerType == BunkerType.Store)
        {
            transform.position = new Vector3(transform.position.x, -0.95f, transform.position.z);
        }
    }

    public void SetMesh()
    {
        // Needs zone to be set first, and may pick a different entry of zone.data.floors on each
        // call.
        b.mRenderer.GetComponent<MeshFilter>().sharedMesh = zone.data.floors[Random.Range(0, zone.data.floors.Count)];
    }

    public void OnCreateObstacle(GameObject obs)
    {
        currentObstacle = obs;
    }

}
