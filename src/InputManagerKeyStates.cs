/*
 * Three key states: None at zero, then Positive and Negative.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public enum InputManagerKeyStates
{
    None,
    Positive,
    Negative
}
