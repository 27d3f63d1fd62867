/// <summary>
/// An enum with no members, so its zero default is its only value.
/// </summary>
public enum ObstacleType
{
}
