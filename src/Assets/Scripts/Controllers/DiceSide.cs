/*
 * A component that holds one integer, stepCount, on its GameObject.
 */
using UnityEngine;

public class DiceSide : MonoBehaviour
{
    public int stepCount;
}
