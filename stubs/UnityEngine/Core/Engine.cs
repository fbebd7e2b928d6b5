// The stand-in's own driver (not Unity API), for the host and the tests: scenes, resources, frames, input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
	public static class Engine
	{
		// Seconds of one frame (unscaled).
		public const float FrameTime = Time.Step;

		// Set by Application.Quit; the host stops when it sees it.
		public static bool QuitRequested { get; internal set; }

		// Application.isEditor: the host's editor start (`--editor`) sets it.
		public static bool IsEditor { get; set; }

		// LogError, failed Assert and exceptions printed since the last Reset.
		public static int ErrorCount { get; internal set; }

		// The last exception printed (thrown by a message, a coroutine, a builder or Debug.LogException).
		public static Exception LastException { get; internal set; }

		// Raised in each fixed step after FixedUpdate, before WaitForFixedUpdate coroutines (physics, triggers).
		public static event Action FixedStep;

		// Raised each frame just before / after OnGUI is sent.
		public static event Action BeforeGUI;
		public static event Action AfterGUI;

		// The builder that creates the scene's objects when SceneManager loads that name.
		public static void RegisterScene(string name, Action builder)
		{
			SceneManager.Register(name, builder);
		}

		// The builder registered for that scene name, or null.
		public static Action SceneBuilder(string name)
		{
			return SceneManager.BuilderOf(name);
		}

		// Resources.Load(path) answers obj; a GameObject becomes a prefab asset (out of the scenes, never awake).
		public static void RegisterResource(string path, UnityEngine.Object obj)
		{
			var go = obj as GameObject;
			if (go != null)
				MakeAsset(go);
			Resources.Register(path, obj);
		}

		// A prefab asset: out of the scenes, never awake or updated, for Instantiate. build fills it (its Awakes never run).
		public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
		{
			EngineLoop.BeginDeferAwake();
			var go = new GameObject(name);
			MakeAsset(go);
			try
			{
				build?.Invoke(go);
			}
			finally
			{
				EngineLoop.DropQueuedAwakes(go);
				EngineLoop.EndDeferAwake();
			}
			return go;
		}

		static void MakeAsset(GameObject go)
		{
			var root = go.RootGameObject;
			if (root.m_IsAsset)
				return;
			bool wasActive = root.activeInHierarchy;
			if (wasActive)
				EngineLoop.DeactivateTree(root);
			root.m_IsAsset = true;
			root.m_Scene = null;
			EngineLoop.DropQueuedAwakes(root);
		}

		// Runs one frame: scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys.
		public static void Step()
		{
			EngineLoop.Step(FixedStep, BeforeGUI, AfterGUI);
		}

		// Runs frames for that many seconds of unscaled time (at least one), stopping early on Quit.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		// The key is down on the next frame and up on the one after.
		public static void PressKey(KeyCode key) { Input.QueuePress(key); }

		// The key goes down on the next frame and stays down until ReleaseKey.
		public static void HoldKey(KeyCode key) { Input.QueueHold(key); }

		// The key goes up on the next frame.
		public static void ReleaseKey(KeyCode key) { Input.QueueRelease(key); }

		// Input.mousePosition from now on (pixels, origin bottom left).
		public static void SetMousePosition(float x, float y) { Input.SetMousePosition(new Vector3(x, y, 0f)); }

		// Mouse button 0 (left), 1 (right), 2 (middle): a one-frame click, a hold, a release.
		public static void PressMouseButton(int button) { Input.QueuePress(KeyCode.Mouse0 + button); }
		public static void HoldMouseButton(int button) { Input.QueueHold(KeyCode.Mouse0 + button); }
		public static void ReleaseMouseButton(int button) { Input.QueueRelease(KeyCode.Mouse0 + button); }

		// Input.mouseScrollDelta.y for the next frame (one notch = 1).
		public static void Scroll(float delta) { Input.QueueScroll(delta); }

		// Destroys every object and clears time, input, scenes, resources and the quit flag (for tests).
		public static void Reset()
		{
			EngineLoop.Reset();
			SceneManager.Reset();
			Resources.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			Application.ResetPaths();
			QuitRequested = false;
			IsEditor = false;
			ErrorCount = 0;
			LastException = null;
		}
	}
}
