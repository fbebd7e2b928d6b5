/// <summary>
/// None is 0, so a spawn point without a thought evidence name is skipped.
/// </summary>
public enum ThoughtEvidenceName
{
    None
}
