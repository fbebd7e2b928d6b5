// Stand-in for UnityEngine.Rigidbody and its enums: a body keeps its settings, forces change its velocity by Unity's rules, and MovePosition moves the transform. A non-kinematic body given a velocity moves by it each physics step (falling where useGravity) until it meets a collider: there it stops, at rest, and gets OnCollisionEnter; a body at rest reports sleeping. No bounce, slide, spin or push of the other collider.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2,
		ContinuousSpeculative = 3
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public class Rigidbody : Component
	{
		// The bodies that move: given a velocity, until they meet a collider.
		static readonly List<Rigidbody> s_Moving = new List<Rigidbody>();

		Vector3 m_Velocity;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				if (value != Vector3.zero && !s_Moving.Contains(this))
					s_Moving.Add(this);
			}
		}
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }

		/// <summary>A body is at rest until it is given a velocity, and again once it meets a collider.</summary>
		public bool IsSleeping()
		{
			return !s_Moving.Contains(this);
		}

		/// <summary>One physics step of every moving body (the engine's fixed step, before the trigger pass).</summary>
		internal static void Simulate()
		{
			foreach (var body in s_Moving.ToArray())
			{
				if (body == null || body.isKinematic)
					s_Moving.Remove(body);
				else if (body.gameObject.activeInHierarchy)
					body.Move(Time.fixedDeltaTime);
			}
		}

		// The step is cast from the centre of the body's colliders, as far as their box reaches along it, against the
		// solid colliders that are not the body's own; the first one met stops the body against it.
		void Move(float dt)
		{
			if (useGravity)
				m_Velocity += Physics.gravity * dt;
			var step = m_Velocity * dt;
			float length = step.magnitude;
			if (length < 1e-6f)
				return;
			var direction = step / length;
			var own = new List<Collider>();
			foreach (var c in GetComponentsInChildren<Collider>())
				if (c.IsLive && c.attachedRigidbody == this)
					own.Add(c);
			var center = transform.position;
			float reach = 0f;
			if (own.Count > 0)
			{
				var box = own[0].bounds;
				foreach (var c in own)
					box.Encapsulate(c.bounds);
				center = box.center;
				reach = Mathf.Abs(direction.x) * box.extents.x + Mathf.Abs(direction.y) * box.extents.y + Mathf.Abs(direction.z) * box.extents.z;
			}
			var hits = Physics.Cast(center, direction, length + reach, Physics.AllLayers, QueryTriggerInteraction.Ignore,
				c => own.Contains(c) || own.Exists(o => Physics.IsIgnored(o, c)));
			if (hits.Count == 0)
			{
				transform.position += step;
				return;
			}
			transform.position += direction * Mathf.Max(0f, hits[0].distance - reach);
			var collision = new Collision { collider = hits[0].collider, relativeVelocity = m_Velocity };
			m_Velocity = Vector3.zero;
			s_Moving.Remove(this);
			gameObject.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
		}

		// The body's position is its transform's.
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		/// <summary>Changes the velocity as the force would over one fixed step (kinematic bodies take no force).</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			float m = mass > 0f ? mass : 1f;
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (dt / m); break;
				case ForceMode.Acceleration: velocity += force * dt; break;
				case ForceMode.Impulse: velocity += force / m; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		/// <summary>A push away from the explosion, falling off to nothing at the radius (0: no falloff);
		/// upwardsModifier lowers the explosion point to lift the body.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			var source = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
			var offset = transform.position - source;
			float distance = offset.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius)
				return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			var direction = distance > 1e-6f ? offset / distance : Vector3.up;
			AddForce(direction * (explosionForce * scale), mode);
		}
	}
}
