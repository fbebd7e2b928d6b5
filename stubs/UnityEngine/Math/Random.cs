// Stand-in for UnityEngine.Random: one seedable System.Random underneath, with Unity's rules (int Range excludes max, float Range and value include both ends).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int currentSeed;

		// Restarts the sequence: the same seed gives the same numbers afterwards.
		public static void InitState(int seed)
		{
			currentSeed = seed;
			rng = new System.Random(seed);
		}

		public static int seed
		{
			get => currentSeed;
			set => InitState(value);
		}

		// A float in [0, 1], both ends included.
		public static float value => rng.Next(0, 0x1000001) / (float)0x1000000;

		// An int in [min, max); min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return rng.Next(min, max);
		}

		// A float in [min, max], both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true) {
					Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		// A uniformly distributed random rotation.
		public static Quaternion rotation
		{
			get
			{
				double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2.0 * Math.PI, u3 = rng.NextDouble() * 2.0 * Math.PI;
				double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}

	}
}
