/// <summary>
/// Enums for tutorial step kinds, action kinds, an action's progress stages and message anchoring;
/// EventTutorialType has no members.
/// </summary>
public enum TutorialStepType
{
	MAIN,
	MENU,
	UNLOCK
}

public enum TutorialActionType
{
	FadeAndWait,
	LifeTime,
	ImmediateAction,
	CLOSE
}

public enum TutorialActionState
{
	NONE,
	PENDING_TO_BE_STARTED,
	WORKING,
	PENDING_TO_BE_FINISHED,
	PENDING_TO_BE_COMPLETED,
	COMPLETED
}

public enum EventTutorialType
{
}

public enum MessageAnchor
{
	Bottom,
	Top
}
