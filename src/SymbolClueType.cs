/// <summary>
/// Sub-type of a symbol clue, stored by integer in the clue assets. The game names no member.
/// </summary>
public enum SymbolClueType
{
}
