/// <summary>
/// Kind of utility item, stored by integer in the item assets. The game names no member.
/// </summary>
public enum UtilityItemType
{
}
