//FLOOR y PATH son el mismo suelo exterior caminable que TERRAIN
public enum BlockType
{
    TERRAIN,
    FLOOR = TERRAIN,
    PATH = TERRAIN,
    BEST_PATH,
    WALL,
    ACTION,
    EMPTY,
    BUNKER_FLOOR,
    BUNKER_WALL,
    BUNKER_DOOR,
    TRAP_DOOR
}
