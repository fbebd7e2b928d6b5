/*
 * Five sight kinds, Telescopic at zero through GiantScope at four.
 */
using UnityEngine;

public enum GunSightType
{
    Telescopic,
    Reddot,
    Reflex,
    Laser,
    GiantScope
}
