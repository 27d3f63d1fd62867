//MathUtilities elige 0, 1 o 2 con probabilidades 70, 25 y 5
public enum ObstaclePriority
{
    HIGH,
    MEDIUM,
    LOW
}
