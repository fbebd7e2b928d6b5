/*
 * Four gadget kinds: Emf, Parabolic, Thermal and Blacklight, zero to three.
 */
using UnityEngine;

public enum GadgetType
{
    Emf,
    Parabolic,
    Thermal,
    Blacklight
}
