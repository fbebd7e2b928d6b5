using System;

/// <summary>
/// Each channel owns one bit, so several channels can be combined in one mask and tested with
/// HasFlag.
/// </summary>
[Flags]
public enum AudioMixerType
{
    /// <summary>
    /// There is no zero member, so an empty mask has no name.
    /// </summary>
    MasterSfx = 1 << 0,
    Sfx = 1 << 1,
    Music = 1 << 2,
    Ambience = 1 << 3,
    EarRinging = 1 << 4,
    MasterMusic = 1 << 5,
    MainGun = 1 << 6,
    Sidearm = 1 << 7,
    UI = 1 << 8,
    ParabolicHints = 1 << 9,
    GunAttachment = 1 << 10,
    /// <summary>
    /// Channels added here must take the next free bit, 1 &lt;&lt; 12.
    /// </summary>
    LongGunAttachment = 1 << 11
}
