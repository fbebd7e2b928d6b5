/*
 * Stop conditions as bit flags one, two and four; a zero mask sets none.
 */
using System;

[Flags]
public enum MeleeAttackMotionType
{
    StopOnPlayerContact = 1 << 0,
    StopOnWallContact = 1 << 1,
    StopOnFurnitureContact = 1 << 2
}
