/// <summary>
/// Four extra gear kinds: Trap, Grenade, Bait and Charm, zero to three.
/// </summary>
public enum ExtraGearType
{
    Trap,
    Grenade,
    Bait,
    Charm
}
