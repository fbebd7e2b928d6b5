/*
 * Couch themes as bit flags; Light | Leather gives five.
 */
using System;

[Flags]
public enum ProceduralCouchThemeType
{
    Light = 1,
    Dark = 2,
    Leather = 4
}
