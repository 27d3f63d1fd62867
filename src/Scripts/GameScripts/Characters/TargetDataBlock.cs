//Ir a un bloque
public class TargetDataBlock : TargetDataBase
{
    public TargetDataBlock(CharacterBehaviour o, Block b, bool mainTarget) : base(o, b, TargetDataType.Position, mainTarget)
    {
        SearchBlock();
    }

    protected override Block FindBlock()
    {
        return block;
    }
}
