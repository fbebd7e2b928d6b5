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

		// The root sequence's dynamic option (NodeCanvas's Sequencer): while an action runs, the conditions before it are
		// checked again each frame, and one that fails stops the action and starts the sequence over.
		public bool dynamic;

		public BehaviourTree Add(Task task)
		{
			tasks.Add(task);
			return this;
		}

		// A copy with its own tasks (and their parameters), as each owner runs its own instance of a tree
		// asset: tasks keep per-owner state (agent, blackboard, running coroutines).
		public BehaviourTree Instance()
		{
			var copy = new BehaviourTree { dynamic = dynamic };
			foreach (var task in tasks)
				copy.tasks.Add(task == null ? null : task.Copy());
			return copy;
		}

		public List<T> GetAllTasksOfType<T>() where T : Task
		{
			return tasks.OfType<T>().ToList();
		}
	}
}
