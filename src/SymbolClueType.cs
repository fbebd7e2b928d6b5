/// <summary>
/// Sub-type of a symbol clue, stored in the clue assets; like the other families' sub-types, fifteen
/// variants valued 0 to 14, so Symbol1 is 0. ClueStats.IsEqual tells clues of the family apart by it.
/// </summary>
public enum SymbolClueType
{
    Symbol1,
    Symbol2,
    Symbol3,
    Symbol4,
    Symbol5,
    Symbol6,
    Symbol7,
    Symbol8,
    Symbol9,
    Symbol10,
    Symbol11,
    Symbol12,
    Symbol13,
    Symbol14,
    Symbol15
}
