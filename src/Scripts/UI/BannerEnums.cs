/// <summary>
/// A banner's open or closed state, and three kinds of show effect.
/// </summary>
public enum BannerState
{
    CLOSED,
    OPENED
}

public enum ShowEffect
{
    NONE,
    BASIC,
    FULLSCREEN
}
