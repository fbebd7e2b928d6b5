// Stand-in for UnityEngine.Collider and its shapes (BoxCollider, SphereCollider, CapsuleCollider, MeshCollider): each gives a world bounds box from its transform (position, rotation, lossyScale) and its own size, center and radius; physics queries and triggers are answered from these.
namespace UnityEngine
{
	public class Collider : Component
	{
		static Collider()
		{
			PhysicsTriggers.Hook();
		}

		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>The world axis-aligned box around the collider's shape.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>The point of the bounds box nearest to position (position itself when inside).</summary>
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return PhysicsMath.ClosestPointOnBox(bounds, position);
		}

		/// <summary>The point of the collider nearest to position (position itself when inside); the box
		/// for every shape but the sphere.</summary>
		public virtual Vector3 ClosestPoint(Vector3 position)
		{
			return ClosestPointOnBounds(position);
		}

		/// <summary>Casts the ray against this collider alone.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float distance;
			Vector3 normal;
			if (!IntersectRay(ray.origin, ray.direction.normalized, maxDistance, out distance, out normal))
				return false;
			hitInfo = new RaycastHit(this, ray.origin + ray.direction.normalized * distance, normal, distance);
			return true;
		}

		/// <summary>Enabled and on an active object: seen by queries and triggers.</summary>
		internal bool IsLive
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>Where a ray (unit direction) from outside enters the shape; a ray that starts
		/// inside (or on its face) hits nothing, as in Unity.</summary>
		internal virtual bool IntersectRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			return PhysicsMath.RayBox(bounds, origin, direction, maxDistance, out distance, out normal);
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius)
		{
			return PhysicsMath.BoxSphere(bounds, center, radius);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return BoundsUtility.TransformBounds(transform, new Bounds(center, size)); }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				var s = transform.lossyScale;
				return radius * System.MathF.Max(System.MathF.Abs(s.x), System.MathF.Max(System.MathF.Abs(s.y), System.MathF.Abs(s.z)));
			}
		}

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				return new Bounds(WorldCenter, new Vector3(2f * r, 2f * r, 2f * r));
			}
		}

		public override Vector3 ClosestPoint(Vector3 position)
		{
			var c = WorldCenter;
			var d = position - c;
			float r = WorldRadius;
			return d.magnitude <= r ? position : c + d.normalized * r;
		}

		internal override bool IntersectRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			return PhysicsMath.RaySphere(WorldCenter, WorldRadius, origin, direction, maxDistance, out distance, out normal);
		}

		internal override bool OverlapsSphere(Vector3 c, float r)
		{
			return (c - WorldCenter).magnitude <= r + WorldRadius;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>The axis the capsule runs along: 0 x, 1 y, 2 z.</summary>
		public int direction { get; set; } = 1;

		public override Bounds bounds
		{
			get
			{
				float h = System.MathF.Max(height, 2f * radius);
				var size = new Vector3(2f * radius, 2f * radius, 2f * radius);
				if (direction == 0) size = new Vector3(h, size.y, size.z);
				else if (direction == 2) size = new Vector3(size.x, size.y, h);
				else size = new Vector3(size.x, h, size.z);
				return BoundsUtility.TransformBounds(transform, new Bounds(center, size));
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		/// <summary>The box around the mesh (this collider's, else the MeshFilter's); a unit box at the
		/// transform while there is none.</summary>
		public override Bounds bounds
		{
			get
			{
				var mesh = sharedMesh;
				if (mesh == null)
				{
					var filter = GetComponent<MeshFilter>();
					if (filter != null)
						mesh = filter.sharedMesh;
				}
				if (mesh != null && mesh.hasVertices)
					return BoundsUtility.TransformBounds(transform, mesh.bounds);
				return BoundsUtility.TransformBounds(transform, new Bounds(Vector3.zero, Vector3.one));
			}
		}
	}
}
