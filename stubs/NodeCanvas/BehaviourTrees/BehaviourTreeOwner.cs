// Stand-in for NodeCanvas.BehaviourTrees.BehaviourTreeOwner: runs its tree's tasks each frame while enabled, as a repeating root sequence.
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.BehaviourTrees
{
	public class BehaviourTreeOwner : GraphOwner
	{
		public BehaviourTree behaviour = new BehaviourTree();

		int m_Index;
		ActionTask m_Current;
		bool m_Running;

		public bool isRunning { get { return m_Running; } }

		bool m_Instanced;

		void OnEnable()
		{
			// The owner runs its own instance of the tree, so clones of one prefab don't share task state.
			if (!m_Instanced && behaviour != null)
			{
				m_Instanced = true;
				behaviour = behaviour.Instance();
			}
			StartBehaviour();
		}

		void OnDisable()
		{
			StopBehaviour();
		}

		public void StartBehaviour()
		{
			m_Running = true;
			m_Index = 0;
			m_Current = null;
		}

		public void StopBehaviour()
		{
			StopSequence();
			m_Running = false;
		}

		// Stops the running action and starts the root sequence over.
		void StopSequence()
		{
			if (m_Current != null)
				m_Current.StopAction();
			m_Current = null;
			m_Index = 0;
		}

		void Update()
		{
			if (m_Running)
				Tick();
		}

		// One pass of the root sequence: goes on through tasks that end this frame and stops at
		// one that keeps running; a failed condition or action starts the sequence over next frame.
		public void Tick()
		{
			var tasks = behaviour == null ? null : behaviour.tasks;
			if (tasks == null || tasks.Count == 0)
				return;
			if (behaviour.dynamic && m_Current != null)
				for (int i = 0; i < m_Index; i++)
					if (tasks[i] is ConditionTask && !((ConditionTask)tasks[i]).CheckCondition(this, blackboard))
					{
						StopSequence();
						return;
					}
			int steps = 0;
			while (steps++ <= tasks.Count)
			{
				if (m_Index >= tasks.Count)
				{
					m_Index = 0;
					return;
				}
				var task = tasks[m_Index];
				bool success;
				if (task is ConditionTask)
				{
					success = ((ConditionTask)task).CheckCondition(this, blackboard);
				}
				else if (task is ActionTask)
				{
					var action = (ActionTask)task;
					bool running = m_Current == action ? action.UpdateAction() : action.ExecuteAction(this, blackboard);
					if (running)
					{
						m_Current = action;
						return;
					}
					m_Current = null;
					success = action.result == true;
				}
				else
				{
					success = true;
				}
				if (!success)
				{
					m_Index = 0;
					return;
				}
				m_Index++;
			}
		}
	}
}
