//Un bit por cada vecino del bloque
[System.Flags]
public enum Connection
{
	NONE = 0,
	UP_LEFT = 1,
	UP_CENTER = 2,
	UP_RIGHT = 4,
	LEFT = 8,
	RIGHT = 16,
	DOWN_LEFT = 32,
	DOWN_CENTER = 64,
	DOWN_RIGHT = 128
}
