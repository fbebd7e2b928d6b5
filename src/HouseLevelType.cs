/*
 * House layouts as bit flags one to eight, each with a Description matching its member name.
 */
using System;
using System.ComponentModel;

[Flags]

public enum HouseLevelType
{
    [Description("SingleStory")] SingleStory = 1,
    [Description("DoubleStory")] DoubleStory = 2,
    [Description("DoubleStoryWithBasement")] DoubleStoryWithBasement = 4,
    [Description("Normal")] Normal = 8
}
