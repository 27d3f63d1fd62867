public enum CharacterState
{
    None,
    Moving,
    Attacking,
    Dead,
    Falling,
    Recharging,
    PerformingAction,
    Finished
}

public enum CharacterType
{
    Survivor,
    Player,
    Enemy
}

//Se elige al azar con (CharacterLookDirection)Random.Range(0, 4)
public enum CharacterLookDirection
{
    Left,
    Right,
    Up,
    Down
}

public enum ForcePathType
{
    None,
    ActionAvailable,
    ActionBlockDetected,
    CantFindNextBlock,
    PathChanged,
    TargetBlockChanged
}

//El jugador espera SearchBlock y los zombies/supervivientes None para echar a andar: es el mismo estado
public enum TargetState
{
    None,
    SearchBlock = None,
    MovingToBlock,
    ReadyToAction,
    MeeleAttacking,
    PerformingAction
}

//Los zombies leen como BlockAction lo que el jugador lee como Character
public enum TargetDataType
{
    Position,
    Character,
    BlockAction = Character,
    Action
}

public enum CharacterActionType
{
    None,
    TrapDoor
}

public enum AttackMode
{
    Disabled,
    Enabled
}

public enum MovementType
{
    Smooth,
    Linear,
    Linear_And_Rotation
}
