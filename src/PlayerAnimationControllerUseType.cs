/// <summary>
/// Values of the player Animator's "StateType" integer while a use or reload state plays.
/// WeaponAction is 0; Dodge is not 0, so it differs from the Idle state type it is set beside.
/// DefensiveInteractionLoop is 3, the value the art test scripts set with the defensive state.
/// </summary>
public enum PlayerAnimationControllerUseType
{
    WeaponAction,
    BoltAction,
    ReloadPistol,
    DefensiveInteractionLoop,
    ReloadShotgun,
    ReloadShotgunSlow,
    UseFlash,
    RemoveCharm,
    UseMedkit,
    Dodge
}
