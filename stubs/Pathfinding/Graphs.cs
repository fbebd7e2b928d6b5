// Stand-in for the A* Pathfinding Project's graph data (AstarData, NavGraph, Progress, GraphUpdateObject): placeholders, nothing is searched.
using UnityEngine;

namespace Pathfinding
{
	public class NavGraph
	{
		public uint graphIndex;
	}

	public class AstarData
	{
		// Five empty graphs, for the graph indices a scene's settings name.
		public NavGraph[] graphs = { new NavGraph { graphIndex = 0 }, new NavGraph { graphIndex = 1 }, new NavGraph { graphIndex = 2 }, new NavGraph { graphIndex = 3 }, new NavGraph { graphIndex = 4 } };
	}

	public struct Progress
	{
		public readonly float progress;
		public Progress(float progress) { this.progress = progress; }
	}

	// The area to update in the graphs.
	public class GraphUpdateObject
	{
		public Bounds bounds;
		public bool updatePhysics = true;
		public NNConstraint nnConstraint = new NNConstraint();

		public GraphUpdateObject(Bounds b)
		{
			bounds = b;
		}
	}
}
