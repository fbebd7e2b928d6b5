/// <summary>
/// Values of the player Animator's "State" integer. Idle is 0, the value the art tools reset State
/// to; the dodge sits at 3 and the defensive loop at 4, as the art test scripts set them.
/// </summary>
public enum PlayerAnimationControllerStates
{
    Idle,
    WeaponAction,
    Interaction,
    DodgeFront,
    DefensiveInteractionLoop,
    DodgeLeft,
    Thrown,
    UseRadar,
    UseStimpack,
    UseMedkit,
    Downed,
    HitMedium,
    Smashed,
    Collapsed,
    Electrocuted
}
