//ZOMBIE, ADN, COLLECT_ADN, KILL_ZOMBIES, ZOMBIEKILL y Resources son el nivel normal: los zombies de la mision sueltan ADN
public enum LevelType
{
    NORMAL,
    ZOMBIE = NORMAL,
    ADN = NORMAL,
    COLLECT_ADN = NORMAL,
    KILL_ZOMBIES = NORMAL,
    ZOMBIEKILL = NORMAL,
    Resources = NORMAL,
    POINTS,
    RESCUE,
    COLLECT_GOLD
}

public enum StartPosition
{
    TOP
}

public enum HeliportPosition
{
    RANDOM,
    CENTER,
    START,
    END
}
