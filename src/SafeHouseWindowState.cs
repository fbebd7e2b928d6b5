/// <summary>
/// Which pair of safehouse panels is open; StorageTrunk is 0.
/// </summary>
public enum SafeHouseWindowState
{
    StorageTrunk,
    StoragePlayer,
    StorageCraftingTable,
    TrunkPlayer
}
