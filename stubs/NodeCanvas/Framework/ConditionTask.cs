// Stand-in for NodeCanvas.Framework.ConditionTask and ConditionTask<T>: OnInit once, then OnCheck answers each time the graph asks (turned round when inverted).
using UnityEngine;

namespace NodeCanvas.Framework
{
	public abstract class ConditionTask : Task
	{
		protected virtual bool OnCheck() { return true; }

		// The graph's "not": the condition passes when OnCheck fails.
		public bool invert { get; set; }

		// ---- driver side (the stand-in's own) ----

		// Asks the condition as a graph node does: OnInit the first time, then OnCheck.
		public bool CheckCondition(Component agent, IBlackboard blackboard = null)
		{
			SetOwner(agent, blackboard);
			if (!Initialize())
				return false;
			return invert ? !OnCheck() : OnCheck();
		}
	}

	// A condition whose agent is the owner's component of type T.
	public abstract class ConditionTask<T> : ConditionTask where T : Component
	{
		public new T agent { get { return AgentAs<T>(); } }
	}
}
