//Llegar a un bloque desde el que atacar (o seguir) a otro personaje; block es ese bloque.
//No busca al crearse: el dueño lo busca cuando le toca (zombie que ve al jugador, superviviente que le sigue).
public class TargetDataCharacter : TargetDataBase
{
    public CharacterBehaviour target;

    public TargetDataCharacter(CharacterBehaviour o, CharacterBehaviour t, bool mainTarget) : base(o, null, TargetDataType.Character, mainTarget)
    {
        target = t;

        if (owner is CrossyController && target is ZombieBehaviour)
        {
            ((ZombieBehaviour) target).SetPlayerTarget(true);
        }
    }

    protected override Block FindBlock()
    {
        if (target == null || target.currentBlock == null)
        {
            return null;
        }

        block = owner.FindSuitableBlockToAttack(target);
        return block;
    }

    public void OnCancelTarget()
    {
        if (target != null && target is ZombieBehaviour)
        {
            ((ZombieBehaviour) target).SetPlayerTarget(false);
        }
    }
}
