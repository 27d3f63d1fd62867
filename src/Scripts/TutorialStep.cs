/*
 * Holds the data for tutorial steps, marked serializable so Unity stores them in
 * TutorialManagerHolder. Each step owns a group of actions with an index. TutorialController reads
 * the current action and calls Next after each one, and Next either moves the index forward or
 * marks the step completed. The controller moves each action through the states NONE,
 * PENDING_TO_BE_STARTED, WORKING, PENDING_TO_BE_FINISHED, PENDING_TO_BE_COMPLETED and COMPLETED.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialStep {
    public TutorialActionsGroup group;
    public TutorialStepType stepType;
    public int stepID;
    public int sceneIndex;
    public float startDelay = 0f;
    public bool completed = false;
    public string stepDescription;

    /// <summary>
    /// Maps action indices to checkpoint numbers. Saved progress stores only the checkpoint number.
    /// </summary>
    public List<TutorialCheckpoint> checkpoints;

    public TutorialAction currentAction { get { return group.currentAction; } }

    public TutorialCheckpoint GetCheckPointData (int id) {
        return checkpoints.Find((cp) => cp.checkPoint == id);
    }

    public void OnStartStep() {
        group.Init();
    }

    public void Reset () {
        group.Init();
        completed = false;
    }

    /// <summary>
    /// Called after every action, including the last. On the last action it completes the step
    /// instead of moving past the end of the list.
    /// </summary>
    public void Next() {
        if (group.actionsAvailable) {
            group.NextAction();
        } else {
            Finish();
        }
    }

    public void Finish() {
        if (TutorialController.instance.debugEnabled) {
            Debug.Log("Tutorial step finished");
        }
        completed = true;
    }

    /// <summary>
    /// True only when a checkpoint above the saved one points at the current action index. Example:
    /// with checkpoint 2 saved, a checkpoint 1 entry never counts.
    /// </summary>
    public bool isCurrentActionCheckpoint { get {
            if (checkpoints.Exists((cp) => cp.checkPoint > TutorialController.instance.tutorialPlayerData.checkpoint && cp.actionID == group._currentAction)) {
                return true;
            }

            return false;
        } }
}

[System.Serializable]
public class TutorialCheckpoint {
    public int actionID;
    public int checkPoint;
}

[System.Serializable]
public class TutorialActionsGroup {
    public int _currentAction;
    public List<TutorialAction> mActions;
    public bool open;

    public TutorialAction currentAction { get { return mActions[_currentAction]; } }
    /// <summary>
    /// False on the last action. Example: with 3 actions, index 2 reports false.
    /// </summary>
    public bool actionsAvailable { get { return _currentAction < mActions.Count - 1; } }

    public void Init() {
        _currentAction = 0;
        foreach(TutorialAction action in mActions) {
            action.actionState = TutorialActionState.NONE;
        }
    }

    public void NextAction() {
        _currentAction++;
    }
}
[System.Serializable]
public class TutorialAction {
    public string actionDescription;
    public bool open;

    public bool pauseTimeScale;

    public bool playCompletedSound;
    public FadeTutorialOption fadeData;
    public EventTutorialOption eventData;
    public MessageTutorialOption messageData;
    public TutorialActionState actionState = TutorialActionState.NONE;
    public TutorialActionType actionType;
    public float actionLifeTime;
    public float waitTimeForStartAction = 0f;
    public float waitTimeForFinishAction = 0f;

    public bool interactionEnabledWhileThisAction = true;

    public bool working {
        get {
            return actionState == TutorialActionState.WORKING;
        }
    }

    /// <summary>
    /// Any WORKING action set to this state ends ProcessAction's polling loop.
    /// </summary>
    public void MarkAsFinished () {
        actionState = TutorialActionState.PENDING_TO_BE_FINISHED;
    }

    public void OnStartProcess () {
        actionState = TutorialActionState.PENDING_TO_BE_STARTED;
    }

    public void OnStartTask () {
        actionState = TutorialActionState.WORKING;
    }
    public void OnFinishTask () {
        actionState = TutorialActionState.PENDING_TO_BE_COMPLETED;
    }

    public void OnFinishProcess() {
        actionState = TutorialActionState.COMPLETED;
    }
}

[System.Serializable]
public class FadeTutorialOption {
    public bool fadeEnabled = true;
    public float fadeValue = 0.5f;
    public float fadeTime = 0.25f;
    public bool triggerEnabled = true;
}
[System.Serializable]
public class MessageTutorialOption {
    public bool messageEnabled;
    public string descriptionKey;
    public float delay = 0f;
    public MessageAnchor anchor = MessageAnchor.Bottom;
}

[System.Serializable]
public class EventTutorialOption {
    public bool enabled;
    public EventTutorialType type;
    public int eventID;
}
