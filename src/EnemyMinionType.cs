using System;

/// <summary>
/// Each minion owns one bit so sets of minions fit one mask.
/// </summary>
[Serializable]
[Flags]
public enum EnemyMinionType
{
    /// <summary>
    /// None is bit 0, value 1, and is not the zero value; an empty mask is 0, and HasFlag(None)
    /// tests bit 0 only.
    /// </summary>
    None = 1 << 0,
    Ghoul = 1 << 1,
    Tentacle = 1 << 2,
    WallPainting = 1 << 3,
    Spider = 1 << 4,
    BloodCrawler = 1 << 5,
    GroundHand = 1 << 6,
    FurnitureThrower = 1 << 7,
    DoorMimic = 1 << 8,
    CursedClock = 1 << 9,
    CreakingDoor = 1 << 10,
    CursedTv = 1 << 11,
    InfestedCorpse = 1 << 12,
    ParasiticCorpse = 1 << 13,
    Spiderling = 1 << 14,
    Spirit = 1 << 15,
    ShadowBeast = 1 << 16,
    /// <summary>
    /// The x1 and x2 variants are separate bits from their base kinds, so a mask must name each
    /// one.
    /// </summary>
    FurnitureThrowerx1 = 1 << 17,
    ParasiticCorpsex1 = 1 << 18,
    FurnitureThrowerx2 = 1 << 19,
    Tentaclex2 = 1 << 20,
    CursedLightsShadowBeast = 1 << 21,
    _SpiderlingPackSpawner = 1 << 22,
    /// <summary>
    /// Highest bit is 1 &lt;&lt; 23; new kinds take 1 &lt;&lt; 24 onward.
    /// </summary>
    Brute = 1 << 23,
    /// <summary>
    /// Every bit set, as the inspector's "Everything" stores it; effectiveness All matches any
    /// minion.
    /// </summary>
    All = ~0
}
