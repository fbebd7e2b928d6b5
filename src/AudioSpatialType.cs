/// <summary>
/// Picks two-dimensional or three-dimensional audio, with TwoD as the zero default.
/// </summary>
public enum AudioSpatialType
{
    TwoD,
    ThreeD
}
