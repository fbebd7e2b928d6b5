/*
 * Kitchen seat themes as bit flags; FancyWood | Plastic gives five.
 */
using System;

[Flags]
public enum ProceduralKitchenSittingThemeType
{
    FancyWood = 1,
    CheapWood = 2,
    Plastic = 4
}
