// Stand-in for UnityEngine.CharacterController, CollisionFlags and ControllerColliderHit: Move moves the transform, stopped sideways by the bounds of solid colliders it would newly enter (sliding along one axis when it can) and standing on the ground found below (stepping up to stepOffset); it reports what it touched with OnControllerColliderHit.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		CollidedSides = 1,
		Above = 2,
		CollidedAbove = 2,
		Below = 4,
		CollidedBelow = 4
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class CharacterController : Collider
	{
		float m_FallSpeed;

		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; } = Vector3.zero;
		public float skinWidth { get; set; } = 0.08f;
		public float stepOffset { get; set; } = 0.3f;
		public float slopeLimit { get; set; } = 45f;

		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		float WorldRadius
		{
			get
			{
				var s = transform.lossyScale;
				return radius * System.MathF.Max(System.MathF.Abs(s.x), System.MathF.Abs(s.z));
			}
		}

		float WorldHeight
		{
			get { return System.MathF.Max(height * System.MathF.Abs(transform.lossyScale.y), 2f * WorldRadius); }
		}

		// From the transform's position to the capsule's centre.
		Vector3 CenterOffset
		{
			get { return transform.TransformPoint(center) - transform.position; }
		}

		/// <summary>The upright capsule's box.</summary>
		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				return new Bounds(transform.position + CenterOffset, new Vector3(2f * r, WorldHeight, 2f * r));
			}
		}

		/// <summary>Moves by motion; answers which sides touched something.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled || !gameObject.activeInHierarchy)
				return CollisionFlags.None;

			var start = transform.position;
			var pos = start;
			var flags = CollisionFlags.None;
			var touched = new List<KeyValuePair<Collider, Vector3>>();
			var solids = Solids();

			// Sideways, blocked by solids the capsule would newly enter.
			var horizontal = new Vector3(motion.x, 0f, motion.z);
			if (horizontal.magnitude > 1e-7f)
			{
				var blocker = FirstBlocker(solids, pos, pos + horizontal);
				if (blocker == null)
				{
					pos += horizontal;
				}
				else
				{
					flags |= CollisionFlags.Sides;
					touched.Add(new KeyValuePair<Collider, Vector3>(blocker, blocker.ClosestPointOnBounds(pos + CenterOffset)));
					var alongX = new Vector3(motion.x, 0f, 0f);
					var alongZ = new Vector3(0f, 0f, motion.z);
					if (System.MathF.Abs(motion.x) > 1e-7f && FirstBlocker(solids, pos, pos + alongX) == null)
						pos += alongX;
					else if (System.MathF.Abs(motion.z) > 1e-7f && FirstBlocker(solids, pos, pos + alongZ) == null)
						pos += alongZ;
				}
			}

			// Up, blocked by a ceiling; down, onto the ground.
			if (motion.y > 0f)
			{
				var up = new Vector3(0f, motion.y, 0f);
				var blocker = FirstBlocker(solids, pos, pos + up);
				if (blocker == null)
					pos += up;
				else
				{
					flags |= CollisionFlags.Above;
					touched.Add(new KeyValuePair<Collider, Vector3>(blocker, blocker.ClosestPointOnBounds(pos + CenterOffset)));
				}
			}
			else
			{
				float drop = -motion.y;
				float bottomY = pos.y + CenterOffset.y - WorldHeight * 0.5f;
				// Probing from the capsule's centre finds the ground even when the capsule has sunk
				// into it, and lifts it out, as Unity's controller does.
				var probeFrom = pos + CenterOffset;
				float probeLength = probeFrom.y - bottomY + drop + skinWidth;
				var hits = Physics.Cast(probeFrom, Vector3.down, probeLength, Physics.AllLayers, QueryTriggerInteraction.Ignore, IsOwnOrIgnored);
				if (hits.Count > 0 && bottomY - drop <= hits[0].point.y + skinWidth)
				{
					pos.y += hits[0].point.y - bottomY;
					flags |= CollisionFlags.Below;
					touched.Add(new KeyValuePair<Collider, Vector3>(hits[0].collider, hits[0].point));
				}
				else
				{
					pos.y -= drop;
				}
			}

			transform.position = pos;
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;

			var moved = pos - start;
			foreach (var t in touched)
			{
				var hit = new ControllerColliderHit
				{
					controller = this,
					collider = t.Key,
					point = t.Value,
					normal = (pos + CenterOffset - t.Value).normalized,
					moveDirection = motion.normalized,
					moveLength = moved.magnitude
				};
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}

		/// <summary>Moves at speed (units per second) along the ground, falling with gravity when not grounded; answers isGrounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			m_FallSpeed = isGrounded ? 0f : m_FallSpeed + Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, System.MathF.Min(m_FallSpeed * dt, 0f) - (isGrounded ? skinWidth : 0f), speed.z * dt));
			return isGrounded;
		}

		bool IsOwnOrIgnored(Collider c)
		{
			return c.transform == transform || c.transform.IsChildOf(transform) || Physics.IsIgnored(this, c);
		}

		// The solid colliders the capsule can bump into.
		List<Collider> Solids()
		{
			var list = new List<Collider>();
			foreach (var c in Physics.LiveColliders())
				if (!c.isTrigger && !IsOwnOrIgnored(c))
					list.Add(c);
			return list;
		}

		// The capsule's box at a transform position, from stepOffset above its bottom (so ground and low steps do not block).
		Bounds BodyBox(Vector3 position)
		{
			float r = WorldRadius - 0.005f;
			float h = WorldHeight - stepOffset - 0.01f;
			var c = position + CenterOffset + new Vector3(0f, stepOffset * 0.5f, 0f);
			return new Bounds(c, new Vector3(2f * r, System.MathF.Max(h, 0.01f), 2f * r));
		}

		// The first solid overlapping the capsule at 'to' that did not overlap it at 'from'.
		Collider FirstBlocker(List<Collider> solids, Vector3 from, Vector3 to)
		{
			var now = BodyBox(from);
			var next = BodyBox(to);
			foreach (var c in solids)
			{
				var b = c.bounds;
				if (PhysicsMath.BoxesOverlap(next, b) && !PhysicsMath.BoxesOverlap(now, b))
					return c;
			}
			return null;
		}
	}
}
