//Ir a un bloque
public class TargetDataBlock : TargetDataBase
{
    public TargetDataBlock(CharacterBehaviour o, Block b, bool mainTarget) : base(o, b, TargetDataType.Position, mainTarget)
    {
        SearchBlock();
    }

    protected override Block FindBlock()
    {
        //Un bloque con otro personaje: el bloque desde el que atacarle
        CharacterBehaviour character = block.bHelper.character;
        if (character != null && character != owner)
        {
            return owner.FindSuitableBlockToAttack(character);
        }

        return block;
    }
}
