//Objetivo de un personaje: busca el bloque al que tiene que ir y se lo dice a su dueño, que es quien echa a andar
public abstract class TargetDataBase
{
    public CharacterBehaviour owner;
    public Block block;
    public TargetDataType targetType;
    public TargetState targetState;
    public bool isMainTarget;

    protected TargetDataBase(CharacterBehaviour o, Block b, TargetDataType type, bool mainTarget)
    {
        owner = o;
        block = b;
        targetType = type;
        targetState = TargetState.None;
        isMainTarget = mainTarget;
    }

    //Bloque al que tiene que llegar el dueño, null si no hay ninguno
    protected abstract Block FindBlock();

    public void SearchBlock()
    {
        Block found = FindBlock();

        if (found == null)
        {
            owner.OnTargetBlockNotFound(this);
            return;
        }

        //El mismo bloque: el dueño ya va hacia el por su camino actual
        PathData path = owner.walkBehaviour.path;
        bool sameBlock = path != null && path.path != null && path.path.Last.Value == found;

        owner.OnTargetBlockFound(this, found, sameBlock);
    }
}
