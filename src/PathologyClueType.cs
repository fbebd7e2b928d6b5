/*
 * Fifteen pathology variants; Pathology1 is zero, so each value is its suffix minus one.
 */
using System;

[Serializable]
public enum PathologyClueType
{
    Pathology1,
    Pathology2,
    Pathology3,
    Pathology4,
    Pathology5,
    Pathology6,
    Pathology7,
    Pathology8,
    Pathology9,
    Pathology10,
    Pathology11,
    Pathology12,
    Pathology13,
    Pathology14,
    Pathology15
}
