/*
 * Six range bands from PointBlank to Long, each tagged with a Description attribute giving
 * readable text.
 */
using System;
using System.ComponentModel;

[Serializable]
public enum GunRangeType
{
    [Description("Point Blank")] PointBlank,
    [Description("Short Range")] Short,
    [Description("Short-Mid Range")] MediumMinus,
    [Description("Mid Range")] Medium,
    [Description("Mid-Long Range")] MediumPlus,
    [Description("Long Range")] Long
}
