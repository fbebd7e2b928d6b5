/// <summary>
/// Four firing modes, Single at zero through WholeClip at three.
/// </summary>
public enum GunMode
{
    Single,
    Burst,
    Automatic,
    WholeClip
}
