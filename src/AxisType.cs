/*
 * Names the three spatial axes X, Y and Z as zero to two.
 */
using System;

[Serializable]
public enum AxisType
{
    X,
    Y,
    Z
}
