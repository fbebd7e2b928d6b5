/*
 * Fifteen EVP clue variants; EvpClue1 is zero, so each value is its suffix minus one.
 */
using System;

[Serializable]
public enum EvpClueType
{
    EvpClue1,
    EvpClue2,
    EvpClue3,
    EvpClue4,
    EvpClue5,
    EvpClue6,
    EvpClue7,
    EvpClue8,
    EvpClue9,
    EvpClue10,
    EvpClue11,
    EvpClue12,
    EvpClue13,
    EvpClue14,
    EvpClue15
}
