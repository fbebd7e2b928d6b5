// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: owner object, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Component hands its tag, name, component lookups and messages to the GameObject that owns
	/// it. Behaviour's enabled setter tells EngineLoop only when the value really changes.
	/// MonoBehaviour keeps the lifecycle flags and the coroutine and invoke lists, and passes
	/// starting and stopping coroutines to Coroutines and scheduling invokes to EngineLoop.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }

		internal override string GetNameInternal() { return m_GameObject == null ? m_Name : m_GameObject.m_Name; }

		internal override void SetNameInternal(string value)
		{
			if (m_GameObject == null)
				m_Name = value;
			else
				m_GameObject.m_Name = value;
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// Toggling calls OnEnable / OnDisable on a MonoBehaviour of an active object.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by the player loop.
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;
		internal bool m_AwakeQueued;
		internal List<Coroutine> m_Coroutines;
		internal List<EngineLoop.InvokeEntry> m_Invokes;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		// Runs the body up to its first yield now, then resumes it as the engine would.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null)
				return;
			Coroutines.Stop(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null || m_Coroutines == null)
				return;
			foreach (var co in m_Coroutines.ToArray())
				if (co.m_Root == routine)
					Coroutines.Stop(co);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}

		// ---- Invoke ----

		// Calls the named method after time seconds (scaled time).
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		// Calls the named method after time seconds, then every repeatRate seconds.
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			m_Invokes?.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			m_Invokes?.RemoveAll(e => e.methodName == methodName);
		}

		public bool IsInvoking()
		{
			return m_Invokes != null && m_Invokes.Count > 0;
		}

		public bool IsInvoking(string methodName)
		{
			return m_Invokes != null && m_Invokes.Exists(e => e.methodName == methodName);
		}
	}
}
