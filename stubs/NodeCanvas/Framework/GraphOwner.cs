// Stand-in for NodeCanvas.Framework.GraphOwner: the component that runs a graph for its object, with the blackboard the graph's tasks use.
using UnityEngine;

namespace NodeCanvas.Framework
{
	public abstract class GraphOwner : MonoBehaviour
	{
		IBlackboard m_Blackboard;

		// The object's Blackboard unless one was set; one is added when the object has none.
		public IBlackboard blackboard
		{
			get
			{
				if (m_Blackboard == null || (m_Blackboard is Object && (Object)m_Blackboard == null))
				{
					var bb = GetComponent<Blackboard>();
					if (bb == null)
						bb = gameObject.AddComponent<Blackboard>();
					m_Blackboard = bb;
				}
				return m_Blackboard;
			}
			set { m_Blackboard = value; }
		}
	}
}
