/// <summary>
/// Five world kinds, from BASE with value 0 to EasyGame with value 4.
/// </summary>
public enum WorldType
{
    BASE,
    FOREST,
    TUTORIAL,
    LAB,
    EasyGame
}
