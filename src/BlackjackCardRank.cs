/// <summary>
/// Each rank has an explicit value, so Ten through King don't ascend.
/// </summary>
public enum BlackjackCardRank
{
    Ace = 49,
    Two = 50,
    Three = 51,
    Four = 52,
    Five = 53,
    Six = 54,
    Seven = 55,
    Eight = 56,
    Nine = 57,
    Ten = 84,
    Jack = 74,
    Queen = 81,
    King = 75
}
