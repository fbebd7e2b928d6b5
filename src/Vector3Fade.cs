using System;
using UnityEngine;

/// <summary>
/// A Vector3 (a scale, or rotation angles) that TransformFade and TransformSine move between min
/// and max.
/// </summary>
[Serializable]
public class Vector3Fade
{
	public Vector3 min;
	public Vector3 max;
}
