/*
 * Picks the value kind a blackboard setter writes: bool, int, float or string.
 */
using System;
using UnityEngine;

[Serializable]
public enum BlackboardValueSetterType
{
    Boolean,
    Int,
    Float,
    String
}
