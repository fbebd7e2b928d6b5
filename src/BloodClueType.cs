/*
 * Fifteen blood clue variants, Blood1 to Blood15, holding values zero to fourteen.
 */
using System;

[Serializable]
public enum BloodClueType
{
    Blood1,
    Blood2,
    Blood3,
    Blood4,
    Blood5,
    Blood6,
    Blood7,
    Blood8,
    Blood9,
    Blood10,
    Blood11,
    Blood12,
    Blood13,
    Blood14,
    Blood15
}
