/// <summary>
/// Two reload kinds, Clip at zero and Single at one.
/// </summary>
public enum GunReloadType
{
    Clip,
    Single
}
