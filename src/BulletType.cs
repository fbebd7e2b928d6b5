/*
 * Five bullet kinds, with Copper as zero, the default value.
 */
using UnityEngine;

public enum BulletType
{
    Copper,
    Silver,
    UltraViolet,
    Incendiary,
    AntiNightmare
}
