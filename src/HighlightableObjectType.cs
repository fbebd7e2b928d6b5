/// <summary>
/// Returned by IHighlightableObject.GetHighlightableObjectType; Any at zero, then Clue and
/// Environment.
/// </summary>
public enum HighlightableObjectType
{
    Any,
    Clue,
    Environment
}
