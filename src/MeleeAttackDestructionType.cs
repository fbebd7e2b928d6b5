/*
 * Destruction flags; None is bit four, not zero, so it combines like the others.
 */
using System;
using UnityEngine.EventSystems;

[Flags]
public enum MeleeAttackDestructionType
{
    BreakFurniture = 1 << 0,
    BreakWalls = 1 << 1,
    None = 1 << 2
}
