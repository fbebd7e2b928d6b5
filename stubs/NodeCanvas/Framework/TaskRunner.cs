// Stand-in for the NodeCanvas update service: one hidden object that runs tasks' coroutines and updates actions started with ActionTask.Run.
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
	internal class TaskRunner : MonoBehaviour
	{
		static TaskRunner s_Instance;
		readonly List<ActionTask> m_Actions = new List<ActionTask>();

		internal static TaskRunner instance
		{
			get
			{
				if (s_Instance == null)
				{
					var go = new GameObject("NodeCanvas Task Runner");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<TaskRunner>();
				}
				return s_Instance;
			}
		}

		internal void Track(ActionTask task)
		{
			if (!m_Actions.Contains(task))
				m_Actions.Add(task);
		}

		void Update()
		{
			if (m_Actions.Count == 0)
				return;
			foreach (var task in m_Actions.ToArray())
			{
				if (!task.UpdateAction())
					m_Actions.Remove(task);
			}
		}
	}
}
