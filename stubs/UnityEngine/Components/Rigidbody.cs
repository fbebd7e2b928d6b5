// Stand-in for UnityEngine.Rigidbody and its enums: no body is simulated; a body keeps its settings, forces change its velocity by Unity's rules (a body at rest reports sleeping), and MovePosition moves the transform.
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
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }

		/// <summary>Nothing moves bodies here, so every body is at rest.</summary>
		public bool IsSleeping()
		{
			return true;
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
