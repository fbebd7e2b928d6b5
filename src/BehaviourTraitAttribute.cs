/*
 * Two behaviour traits, Sneaky and Aggressive, used by the BehaviourClueHint attribute field.
 */
using System;

[Serializable]
public enum BehaviourTraitAttribute
{
    Sneaky,
    Aggressive
}
