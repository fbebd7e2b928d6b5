/// <summary>
/// Two inventories; Trunk is zero, so it is the default.
/// </summary>
public enum InventoryType
{
    Trunk,
    Player
}
