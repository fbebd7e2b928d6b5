/// <summary>
/// Values of the player Animator's "Mode" integer. UseLocomotionOnly is 0, the mode set while
/// the player falls through a nightmare hole.
/// </summary>
public enum PlayerAnimationControllerModes
{
    UseLocomotionOnly,
    UseOneHandedGun,
    UseTwoHandedGun,
    UseEMF,
    UseBlacklight,
    UseAlertMoveOnly
}
