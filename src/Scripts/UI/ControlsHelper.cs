/*
 * Maps a grid Direction to a unit vector on the horizontal XZ plane, with Up as +Z and Right as
 * +X. Any value not covered by the switch yields Vector3.zero.
 */
using UnityEngine;

public static class ControlsHelper
{
    public static Vector3 GetWorldDirection(Direction direction)
    {
        Vector3 d = Vector3.zero;

        switch (direction)
        {
            case Direction.Up:
                d = new Vector3(0f, 0f, 1f);
                break;
            case Direction.Down:
                d = new Vector3(0f, 0f, -1f);
                break;
            case Direction.Right:
                d = new Vector3(1f, 0f, 0f);
                break;
            case Direction.Left:
                d = new Vector3(-1f, 0f, 0f);
                break;
        }

        return d;
    }
}
