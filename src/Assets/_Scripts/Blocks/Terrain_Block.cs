/*
 * Walkable ground block helper. Init marks the block walkable, and IsWalkable also requires that
 * no character stands on it, which SetCharacter records. CreateDetail adds a decoration turned by
 * a random multiple of 90 degrees.
 */
using UnityEngine;

public class Terrain_Block : BlockHelper
{
    public override bool IsWalkable
    {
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
    }

    //Detalle decorativo sobre el suelo, el prefab lo tiene el WorldManager
    public void CreateDetail()
    {
        GameObject detail = Instantiate(WorldManager.instance.detailPrefab, b.walkPosition, Quaternion.Euler(0, Random.Range(0, 4) * 90, 0));
        detail.transform.SetParent(transform);
    }
}
