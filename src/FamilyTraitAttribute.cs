/*
 * Three family traits, Poltergeists, Shapeshifters and Demons, used by FamilyClueHint.
 */
using System;

[Serializable]
public enum FamilyTraitAttribute
{
    Poltergeists,
    Shapeshifters,
    Demons
}
