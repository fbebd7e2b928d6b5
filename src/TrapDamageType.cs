/// <summary>
/// How a trap damages; Effect is 0.
/// </summary>
public enum TrapDamageType
{
    Effect
}
