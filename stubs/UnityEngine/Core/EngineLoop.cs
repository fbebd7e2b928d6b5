// Stand-in for the engine's player loop: live objects, Awake/OnEnable/Start/Update.../OnDisable/OnDestroy, OnMouseEnter/Exit, Invoke timers, deferred Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineLoop
	{
		internal sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string methodName;
			public double time;
			public float repeatRate;
		}

		struct DestroyEntry
		{
			public Object obj;
			public double time;
		}

		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static int s_DestroyedInList;
		static long s_NextSerial;
		static readonly List<DestroyEntry> s_DestroyQueue = new List<DestroyEntry>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static int s_DeferDepth;
		static readonly List<MonoBehaviour> s_AwakeQueue = new List<MonoBehaviour>();
		static double s_FixedAccumulator;

		// ---- registry ----

		internal static void RegisterGameObject(GameObject go)
		{
			go.m_Serial = s_NextSerial++;
			go.m_Scene = SceneManagement.SceneManager.CurrentForNewObjects;
			s_GameObjects.Add(go);
		}

		// Live (not destroyed) objects in creation order, prefab assets included (their activeInHierarchy is false).
		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			var snapshot = s_GameObjects.ToArray();
			foreach (var go in snapshot)
				if (!go.m_Destroyed)
					yield return go;
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
		{
			if (type == typeof(GameObject))
			{
				foreach (var go in LiveGameObjects())
					if (go.activeInHierarchy)
					{
						yield return go;
						if (firstOnly)
							yield break;
					}
				yield break;
			}
			foreach (var go in LiveGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
						if (firstOnly)
							yield break;
					}
			}
		}

		// ---- activation ----

		internal static bool Deferring { get { return s_DeferDepth > 0; } }

		// While a scene builder (or prefab build) runs, Awake/OnEnable wait until it returns.
		internal static void BeginDeferAwake() { s_DeferDepth++; }

		internal static void EndDeferAwake()
		{
			if (--s_DeferDepth > 0)
				return;
			while (s_AwakeQueue.Count > 0)
			{
				// In object creation order, then component order.
				var queue = s_AwakeQueue.OrderBy(mb => mb.m_GameObject == null ? long.MaxValue : mb.m_GameObject.m_Serial)
					.ThenBy(mb => mb.m_GameObject == null ? 0 : mb.m_GameObject.m_Components.IndexOf(mb)).ToArray();
				s_AwakeQueue.Clear();
				foreach (var mb in queue)
				{
					mb.m_AwakeQueued = false;
					AwakeAndEnable(mb);
				}
			}
		}

		// Drops queued awakes of objects that became prefab assets.
		internal static void DropQueuedAwakes(GameObject root)
		{
			s_AwakeQueue.RemoveAll(mb =>
			{
				if (mb.m_GameObject != null && mb.m_GameObject.RootGameObject == root)
				{
					mb.m_AwakeQueued = false;
					return true;
				}
				return false;
			});
		}

		internal static void ActivateComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null)
				return;
			if (s_DeferDepth > 0)
			{
				if (!mb.m_AwakeQueued && !(mb.m_Awoken && mb.m_OnEnableCalled))
				{
					mb.m_AwakeQueued = true;
					s_AwakeQueue.Add(mb);
				}
				return;
			}
			AwakeAndEnable(mb);
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
				return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Send(mb, "Awake");
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
					return;
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		static void CollectTree(GameObject go, List<GameObject> result, bool activeSelfOnly)
		{
			result.Add(go);
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (!activeSelfOnly || child.m_GameObject.m_ActiveSelf)
					CollectTree(child.m_GameObject, result, activeSelfOnly);
		}

		// The object just became active in the hierarchy: Awake (first time) and OnEnable down the tree.
		internal static void ActivateTree(GameObject go)
		{
			var list = new List<GameObject>();
			CollectTree(go, list, true);
			foreach (var g in list)
				foreach (var c in g.m_Components.ToArray())
					if (!c.m_Destroyed && g.activeInHierarchy)
						ActivateComponent(c);
		}

		// The object just became inactive in the hierarchy: OnDisable down the tree, coroutines stop.
		internal static void DeactivateTree(GameObject go)
		{
			var list = new List<GameObject>();
			CollectTree(go, list, true);
			foreach (var g in list)
				foreach (var c in g.m_Components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed)
						continue;
					if (mb.m_OnEnableCalled)
					{
						mb.m_OnEnableCalled = false;
						Messages.Send(mb, "OnDisable");
					}
					Coroutines.StopAll(mb);
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || !mb.m_Awoken || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
				return;
			if (mb.m_Enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Messages.Send(mb, "OnEnable");
			}
			else if (!mb.m_Enabled && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_DestroyQueue.Add(new DestroyEntry { obj = obj, time = Time.s_Time + Math.Max(0f, delay) });
			if (delay <= 0f)
				obj.m_DestroyPending = true;
		}

		static void RunDestroyQueue()
		{
			var now = Time.s_Time + 1e-6;
			var due = new List<Object>();
			s_DestroyQueue.RemoveAll(e =>
			{
				if (e.time <= now)
				{
					due.Add(e.obj);
					return true;
				}
				return false;
			});
			foreach (var o in due)
				DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.m_Destroyed)
				return;
			var go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					if (c.m_GameObject != null && c.m_GameObject.m_Transform == c)
					{
						Debug.LogWarning("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
						return;
					}
				}
				DestroyComponent(c, true);
				return;
			}
			if (obj is ScriptableObject)
				Messages.Send(obj, "OnDestroy");
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c, bool removeFromObject)
		{
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Messages.Send(mb, "OnDisable");
				}
				if (mb.m_Awoken)
					Messages.Send(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				mb.m_Invokes?.Clear();
			}
			c.m_Destroyed = true;
			if (removeFromObject && c.m_GameObject != null)
				c.m_GameObject.m_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			var list = new List<GameObject>();
			CollectTree(go, list, false);
			if (go.activeInHierarchy)
				DeactivateTree(go);
			foreach (var g in list)
			{
				if (g.m_Destroyed)
					continue;
				foreach (var c in g.m_Components.ToArray())
					if (!c.m_Destroyed)
						DestroyComponent(c, false);
				g.m_Destroyed = true;
				s_DestroyedInList++;
			}
			var t = go.m_Transform;
			if (t.m_Parent != null)
			{
				t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
			}
		}

		static void CompactObjects()
		{
			if (s_DestroyedInList == 0)
				return;
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
			s_DestroyedInList = 0;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float delay, float repeatRate)
		{
			var e = new InvokeEntry { owner = mb, methodName = methodName, time = Time.s_Time + Math.Max(0f, delay), repeatRate = repeatRate };
			if (mb.m_Invokes == null)
				mb.m_Invokes = new List<InvokeEntry>();
			mb.m_Invokes.Add(e);
			s_Invokes.Add(e);
		}

		static void RunInvokes()
		{
			var now = Time.s_Time + 1e-6;
			foreach (var e in s_Invokes.ToArray())
			{
				var mb = e.owner;
				if (mb.m_Destroyed || mb.m_Invokes == null || !mb.m_Invokes.Contains(e))
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (e.time > now || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
					continue;
				if (e.repeatRate > 0f)
					e.time += e.repeatRate;
				else
				{
					s_Invokes.Remove(e);
					mb.m_Invokes.Remove(e);
				}
				Messages.CallByName(mb, e.methodName, null);
			}
		}

		// ---- the frame ----

		// Every running MonoBehaviour (awoken, enabled, active), in object creation order.
		static List<MonoBehaviour> Running()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (var c in go.m_Components)
				{
					var mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.m_OnEnableCalled)
						list.Add(mb);
				}
			}
			return list;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				var pending = Running().Where(mb => !mb.m_Started).ToList();
				if (pending.Count == 0)
					return;
				foreach (var mb in pending)
				{
					if (mb.m_Started || mb.m_Destroyed || !mb.m_OnEnableCalled)
						continue;
					mb.m_Started = true;
					Messages.Send(mb, "Start");
				}
			}
		}

		// The animators of active objects run after the scripts' Update, as the engine's animation update does.
		static void AdvanceAnimators(float scaled)
		{
			foreach (var go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (var c in go.m_Components.ToArray())
				{
					var animator = c as Animator;
					if (animator == null || !animator.enabled)
						continue;
					try
					{
						animator.Update(animator.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.Step : scaled);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		static void SendToRunning(string message)
		{
			foreach (var mb in Running())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_OnEnableCalled)
					continue;
				var mi = Messages.Find(mb.GetType(), message);
				if (mi != null)
					Messages.Invoke(mb, mi, null);
			}
		}

		// Sends a message to every awoken MonoBehaviour of a live object (OnApplicationQuit).
		internal static void SendToAll(string message)
		{
			foreach (var go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed)
					continue;
				foreach (var c in go.m_Components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.m_Awoken)
						Messages.Send(mb, message);
				}
			}
		}

		internal static void Step(Action fixedStep, Action beforeGUI, Action afterGUI)
		{
			Time.s_FrameCount++;
			Input.BeginFrame();
			SceneManagement.SceneManager.RunPending();
			RunStarts();

			float scaled = Time.Step * Time.s_TimeScale;
			s_FixedAccumulator += scaled;
			int fixedSteps = 0;
			while (s_FixedAccumulator >= Time.s_FixedDeltaTime - 1e-6 && fixedSteps < 10)
			{
				s_FixedAccumulator -= Time.s_FixedDeltaTime;
				fixedSteps++;
				Time.s_InFixedStep = true;
				try
				{
					SendToRunning("FixedUpdate");
					Invoke(fixedStep);
					Coroutines.Run(Coroutines.Phase.FixedUpdate);
				}
				finally
				{
					Time.s_InFixedStep = false;
				}
				Time.s_FixedTime += Time.s_FixedDeltaTime;
			}
			// More than ten fixed steps' worth of time in one frame is dropped here by count;
			// Unity limits the catch-up by Time.maximumDeltaTime instead.
			if (fixedSteps == 10)
				s_FixedAccumulator = 0;

			SendMouseMessages();
			SendToRunning("Update");
			RunInvokes();
			Coroutines.Run(Coroutines.Phase.Update);
			AdvanceAnimators(scaled);
			SendToRunning("LateUpdate");

			Invoke(beforeGUI);
			SendToRunning("OnGUI");
			Invoke(afterGUI);

			Coroutines.Run(Coroutines.Phase.EndOfFrame);
			RunDestroyQueue();
			CompactObjects();

			Time.s_Time += scaled;
			Time.s_UnscaledTime += Time.Step;
			Input.EndFrame();
		}

		static GameObject s_MouseOver;
		static Vector3 s_MouseChecked = new Vector3(float.NaN, 0f, 0f);

		// OnMouseEnter / OnMouseExit to the scripts of the collider under the mouse (on the main camera's ray),
		// checked when the mouse moves or while it rests on one.
		static void SendMouseMessages()
		{
			// Only OnMouseEnter and OnMouseExit are sent in this stub; Unity also sends
			// OnMouseOver every frame and OnMouseDown, OnMouseUp and OnMouseDrag on clicks, which
			// never arrive here.
			if (Input.mousePosition == s_MouseChecked && s_MouseOver == null)
				return;
			s_MouseChecked = Input.mousePosition;
			GameObject over = null;
			var camera = Camera.main;
			RaycastHit hit;
			if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
				over = hit.collider.gameObject;
			if (over == s_MouseOver)
				return;
			var left = s_MouseOver;
			s_MouseOver = over;
			if (left != null)
				foreach (var c in left.GetComponents<MonoBehaviour>())
					Messages.Send(c, "OnMouseExit");
			if (over != null)
				foreach (var c in over.GetComponents<MonoBehaviour>())
					Messages.Send(c, "OnMouseEnter");
		}

		static void Invoke(Action hook)
		{
			if (hook == null)
				return;
			foreach (Action a in hook.GetInvocationList())
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void Reset()
		{
			foreach (var go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
				{
					try { DestroyNow(go); }
					catch (Exception e) { Debug.LogException(e); }
				}
			s_GameObjects.Clear();
			s_DestroyedInList = 0;
			s_DestroyQueue.Clear();
			s_Invokes.Clear();
			s_AwakeQueue.Clear();
			s_DeferDepth = 0;
			s_FixedAccumulator = 0;
			s_MouseOver = null;
			s_MouseChecked = new Vector3(float.NaN, 0f, 0f);
			Coroutines.Clear();
		}
	}
}
