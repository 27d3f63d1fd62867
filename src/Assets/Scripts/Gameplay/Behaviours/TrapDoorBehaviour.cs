using UnityEngine;

//Trampilla del helipuerto: al usarla se gana el nivel (CrossyController.OnFinishAction)
public class TrapDoorBehaviour : ActionBehaviourBase
{
    public override void Initialize(Block b)
    {
        base.Initialize(b);
        actionType = CharacterActionType.TrapDoor;
        b.isWalkable = false;
    }

    public override void OnFinishAction()
    {
        base.OnFinishAction();
        CrossyController.instance.OnFinishAction(this);
    }
}
