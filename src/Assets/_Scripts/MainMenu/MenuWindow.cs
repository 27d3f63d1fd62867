/*
 * Serializable pairing of a BaseWindow with a camera position.
 */
using System;
using UnityEngine;
[Serializable]
public class MenuWindow
{
    public BaseWindow mWindow;

    public Vector3 camPosition;
}
