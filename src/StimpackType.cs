/// <summary>
/// Normal is 0, so an unset stimpack is the plain healing kind.
/// </summary>
public enum StimpackType
{
    Normal,
    VampiricSyringe
}
