/// <summary>
/// None is 0, so a spawn point without a brain evidence kind is skipped.
/// </summary>
public enum BrainEvidenceType
{
    None
}
