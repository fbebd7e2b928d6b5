/// <summary>
/// Clickable safehouse hotspot; Storage is 0.
/// </summary>
public enum SafeHouseHotspotType
{
    Storage,
    CraftingTable,
    UpgradeTable
}
