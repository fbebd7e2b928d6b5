/// <summary>
/// Sub-type of a structural clue, stored in the clue assets; like the other families' sub-types, fifteen
/// variants valued 0 to 14, so Structural1 is 0. ClueStats.IsEqual tells clues of the family apart by it.
/// </summary>
public enum StructuralClueType
{
    Structural1,
    Structural2,
    Structural3,
    Structural4,
    Structural5,
    Structural6,
    Structural7,
    Structural8,
    Structural9,
    Structural10,
    Structural11,
    Structural12,
    Structural13,
    Structural14,
    Structural15
}
