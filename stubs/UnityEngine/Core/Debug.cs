// Stand-in for UnityEngine.Debug: each log call prints one line to standard output; drawing calls do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always false in this stub; Unity gives true in the editor and in development builds, so
		/// code guarded by this flag never runs here.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { UnityStandIn.Engine.ErrorCount++; Write("Error: ", message); }
		public static void LogError(object message, Object context) { LogError(message); }

		// One line with the exception's type, message and the place it was thrown; the full trace goes to standard error.
		public static void LogException(Exception exception) { LogException(exception, null); }

		public static void LogException(Exception exception, Object context)
		{
			UnityStandIn.Engine.ErrorCount++;
			UnityStandIn.Engine.LastException = exception;
			string where = "";
			var trace = exception.StackTrace;
			if (trace != null)
			{
				var first = trace.Split('\n')[0].Trim();
				if (first.Length > 0)
					where = " (" + first + ")";
			}
			Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + where);
			Console.Error.WriteLine(exception.ToString());
		}

		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }

		// Pauses the editor; nothing to pause here.
		public static void Break() { }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}
}
