/// <summary>
/// Two attack trap kinds, Dps as zero and Explosion as one.
/// </summary>
public enum AttackTrapType
{
    Dps,
    Explosion
}
