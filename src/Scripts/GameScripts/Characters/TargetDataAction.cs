//Llegar al lado del bloque de una accion (caja, puerta, recogida...) para hacerla; block es el bloque de la accion
public class TargetDataAction : TargetDataBase
{
    public ActionBehaviourBase action;

    public TargetDataAction(CharacterBehaviour o, Block b, ActionBehaviourBase a, bool mainTarget) : base(o, b, TargetDataType.Action, mainTarget)
    {
        action = a;
        SearchBlock();
    }

    protected override Block FindBlock()
    {
        if (action == null)
        {
            return null;
        }

        return owner.FindSuitableBlockToAttack(block);
    }
}
