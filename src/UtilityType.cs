/// <summary>
/// Utility a potential-utility spot can become; StorageShelf is 0.
/// </summary>
public enum UtilityType
{
    StorageShelf
}
