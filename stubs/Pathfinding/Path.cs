// Stand-in for the A* Pathfinding Project's path types (Path, ABPath, XPath, RandomPath, FleePath, MultiTargetPath, OnPathDelegate): no graph is here, so every path is a straight line with a point about each unit.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	// A point of a computed path.
	public class GraphNode
	{
		public Vector3 position;
	}

	// A node as a search visits it.
	public class PathNode
	{
		public GraphNode node;
	}

	public class NNConstraint
	{
		public int graphMask = -1;
	}

	public struct NNInfo
	{
		public GraphNode node;
		public Vector3 position;
	}

	public abstract class Path
	{
		public OnPathDelegate callback;
		// The points to walk, start first.
		public List<Vector3> vectorPath = new List<Vector3>();
		// One node per point of vectorPath.
		public List<GraphNode> path = new List<GraphNode>();
		public bool error;
		public bool isDone { get; internal set; }
		public NNConstraint nnConstraint = new NNConstraint();

		internal abstract Vector3 start { get; }
		internal abstract Vector3 end { get; }

		public float GetTotalLength()
		{
			float total = 0f;
			for (int i = 1; i < vectorPath.Count; i++)
				total += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
			return total;
		}

		// Fills the path with the straight line from start to end.
		internal void Compute()
		{
			var a = start;
			var b = end;
			vectorPath.Clear();
			path.Clear();
			int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(a, b)));
			for (int i = 0; i <= steps; i++)
			{
				var p = Vector3.Lerp(a, b, (float)i / steps);
				vectorPath.Add(p);
				path.Add(new GraphNode { position = p });
			}
			error = false;
			isDone = true;
		}
	}

	public class ABPath : Path
	{
		public Vector3 startPoint;
		public Vector3 endPoint;

		internal override Vector3 start { get { return startPoint; } }
		internal override Vector3 end { get { return endPoint; } }

		public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
		{
			return new ABPath { startPoint = start, endPoint = end, callback = callback };
		}
	}

	// A path whose search ends where its endingCondition says; the straight line ends at endPoint.
	public class XPath : ABPath
	{
		public ABPathEndingCondition endingCondition;

		public new static XPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
		{
			return new XPath { startPoint = start, endPoint = end, callback = callback };
		}
	}

	// A wander of about searchLength/1000 units (plus up to spread/1000), toward aim when aimStrength is above 0, else any way.
	public class RandomPath : ABPath
	{
		public int searchLength;
		public int spread = 5000;
		public float aimStrength;
		public Vector3 aim;
		Vector3? m_End;

		internal override Vector3 end
		{
			get
			{
				if (m_End == null)
					m_End = startPoint + Direction() * (searchLength + Random.Range(0, Mathf.Max(0, spread) + 1)) / 1000f;
				return m_End.Value;
			}
		}

		internal virtual Vector3 Direction()
		{
			Vector3 dir = aim - startPoint;
			dir.y = 0f;
			if (aimStrength > 0f && dir.sqrMagnitude > 0.0001f)
				return dir.normalized;
			float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
			return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
		}

		public static RandomPath Construct(Vector3 start, int length, OnPathDelegate callback = null)
		{
			return new RandomPath { startPoint = start, endPoint = start, searchLength = length, callback = callback };
		}
	}

	// A run of about searchLength/1000 units away from the point to avoid.
	public class FleePath : RandomPath
	{
		public Vector3 avoid;

		internal override Vector3 Direction()
		{
			Vector3 dir = startPoint - avoid;
			dir.y = 0f;
			if (dir.sqrMagnitude > 0.0001f)
				return dir.normalized;
			return base.Direction();
		}

		public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback = null)
		{
			return new FleePath { startPoint = start, endPoint = start, avoid = avoid, searchLength = searchLength, spread = 0, callback = callback };
		}
	}

	// A path to the nearest of several targets.
	public class MultiTargetPath : ABPath
	{
		public Vector3[] targetPoints;
		public bool pathsForAll;

		internal override Vector3 end
		{
			get
			{
				if (targetPoints == null || targetPoints.Length == 0)
					return startPoint;
				Vector3 best = targetPoints[0];
				foreach (var t in targetPoints)
					if (Vector3.Distance(startPoint, t) < Vector3.Distance(startPoint, best))
						best = t;
				return best;
			}
		}

		public static MultiTargetPath Construct(Vector3 start, Vector3[] targets, OnPathDelegate callback = null)
		{
			return new MultiTargetPath { startPoint = start, endPoint = start, targetPoints = targets, callback = callback };
		}
	}

	// Says when a search may stop at a node; the game overrides TargetFound.
	public class ABPathEndingCondition
	{
		protected ABPath abPath;

		public ABPathEndingCondition(ABPath p)
		{
			abPath = p;
		}

		public virtual bool TargetFound(PathNode node)
		{
			return node != null && node.node != null && Vector3.Distance(node.node.position, abPath.endPoint) < 0.01f;
		}
	}
}
