//La trampilla de salida es suelo por el que se camina
public class Trap_Door_Block : Terrain_Block
{
}
