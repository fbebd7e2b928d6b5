/// <summary>
/// Lists four animation trigger kinds, numbered zero to three in order.
/// </summary>
public enum AnimationTriggerType
{
    None,
    Continue,
    Interrupt,
    Break
}
