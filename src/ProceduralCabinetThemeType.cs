/*
 * Cabinet themes as bit flags one to sixteen; DarkWood | Metal is seventeen.
 */
using System;

[Flags]
public enum ProceduralCabinetThemeType
{
    DarkWood = 1,
    LightWood = 2,
    HardWood = 4,
    Plastic = 8,
    Metal = 16
}
