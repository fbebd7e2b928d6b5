/// <summary>
/// Six cursor sizes numbered from one, so zero names no size.
/// </summary>
public enum CursorSize
{
    Tiny = 1,
    Small = 2,
    Medium = 3,
    Large = 4,
    ExtraLarge = 5,
    Gigantic = 6
}
