// Stand-in for NodeCanvas.BehaviourTrees.BehaviourTree: the tree asset is not here, so the tree is the list of tasks its root sequence runs in order.
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
	public class BehaviourTree
	{
		// The root sequence: conditions must pass, actions run until they end; a failure starts it over.
		public readonly List<Task> tasks = new List<Task>();

		public BehaviourTree Add(Task task)
		{
			tasks.Add(task);
			return this;
		}

		public List<T> GetAllTasksOfType<T>() where T : Task
		{
			return tasks.OfType<T>().ToList();
		}
	}
}
