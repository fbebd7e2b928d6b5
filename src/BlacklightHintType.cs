/*
 * Three kinds of blacklight hint: symbol, blood drag and footstep.
 */
using System;

[Serializable]
public enum BlacklightHintType
{
    Symbol,
    BloodDrag,
    Footstep
}
