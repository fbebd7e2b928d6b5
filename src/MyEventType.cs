/// <summary>
/// Six event kinds, Default at zero through FootstepEnd at five.
/// </summary>
public enum MyEventType
{
    Default,
    Fire,
    Reload,
    Roll,
    Footstep,
    FootstepEnd
}
