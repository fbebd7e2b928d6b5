// Stand-in for the A* Pathfinding Project's AstarPath: the scene's path service. It has no graphs to search: paths are straight lines, computed on the next update after they are asked for.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	static AstarPath s_Active;

	struct Request
	{
		public Path path;
		public Pathfinding.Seeker seeker;
	}

	List<Request> m_Queue = new List<Request>();

	public AstarData data = new AstarData();

	public bool isScanning { get { return false; } }

	// The scene's AstarPath; one is made (kept across scenes) when the scene has none.
	public static AstarPath active
	{
		get
		{
			if (s_Active == null)
			{
				s_Active = FindObjectOfType<AstarPath>();
				if (s_Active == null)
				{
					var go = new GameObject("AstarPath");
					DontDestroyOnLoad(go);
					s_Active = go.AddComponent<AstarPath>();
				}
			}
			return s_Active;
		}
	}

	void Awake()
	{
		if (s_Active == null)
			s_Active = this;
	}

	void OnDestroy()
	{
		if (s_Active == this)
			s_Active = null;
	}

	public static void StartPath(Path path, bool pushToFront = false)
	{
		Enqueue(path, null);
	}

	internal static void Enqueue(Path path, Pathfinding.Seeker seeker)
	{
		active.m_Queue.Add(new Request { path = path, seeker = seeker });
	}

	void Update()
	{
		if (m_Queue.Count == 0)
			return;
		var requests = m_Queue;
		m_Queue = new List<Request>();
		foreach (var r in requests)
		{
			r.path.Compute();
			if (r.seeker != null)
				r.seeker.OnPathComplete(r.path);
			if (r.path.callback != null)
				r.path.callback(r.path);
		}
	}

	// Every point is walkable here: the nearest point is the point itself.
	public NNInfo GetNearest(Vector3 position)
	{
		return new NNInfo { node = new GraphNode { position = position }, position = position };
	}

	// No graph to change.
	public void UpdateGraphs(GraphUpdateObject ob) { }

	// No graph to scan: done at once.
	public IEnumerable<Progress> ScanAsync(NavGraph graph)
	{
		yield return new Progress(1f);
	}
}
