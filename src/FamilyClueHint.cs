/*
 * Pairs a family trait with its set of hint description strings.
 */
using System;

[Serializable]
public struct FamilyClueHint
{
    public FamilyTraitAttribute attribute;

    public string[] description;
}
