// Stand-in for UnityEngine.Application: data paths, isEditor (the host's editor start)/isPlaying, and Quit (which the host reads).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_PersistentDataPath;

		// $GAME_DATA_DIR, else "save/" under the current folder; created on first use.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(dir))
						dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
					s_PersistentDataPath = Path.GetFullPath(dir);
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		// The folder the game runs from.
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static bool isEditor { get { return UnityStandIn.Engine.IsEditor; } }

		public static bool isPlaying { get { return true; } }

		// Sends OnApplicationQuit to every MonoBehaviour and sets UnityStandIn.Engine.QuitRequested.
		public static void Quit()
		{
			if (UnityStandIn.Engine.QuitRequested)
				return;
			EngineLoop.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			UnityStandIn.Engine.QuitRequested = true;
		}

		internal static void ResetPaths() { s_PersistentDataPath = null; }
	}
}
