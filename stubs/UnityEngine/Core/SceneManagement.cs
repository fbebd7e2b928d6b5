// Stand-in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes are built by the builders the host registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	// One loaded scene.
	internal sealed class SceneData
	{
		internal string name;
		internal int buildIndex;
		internal int handle;
		internal bool isLoaded;
	}

	public struct Scene
	{
		internal readonly SceneData m_Data;

		internal Scene(SceneData data) { m_Data = data; }

		public string name { get { return m_Data == null ? null : m_Data.name; } }

		public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }

		public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }

		public bool IsValid() { return m_Data != null; }

		// The live root objects of this scene, in creation order.
		public GameObject[] GetRootGameObjects()
		{
			var data = m_Data;
			// Unity throws an ArgumentException for a scene that is not loaded; this stub returns
			// an empty array for an invalid scene and, for an unloaded one, whatever live roots
			// still point at it.
			if (data == null)
				return new GameObject[0];
			return EngineLoop.LiveGameObjects().Where(go => go.m_Transform.m_Parent == null && go.m_Scene == data).ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Data == m_Data; }
		public override int GetHashCode() { return m_Data == null ? 0 : m_Data.handle; }
	}

	public static class SceneManager
	{
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly List<string> s_BuildOrder = new List<string>();
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<Action> s_Pending = new List<Action>();
		static SceneData s_Active;
		static int s_NextHandle = 1;

		// The scene objects kept by DontDestroyOnLoad live in.
		internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, handle = -1, isLoaded = true };
		// The scene a running builder fills; objects created meanwhile belong to it.
		internal static SceneData s_Building;

		// The scene new objects go to: the one being built, else the active one.
		internal static SceneData CurrentForNewObjects
		{
			get { return s_Building ?? EnsureActive(); }
		}

		// There is always an active scene: an empty unnamed one until a scene loads.
		static SceneData EnsureActive()
		{
			if (s_Active == null)
			{
				s_Active = new SceneData { name = "", buildIndex = -1, handle = s_NextHandle++, isLoaded = true };
				s_Loaded.Add(s_Active);
			}
			return s_Active;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(EnsureActive());
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.m_Data == null || !scene.m_Data.isLoaded || !s_Loaded.Contains(scene.m_Data))
				return false;
			s_Active = scene.m_Data;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene(s_Loaded.FirstOrDefault(s => s.name == name));
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		// Loads on the next frame, as the engine does.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return LoadSceneAsync(NameOf(sceneBuildIndex), mode);
		}

		// Carried out at the start of the next frame; the operation is done from then on.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (sceneName == null || !s_Builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var op = new AsyncOperation();
			s_Pending.Add(() =>
			{
				LoadNow(sceneName, mode);
				op.Complete();
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			return UnloadSceneAsync(NameOf(sceneBuildIndex));
		}

		// Destroys the scene's objects on the next frame.
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var data = scene.m_Data;
			// Unity refuses to unload the only loaded scene; this stub accepts it, and the next
			// call that needs the active scene then creates a fresh empty unnamed one.
			if (data == null || !data.isLoaded)
			{
				Debug.LogError("Scene to unload is invalid");
				return null;
			}
			var op = new AsyncOperation();
			s_Pending.Add(() =>
			{
				UnloadNow(data);
				op.Complete();
			});
			return op;
		}

		static string NameOf(int buildIndex)
		{
			return buildIndex >= 0 && buildIndex < s_BuildOrder.Count ? s_BuildOrder[buildIndex] : null;
		}

		// ---- driven by UnityStandIn.Engine ----

		internal static Action BuilderOf(string name)
		{
			Action builder;
			return s_Builders.TryGetValue(name, out builder) ? builder : null;
		}

		internal static void Register(string name, Action builder)
		{
			if (!s_BuildOrder.Contains(name))
				s_BuildOrder.Add(name);
			s_Builders[name] = builder;
		}

		internal static bool HasPending { get { return s_Pending.Count > 0; } }

		internal static void RunPending()
		{
			while (s_Pending.Count > 0)
			{
				var a = s_Pending[0];
				s_Pending.RemoveAt(0);
				a();
			}
		}

		internal static void LoadNow(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var s in s_Loaded.ToArray())
					UnloadNow(s);
				s_Active = null;
			}
			var data = new SceneData { name = sceneName, buildIndex = s_BuildOrder.IndexOf(sceneName), handle = s_NextHandle++, isLoaded = true };
			s_Loaded.Add(data);
			if (s_Active == null)
				s_Active = data;
			var previous = s_Building;
			s_Building = data;
			EngineLoop.BeginDeferAwake();
			try
			{
				s_Builders[sceneName]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_Building = previous;
				EngineLoop.EndDeferAwake();
			}
		}

		static void UnloadNow(SceneData data)
		{
			foreach (var go in EngineLoop.LiveGameObjects().Where(g => g.m_Transform.m_Parent == null && g.m_Scene == data).ToArray())
				EngineLoop.DestroyNow(go);
			data.isLoaded = false;
			s_Loaded.Remove(data);
			if (s_Active == data)
				s_Active = s_Loaded.FirstOrDefault();
		}

		internal static void Reset()
		{
			s_Loaded.Clear();
			s_BuildOrder.Clear();
			s_Builders.Clear();
			s_Pending.Clear();
			s_Active = null;
			s_Building = null;
		}
	}
}
