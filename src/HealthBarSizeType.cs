/*
 * Three health bar sizes, Small, Medium and Large, zero to two.
 */
using System;

[Serializable]
public enum HealthBarSizeType
{
    Small,
    Medium,
    Large
}
