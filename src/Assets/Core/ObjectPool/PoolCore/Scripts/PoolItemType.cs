/// <summary>
/// Object kinds KeplerPool.Spawn can create; each needs a matching prefab entry.
/// </summary>
public enum PoolItemType
{
    GRASS_CUBE,
    BORDER_SCENE,
    CORNER_SCENE,
    DECORATION_TREE,
    ROOF,
    BUNKER_WALL,
    DEFAULT_BUNKER_OBSTACLE,
    //Muebles de los bunkers (BunkerObstacleData.poolType)
    WARDROBE,
    FRIDGE,
    CHEST,
    BOX,
    CASH_REGISTER,
    BREAKABLE
}
