/// <summary>
/// Explicit values keep zero to thirteen unique, though KitchenChair, declared fifth, is one.
/// </summary>
public enum FurnitureType
{
    None,
    ArmChair = 2,
    DoubleCouch,
    BedsideTable,
    KitchenChair = 1,
    KitchenTable = 5,
    DiningChair,
    DiningTable,
    OutdoorChair,
    OutdoorTable,
    StairsEntrance,
    StairsHallwayToBasement,
    StairsBasementToOutside,
    KitchenSection
}
