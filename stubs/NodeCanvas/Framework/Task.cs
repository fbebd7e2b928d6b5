// Stand-in for NodeCanvas.Framework.Task: the base of action and condition tasks, with its agent, blackboard and overridable hooks.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
	public abstract class Task
	{
		Component m_Agent;
		IBlackboard m_Blackboard;
		bool m_Initialized;
		bool m_InitFailed;

		// A task's BBParameter fields that no initializer set are made, as the serializer
		// would make them from the graph asset.
		protected Task()
		{
			for (var t = GetType(); t != null && t != typeof(Task); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(BBParameter).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(this) == null)
						f.SetValue(this, Activator.CreateInstance(f.FieldType));
				}
			}
		}

		// The component the task acts on (the owner of the graph that runs it).
		public Component agent { get { return m_Agent; } }

		// The agent as a T: the agent itself when it is one, else its object's T (ActionTask<T>, ConditionTask<T>).
		protected T AgentAs<T>() where T : Component
		{
			if (m_Agent == null)
				return null;
			return m_Agent as T ?? m_Agent.GetComponent<T>();
		}

		public IBlackboard blackboard { get { return m_Blackboard; } }

		// The line the editor shows for the task.
		protected virtual string info { get { return GetType().Name; } }

		// Called once, the first time the task runs; a non-null answer is an error and the task fails.
		protected virtual string OnInit() { return null; }

		public virtual void OnDrawGizmosSelected() { }

		// Coroutines of a task run on the stand-in's task runner, not on the agent.
		protected Coroutine StartCoroutine(IEnumerator routine)
		{
			return TaskRunner.instance.StartCoroutine(routine);
		}

		// ---- driver side (the stand-in's own): set the agent and blackboard, run OnInit once ----

		// Sets who the task runs for and binds its BBParameters to the blackboard.
		public void SetOwner(Component agent, IBlackboard blackboard)
		{
			m_Agent = agent;
			m_Blackboard = blackboard;
			for (var t = GetType(); t != null && t != typeof(Task); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(BBParameter).IsAssignableFrom(f.FieldType))
					{
						var p = f.GetValue(this) as BBParameter;
						if (p != null)
							p.bb = blackboard;
					}
				}
			}
		}

		// True when OnInit ran (now or before) without an error.
		internal bool Initialize()
		{
			if (!m_Initialized)
			{
				m_Initialized = true;
				string error = null;
				try
				{
					error = OnInit();
				}
				catch (Exception e)
				{
					error = e.ToString();
				}
				if (error != null)
				{
					m_InitFailed = true;
					Debug.LogError("Task " + GetType().Name + " init error: " + error);
				}
			}
			return !m_InitFailed;
		}

		// A copy of the task as the graph asset holds it: its fields, with BBParameters of its own.
		internal Task Copy()
		{
			var copy = (Task)MemberwiseClone();
			copy.m_Agent = null;
			copy.m_Blackboard = null;
			copy.m_Initialized = false;
			copy.m_InitFailed = false;
			for (var t = GetType(); t != null && t != typeof(Task); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var p = f.GetValue(copy) as BBParameter;
					if (p != null)
						f.SetValue(copy, p.Copy());
				}
			copy.OnCopied();
			return copy;
		}

		// Lets a task kind reset its own driver state in a copy.
		internal virtual void OnCopied() { }

		public override string ToString() { return info; }
	}
}
