/*
 * Keeps the last dice result on a static, scene-wide instance.
 */
using UnityEngine;

public class DiceController : MonoBehaviour
{
    public static DiceController instance;

    public DiceSide lastResult;

    private void Awake()
    {
        instance = this;
    }
}
