using System;
using UnityEngine;

/// <summary>
/// An int range set in the inspector, e.g. how many clues or enemies to spawn.
/// </summary>
[Serializable]
public struct IntRange
{
	public int min;
	public int max;

	public IntRange(int min, int max)
	{
		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// A random value from min up to max. Like UnityEngine.Random.Range, max is left out unless
	/// inclusive is set: IntRange(1, 3) gives 1 or 2, and with inclusive also 3. When max is not
	/// above min the result is min.
	/// </summary>
	public int GetRandom(bool inclusive = false)
	{
		return UnityEngine.Random.Range(min, inclusive ? max + 1 : max);
	}
}
