/// <summary>
/// Explicit values skip seven, so the members cover zero to six, eight, nine and ten.
/// </summary>
public enum ObjectType
{
    Unknown,
    Clue,
    CarInventory,
    TrapItem,
    BaitItem = 9,
    BlacklightClueHint = 4,
    Door,
    DetectorItem = 8,
    UtilityBox = 6,
    NPC = 10
}
