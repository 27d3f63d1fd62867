using UnityEngine;
using UnityEngine.UI;

//Day level button of the base
public class HistoryModeButton : MonoBehaviour
{
    /// <summary>
    /// Plain data holder for the base's day-level button.
    /// </summary>
    public bool available;
    public GameObject timerBanner;
    public Text timeLeftLabel;
}
