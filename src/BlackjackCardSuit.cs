/// <summary>
/// Four suits with explicit non-sequential values, unusable as zero-based array indexes.
/// </summary>
public enum BlackjackCardSuit
{
    Spade = 83,
    Club = 67,
    Diamond = 68,
    Heart = 72
}
