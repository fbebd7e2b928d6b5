// Stand-in for the A* Pathfinding Project's AIPath: asks its Seeker for a path to its target now and then, and each frame moves and turns its transform along the path at speed and rotationSpeed.
using Pathfinding;
using UnityEngine;

public class AIPath : MonoBehaviour
{
	// Units per second, and degrees per second when turning.
	public float speed = 3f;
	public float rotationSpeed = 360f;
	public bool canMove = true;
	public bool canSearch = true;
	// Seconds between searches for a path to the target.
	public float repathRate = 0.5f;
	// How close to the end of the path counts as reached.
	public float endReachedDistance = 0.2f;
	public Transform target;

	protected Pathfinding.Seeker seeker;
	protected float lastRepath = -9999f;
	protected bool canSearchAgain = true;
	protected Path path;

	int m_Waypoint;
	bool m_TargetReached;

	public bool TargetReached { get { return m_TargetReached; } }

	protected virtual void Awake()
	{
		seeker = GetComponent<Pathfinding.Seeker>();
		if (seeker == null)
			seeker = gameObject.AddComponent<Seeker>();
		seeker.pathCallback += OnPathComplete;
	}

	protected virtual void OnDestroy()
	{
		if (seeker != null)
			seeker.pathCallback -= OnPathComplete;
	}

	protected virtual void Update()
	{
		if (canSearch && canSearchAgain && target != null && Time.time - lastRepath >= repathRate)
			SearchPath();
		MovementUpdate(Time.deltaTime);
	}

	public virtual Vector3 GetFeetPosition()
	{
		return transform.position;
	}

	// Asks the seeker for a path from the feet to the target.
	public virtual void SearchPath()
	{
		if (target == null)
			return;
		lastRepath = Time.time;
		canSearchAgain = false;
		seeker.StartPath(GetFeetPosition(), target.position);
	}

	public virtual void OnPathComplete(Path p)
	{
		canSearchAgain = true;
		if (p.error)
			return;
		path = p;
		m_Waypoint = 0;
		m_TargetReached = false;
	}

	// Called once when the end of a path is reached.
	public virtual void OnTargetReached() { }

	protected virtual void MovementUpdate(float deltaTime)
	{
		if (!canMove || path == null || path.vectorPath.Count == 0 || m_TargetReached)
			return;
		var points = path.vectorPath;
		var pos = transform.position;
		float step = speed * deltaTime;
		Vector3 dir = Vector3.zero;
		while (m_Waypoint < points.Count)
		{
			var to = points[m_Waypoint] - pos;
			float dist = to.magnitude;
			if (dist <= step)
			{
				pos = points[m_Waypoint];
				step -= dist;
				if (dist > 0.0001f)
					dir = to;
				m_Waypoint++;
				continue;
			}
			pos += to / dist * step;
			dir = to;
			break;
		}
		transform.position = pos;

		dir.y = 0f;
		if (dir.sqrMagnitude > 0.0001f)
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), rotationSpeed * deltaTime);

		if (Vector3.Distance(pos, points[points.Count - 1]) <= endReachedDistance)
		{
			m_TargetReached = true;
			OnTargetReached();
		}
	}
}
