/*
 * Outdoor themes as flags; the wood themes sit at bits ten and twenty.
 */
using System;

[Flags]
public enum ProceduralOutdoorSittingThemeType
{
    PlasticWhite = 1,
    PlasticYellow = 2,
    PlasticCyan = 4,
    PlasticGreen = 8,

    FancyWood = 1024,
    CheapWood = 1048576
}
