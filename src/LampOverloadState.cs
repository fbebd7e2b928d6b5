/*
 * Three lamp overload phases, Flickering, Rising and Sinking, zero to two.
 */
using UnityEngine;

public enum LampOverloadState
{
    Flickering,
    Rising,
    Sinking
}
