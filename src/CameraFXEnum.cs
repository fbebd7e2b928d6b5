/// <summary>
/// Camera effects in two runs: zero to three, then 100 to 103.
/// </summary>
public enum CameraFXEnum
{
    Ghast = 0,
    Shadow,
    Spirits,
    Shadowbeast,
    Concussion = 100,
    BloodPool,
    Shadowroom,
    KelpieOilPool
}
