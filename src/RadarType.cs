/// <summary>
/// Kind of radar shown on the radar panel; GhostRadar is 0.
/// </summary>
public enum RadarType
{
    GhostRadar
}
