/// <summary>
/// Two resource kinds, LIFES with value 0 and TIME with value 1.
/// </summary>
public enum ResourceType {
	LIFES,
	TIME
}
