/*
 * Six lense kinds, Glasses at zero through Lense99 at five.
 */
using UnityEngine;

public enum LenseType
{
    Glasses,
    SafetyGoggles,
    HearingAid,
    PolycarbonateLense,
    PirateEyePatch,
    Lense99
}
