/*
 * Pairs a behaviour trait with a set of description strings for clue hints.
 */
using System;

[Serializable]
public struct BehaviourClueHint
{
    public BehaviourTraitAttribute attribute;
    public string[] description;
}
