/*
 * Pairs a UI state with the tutorial step used for it, serializable so it can sit in inspector
 * lists.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialMenuStep
{
	public UIState 			type;
	public TutorialStep 	step;
}
