/*
 * Counts a level's seconds down in Update and reports OUT_OF_TIME to GameManager once it reaches
 * zero. StartTime only loads and shows the count; nothing ticks until OnReadyToPlay sets running.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;

    public float leftTime;

    public bool running;

    void Awake()
    {
        instance = this;
    }

    public void StartTime(int seconds)
    {
        running = false;
        leftTime = seconds;
        UIController.instance.UpdateTime(seconds);
    }

    public void OnReadyToPlay()
    {
        running = true;
    }

    void Update()
    {
        if (!running)
        {
            return;
        }

        leftTime = Mathf.Max(leftTime - Time.deltaTime, 0);
        // Rounding up shows 5 while 4.1 seconds are left, so 0 appears only when time is actually
        // over.
        UIController.instance.UpdateTime(Mathf.CeilToInt(leftTime));

        if (leftTime <= 0)
        {
            running = false;
            GameManager.instance.OnFinishLevel(LevelResult.OUT_OF_TIME);
        }
    }

    public void OnFinishLevel()
    {
        running = false;
    }

    public void OnCompleteLevel()
    {
        running = false;
    }
}
