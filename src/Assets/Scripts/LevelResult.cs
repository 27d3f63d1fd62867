/// <summary>
/// Level outcomes; NONE is the default zero value.
/// </summary>
public enum LevelResult
{
    NONE,
    WIN,
    LOST,
    OUT_OF_TIME
}
