/// <summary>
/// The player Animator's "StateType" integer outside any use state; Idle is 0, the value the art
/// tools reset StateType to.
/// </summary>
public enum PlayerAnimationControllerStateTypes
{
    Idle
}
