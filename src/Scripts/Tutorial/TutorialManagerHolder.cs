/*
 * ScriptableObject asset that holds the tutorial's step lists: the main sequence, steps tied to UI
 * states, and unlock steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManagerHolder : ScriptableObject
{
    public List<TutorialStep> tutorialSteps;
    public List<TutorialMenuStep> menuSteps;
    public List<TutorialStep> unlock_steps;
}
