/// <summary>
/// Five headgear kinds, Nightvision at zero through TacticalHelmet at four.
/// </summary>
public enum HeadgearType
{
    Nightvision,
    Gasmask,
    Earplugs,
    Goggles,
    TacticalHelmet
}
