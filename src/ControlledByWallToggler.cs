using UnityEngine;

/// <summary>
/// A piece whose object a wall toggler turns on and off with the walls it controls.
/// </summary>
public class ControlledByWallToggler : MonoBehaviour
{
}
