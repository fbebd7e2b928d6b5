/*
 * Fifteen ectoplasm variants; each name's number is one more than its value, so Ectoplasm1 is
 * zero.
 */
using System;

[Serializable]
public enum EctoplasmClueType
{
    Ectoplasm1,
    Ectoplasm2,
    Ectoplasm3,
    Ectoplasm4,
    Ectoplasm5,
    Ectoplasm6,
    Ectoplasm7,
    Ectoplasm8,
    Ectoplasm9,
    Ectoplasm10,
    Ectoplasm11,
    Ectoplasm12,
    Ectoplasm13,
    Ectoplasm14,
    Ectoplasm15
}
