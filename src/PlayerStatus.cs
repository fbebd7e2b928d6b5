/// <summary>
/// Three player states, Normal, Grabbed and Recovering, zero to two.
/// </summary>
public enum PlayerStatus
{
    Normal,
    Grabbed,
    Recovering
}
