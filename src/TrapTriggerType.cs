/// <summary>
/// How a trap goes off; shown by name in the item stats. Auto is 0.
/// </summary>
public enum TrapTriggerType
{
    Auto,
    Remote,
    Lever,
    ProximityAutomatic
}
