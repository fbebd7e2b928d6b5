/// <summary>
/// Three internal states, Idle, Approaching and Appearing, zero to two.
/// </summary>
internal enum GhastStates
{
    Idle,
    Approaching,
    Appearing
}
