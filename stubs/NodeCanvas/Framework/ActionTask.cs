// Stand-in for NodeCanvas.Framework.ActionTask and ActionTask<T>: OnInit once, OnExecute when started, OnUpdate each frame until EndAction, OnStop when it ends.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
	public abstract class ActionTask : Task
	{
		bool m_Running;
		bool m_Paused;
		bool? m_Result;

		// Seconds since the action was started (scaled time).
		public float elapsedTime { get; private set; }

		public bool isRunning { get { return m_Running; } }

		public bool isPaused { get { return m_Paused; } }

		// True or false once the action ended by EndAction; null while it runs, was stopped or never ran.
		public bool? result { get { return m_Result; } }

		internal override void OnCopied()
		{
			m_Running = false;
			m_Paused = false;
			m_Result = null;
		}

		protected virtual void OnExecute() { }
		protected virtual void OnUpdate() { }
		protected virtual void OnStop() { }
		protected virtual void OnPause() { }

		public void EndAction() { EndAction(true); }

		public void EndAction(bool success)
		{
			if (!m_Running)
				return;
			m_Running = false;
			m_Paused = false;
			m_Result = success;
			OnStop();
		}

		// ---- driver side (the stand-in's own) ----

		// Starts the action as a graph node does: OnInit the first time, then OnExecute.
		// Returns true while it keeps running (call UpdateAction each frame), false once it ended.
		public bool ExecuteAction(Component agent, IBlackboard blackboard)
		{
			if (m_Running)
				return true;
			SetOwner(agent, blackboard);
			m_Result = null;
			if (!Initialize())
			{
				m_Result = false;
				return false;
			}
			m_Running = true;
			m_Paused = false;
			elapsedTime = 0f;
			OnExecute();
			return m_Running;
		}

		// One frame of a running action: OnUpdate. Returns whether it still runs.
		public bool UpdateAction()
		{
			if (!m_Running)
				return false;
			if (m_Paused)
				return true;
			elapsedTime += Time.deltaTime;
			OnUpdate();
			return m_Running;
		}

		// Interrupts a running action (its graph stopped): OnStop, no result.
		public void StopAction()
		{
			if (!m_Running)
				return;
			m_Running = false;
			m_Paused = false;
			OnStop();
		}

		public void PauseAction()
		{
			if (!m_Running || m_Paused)
				return;
			m_Paused = true;
			OnPause();
		}

		public void ResumeAction()
		{
			m_Paused = false;
		}

		// Starts the action and lets the stand-in's task runner update it each frame until it ends.
		public ActionTask Run(Component agent, IBlackboard blackboard = null)
		{
			if (ExecuteAction(agent, blackboard))
				TaskRunner.instance.Track(this);
			return this;
		}
	}

	// An action whose agent is the owner's component of type T.
	public abstract class ActionTask<T> : ActionTask where T : Component
	{
		public new T agent { get { return AgentAs<T>(); } }
	}
}
