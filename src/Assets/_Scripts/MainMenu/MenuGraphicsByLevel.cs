/*
 * Serializable grouping of transforms and icon images tied to one UIState.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

[Serializable]
public class MenuGraphicsByLevel
{
    public UIState state;
    public Transform[] objects;
    public Image[] icons;
}
