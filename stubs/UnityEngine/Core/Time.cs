// Stand-in for UnityEngine.Time: a fixed 0.02 s step per frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 0.02f;
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_FixedTime;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		// Scaled time at the start of this frame.
		public static float time { get { return s_InFixedStep ? (float)s_FixedTime : (float)s_Time; } }

		// Scaled step of this frame (fixedDeltaTime inside FixedUpdate).
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : Step * s_TimeScale; } }

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value <= 0f ? 0.0001f : value; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float unscaledDeltaTime { get { return Step; } }

		public static float unscaledTime { get { return (float)s_UnscaledTime; } }

		// Unscaled time since the start; it moves with the frames, not the wall clock.
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

		public static int frameCount { get { return s_FrameCount; } }

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}
	}
}
