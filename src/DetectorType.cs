/*
 * Three detector kinds, ThermostatCamera, ShapeshifterThermo and Salt, numbered zero to two.
 */
using UnityEngine;

public enum DetectorType
{
    ThermostatCamera,
    ShapeshifterThermo,
    Salt
}
