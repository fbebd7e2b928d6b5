using System;
using UnityEngine;

/// <summary>
/// A float range set in the inspector, e.g. a random delay or distance between min and max.
/// </summary>
[Serializable]
public struct FloatRange
{
	public float min;
	public float max;

	public FloatRange(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// A random value between min and max, both included. The inclusive flag only matters for
	/// IntRange; a float draw always includes both ends.
	/// </summary>
	public float GetRandom(bool inclusive = true)
	{
		return UnityEngine.Random.Range(min, max);
	}
}
