/*
 * Times a character state for a random length: SetState or ResetState draws that length between
 * minTime and maxTime, UpdateTime adds frame time, and timeFinished reports when the timer reaches
 * it.
 */
using UnityEngine;

[System.Serializable]
public class ZombieStateInfo
{
    public CharacterState state;
    public float minTime;
    public float maxTime;
    public float timer;
    float stateTime;

    public bool timeFinished { get { return (timer / stateTime) >= 1; } }

    public void SetState()
    {
        timer = 0;
        stateTime = Random.Range(minTime, maxTime);
    }

    public void ResetState()
    {
        timer = 0;
        stateTime = Random.Range(minTime, maxTime);
    }

    public void UpdateTime()
    {
        timer += Time.deltaTime;
    }
}
