/*
 * Three medkit kinds, Generic, SurgeryKit and Stimpack, zero to two.
 */
using UnityEngine;

public enum MedkitType
{
    Generic,
    SurgeryKit,
    Stimpack
}
