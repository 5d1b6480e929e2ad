/// <summary>
/// Enumerates player state parameters: boolean flags cover grounding, facing, movement permissions
/// and per-weapon inputs, and integer counters cover air jumps, air dashes and attack numbers.
/// </summary>
public enum PlayerBoolParameters
{
    Grounded,
    FacingRight,
    BadLanding,
    Hurt,
    Attacking,
    SoftCancel,
    Jumping,
    Landing,
    CanMove,
    CanTurn,
    CanAttack,
    GoLeft,
    GoRight,
    JumpInput,
    DashInput,
    XAttackInput,
    YAttackInput,
    BAttackInput,
    SwordAttackInput,
    SpearAttackInput,
    BoomerangAttackInput,
    BombAttackInput,
    ClaymoreAttackInput,
    CanDash,
    CanJump
}

/// <summary>
/// Numbered independently from zero, so AirJumpNumber and Grounded share the value zero.
/// </summary>
public enum PlayerIntegerParameters
{
    AirJumpNumber, 
    AirDashNumber, 
    XAttackNumber, 
    YAttackNumber, 
    BAttackNumber, 
}
