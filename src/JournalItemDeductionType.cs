/*
 * Four deduction slots, Summon, Identity, Weakness1 and Weakness2, zero to three.
 */
using System;
using UnityEngine;

[Serializable]
public enum JournalItemDeductionType
{
    Summon,
    Identity,
    Weakness1,
    Weakness2
}
