/// <summary>
/// Bit flags, so one value can combine several bunker positions.
/// </summary>
[System.Flags]
public enum BunkerObstaclePosition
{
	CENTER = 1,
	TOP = 2,
	RIGHT = 4,
	BOTTOM = 8,
	LEFT = 16,
	BORDER = 32
}

public enum BunkerObstacleOrientation
{
	None,
	Horizontal,
	Vertical
}
