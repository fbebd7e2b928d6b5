// Stand-in for the A* Pathfinding Project's Seeker: asks AstarPath for paths and answers through the path's callback and its own pathCallback on a later frame.
using UnityEngine;

namespace Pathfinding
{
	public class Seeker : MonoBehaviour
	{
		// Bit mask of the graphs to search and of the node tags that may be walked on.
		public int graphMask = -1;
		public int traversableTags = -1;

		// Called with every path this seeker computes (AIPath follows them).
		public OnPathDelegate pathCallback;

		Path m_Path;

		// The path asked for last (it may still be computing).
		public Path GetCurrentPath()
		{
			return m_Path;
		}

		public Path StartPath(Vector3 start, Vector3 end)
		{
			return StartPath(start, end, null);
		}

		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			return StartPath(ABPath.Construct(start, end), callback);
		}

		public Path StartPath(Path p, OnPathDelegate callback = null)
		{
			if (callback != null)
				p.callback = callback;
			m_Path = p;
			AstarPath.Enqueue(p, this);
			return p;
		}

		public MultiTargetPath StartMultiTargetPath(Vector3 start, Vector3[] endPoints, bool pathsForAll, OnPathDelegate callback = null, int graphMask = -1)
		{
			var p = MultiTargetPath.Construct(start, endPoints, callback);
			p.pathsForAll = pathsForAll;
			p.nnConstraint.graphMask = graphMask;
			StartPath(p);
			return p;
		}

		internal void OnPathComplete(Path p)
		{
			if (this == null)
				return;
			if (pathCallback != null)
				pathCallback(p);
		}
	}
}

// src names the seeker both as Pathfinding.Seeker and, without the namespace, as Seeker: this is the one to add to objects.
public class Seeker : Pathfinding.Seeker { }
