/// <summary>
/// Lists two bait kinds, ShapeshifterStuff as zero and GhostStuff as one.
/// </summary>
public enum BaitType
{
    ShapeshifterStuff,
    GhostStuff
}
