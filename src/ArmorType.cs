/*
 * Names the two armor classes, Light as zero and Heavy as one.
 */
using UnityEngine;

public enum ArmorType
{
    Light,
    Heavy
}
