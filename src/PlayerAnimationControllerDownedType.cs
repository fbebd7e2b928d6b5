/// <summary>
/// StateType value while the player is downed; Normal is 0.
/// </summary>
public enum PlayerAnimationControllerDownedType
{
    Normal,
    Scuffle
}
