// Stand-in for UnityEngine.Physics, RaycastHit, Collision and the physics enums: queries (Raycast, RaycastAll, Linecast, OverlapSphere, OverlapBox) answer from the bounds of the enabled colliders on active objects, honouring layer masks and QueryTriggerInteraction; hits come nearest first. Rigidbody moves the bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public struct RaycastHit
	{
		Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Collider collider { get { return m_Collider; } }

		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		/// <summary>The hit body's transform when the collider belongs to a Rigidbody, else the collider's.</summary>
		public Transform transform
		{
			get
			{
				if (m_Collider == null)
					return null;
				var body = m_Collider.attachedRigidbody;
				return body != null ? body.transform : m_Collider.transform;
			}
		}
	}

	/// <summary>What OnCollisionEnter receives: the collider a moving body met (Rigidbody sends it; no Stay or Exit).</summary>
	public class Collision
	{
		public Collision() { }

		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : (collider != null ? collider.transform : null); } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// <summary>Whether queries with QueryTriggerInteraction.UseGlobal see triggers.</summary>
		public static bool queriesHitTriggers { get; set; } = true;

		// --- Raycast ----------------------------------------------------------------------

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction, null);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		/// <summary>
		/// Here the hits always come back nearest first, because Cast sorts them. Unity makes no
		/// ordering promise for RaycastAll, so code that relies on this order works only in this
		/// stub.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction, null).ToArray();
		}

		// --- Linecast ---------------------------------------------------------------------

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
		}

		// --- Overlap ----------------------------------------------------------------------

		/// <summary>Every collider whose shape touches the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var result = new List<Collider>();
			foreach (var c in Candidates(layerMask, queryTriggerInteraction))
				if (c.OverlapsSphere(position, radius))
					result.Add(c);
			return result.ToArray();
		}

		/// <summary>Every collider whose bounds touch the box (centre, half size, rotation).</summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			// The rotated box is widened to its world-axis bounds and tested against each
			// collider's bounds. This can report colliders that Unity, which tests exact shapes,
			// would not. For example, a cube of half size 1 turned 45° about y spans about ±1.41
			// in x and z here.
			var box = PhysicsMath.RotatedBoxBounds(center, halfExtents, orientation);
			var result = new List<Collider>();
			foreach (var c in Candidates(layerMask, queryTriggerInteraction))
				if (PhysicsMath.BoxesOverlap(box, c.bounds))
					result.Add(c);
			return result.ToArray();
		}

		// --- Collision pairs --------------------------------------------------------------

		static readonly HashSet<PhysicsPair> s_Ignored = new HashSet<PhysicsPair>();

		/// <summary>Makes the two colliders pass through each other (no trigger messages between them).</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null)
				return;
			var pair = new PhysicsPair(collider1, collider2);
			if (ignore) s_Ignored.Add(pair);
			else s_Ignored.Remove(pair);
		}

		internal static bool IsIgnored(Collider collider1, Collider collider2)
		{
			return s_Ignored.Count > 0 && s_Ignored.Contains(new PhysicsPair(collider1, collider2));
		}

		// --- shared -----------------------------------------------------------------------

		/// <summary>Every live collider (enabled, on an active object).</summary>
		internal static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (var c in Object.FindObjectsOfType<Collider>())
				if (c.IsLive)
					list.Add(c);
			return list;
		}

		static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction qti)
		{
			bool triggers = qti == QueryTriggerInteraction.Collide || (qti == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			foreach (var c in LiveColliders())
			{
				if (c.isTrigger && !triggers)
					continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				yield return c;
			}
		}

		/// <summary>All hits along the ray within maxDistance, one per collider, nearest first.</summary>
		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti, Func<Collider, bool> skip)
		{
			var hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if (length < 1e-9f)
				return hits;
			var dir = direction / length;
			foreach (var c in Candidates(layerMask, qti))
			{
				if (skip != null && skip(c))
					continue;
				float distance;
				Vector3 normal;
				if (c.IntersectRay(origin, dir, maxDistance, out distance, out normal))
					hits.Add(new RaycastHit(c, origin + dir * distance, normal, distance));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}

	/// <summary>An unordered pair of colliders, for ignore lists and trigger contacts.</summary>
	internal struct PhysicsPair : IEquatable<PhysicsPair>
	{
		public readonly Collider a;
		public readonly Collider b;

		public PhysicsPair(Collider x, Collider y)
		{
			if (System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(x) <= System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(y))
			{
				a = x; b = y;
			}
			else
			{
				a = y; b = x;
			}
		}

		public bool Equals(PhysicsPair other) { return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b); }
		public override bool Equals(object obj) { return obj is PhysicsPair && Equals((PhysicsPair)obj); }

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 397 ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
		}
	}

	/// <summary>Box, sphere and ray tests on world axis-aligned boxes.</summary>
	internal static class PhysicsMath
	{
		public static Vector3 ClosestPointOnBox(Bounds box, Vector3 p)
		{
			Vector3 min = box.min, max = box.max;
			return new Vector3(
				MathF.Min(MathF.Max(p.x, min.x), max.x),
				MathF.Min(MathF.Max(p.y, min.y), max.y),
				MathF.Min(MathF.Max(p.z, min.z), max.z));
		}

		public static bool BoxSphere(Bounds box, Vector3 center, float radius)
		{
			return (ClosestPointOnBox(box, center) - center).magnitude <= radius;
		}

		public static bool BoxesOverlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x
				&& amin.y <= bmax.y && amax.y >= bmin.y
				&& amin.z <= bmax.z && amax.z >= bmin.z;
		}

		public static Bounds RotatedBoxBounds(Vector3 center, Vector3 halfExtents, Quaternion rotation)
		{
			Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3(
					(i & 1) == 0 ? -halfExtents.x : halfExtents.x,
					(i & 2) == 0 ? -halfExtents.y : halfExtents.y,
					(i & 4) == 0 ? -halfExtents.z : halfExtents.z);
				var w = center + rotation * corner;
				min = new Vector3(MathF.Min(min.x, w.x), MathF.Min(min.y, w.y), MathF.Min(min.z, w.z));
				max = new Vector3(MathF.Max(max.x, w.x), MathF.Max(max.y, w.y), MathF.Max(max.z, w.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Slab test. A ray starting inside the box, or on its face, does not hit it.</summary>
		public static bool RayBox(Bounds box, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 min = box.min, max = box.max;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
				float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
				float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (MathF.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float entrySign = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					entrySign = 1f;
				}
				if (t1 > tNear)
				{
					tNear = t1;
					axis = i;
					sign = entrySign;
				}
				if (t2 < tFar)
					tFar = t2;
				if (tNear > tFar)
					return false;
			}
			if (axis < 0 || tNear <= 0f || tNear > maxDistance)
				return false;
			distance = tNear;
			// The normal from this test is always a world axis, for example (-1,0,0) for a ray
			// entering the min-x face. Unity gives the actual surface normal, which differs where
			// the tested box stands for a rotated or rounded collider.
			normal = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
			return true;
		}

		/// <summary>A ray starting inside the sphere does not hit it.</summary>
		public static bool RaySphere(Vector3 center, float radius, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			var oc = origin - center;
			float b = Vector3.Dot(oc, dir);
			float c = Vector3.Dot(oc, oc) - radius * radius;
			if (c < 0f)
				return false;
			float disc = b * b - c;
			if (disc < 0f)
				return false;
			float t = -b - MathF.Sqrt(disc);
			if (t < 0f || t > maxDistance)
				return false;
			distance = t;
			normal = (origin + dir * t - center).normalized;
			return true;
		}
	}
}
