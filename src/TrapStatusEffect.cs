/// <summary>
/// Status a trap puts on the enemy it catches; Trapped is 0.
/// </summary>
public enum TrapStatusEffect
{
    Trapped,
    Stunned,
    Burnt,
    Dead
}
