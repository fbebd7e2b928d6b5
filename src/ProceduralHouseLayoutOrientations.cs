/*
 * Four layout orientations as plain values zero to three, not flags.
 */
using System;

[Serializable]
public enum ProceduralHouseLayoutOrientations
{
    Normal,
    Rotate,
    Flip,
    FlipRotate
}
