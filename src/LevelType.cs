/*
 * Level kinds as bit flags one, two and four, each with a Description label.
 */
using System;
using System.ComponentModel;

[Flags]
public enum LevelType
{
    [Description("House")]
    House = 1,
    [Description("Asylum")]
    Asylum = 2,
    [Description("Mansion")]
    Mansion = 4
}
