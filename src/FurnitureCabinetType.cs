/*
 * Cabinet sizes as single-bit flags, so a mask like Small | Medium is six.
 */
using System;

[Flags]
public enum FurnitureCabinetType
{
    Tiny = 1, // 0001
    Small = 2, // 0010
    Medium = 4, // 0100
    Large = 8, // 1000
    Huge = 16
}
