/*
 * House areas as bit flags, so GroundFloor | Basement combines to five.
 */
using System;

[Flags]
public enum HouseGenerationBoundType
{
    GroundFloor = 1,
    UpperFloor = 2,
    Basement = 4,
    OutsideGroundFloor = 8
}
