// Stand-in for UnityEngine.ParticleSystem: nothing is emitted or drawn; the system keeps its playing state, its main and emission settings (modules are structs that write back to the system, as in Unity) and the particles set on it.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant { get; set; }

			public MinMaxCurve(float constant) { this.constant = constant; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }

			public MinMaxGradient(Color color) { this.color = color; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
		}

		/// <summary>A view of the system's main settings; setting a member changes the system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public MinMaxGradient startColor
			{
				get { return m_System.m_StartColor; }
				set { m_System.m_StartColor = value; }
			}

			public int maxParticles
			{
				get { return m_System.m_MaxParticles; }
				set { m_System.m_MaxParticles = value; }
			}
		}

		/// <summary>A view of the system's emission settings; setting a member changes the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public MinMaxCurve rateOverTime
			{
				get { return m_System.m_RateOverTime; }
				set { m_System.m_RateOverTime = value; }
			}
		}

		MinMaxGradient m_StartColor = new MinMaxGradient(new Color(1f, 1f, 1f, 1f));
		int m_MaxParticles = 1000;
		MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
		Particle[] m_Particles = new Particle[0];
		bool m_Playing;
		float m_Time;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying { get { return m_Playing; } }

		public int particleCount { get { return m_Particles.Length; } }

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		/// <summary>Removes every particle.</summary>
		public void Clear()
		{
			m_Particles = new Particle[0];
			m_Time = 0f;
		}

		/// <summary>Runs the system forward by t seconds; no particles are made, so only its clock moves.</summary>
		public void Simulate(float t)
		{
			m_Time += t;
		}

		/// <summary>Copies the live particles into the array; returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			int n = System.Math.Min(particles.Length, m_Particles.Length);
			System.Array.Copy(m_Particles, particles, n);
			return n;
		}

		/// <summary>Replaces the live particles with the first size of the array (at most maxParticles).</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			int n = System.Math.Max(0, System.Math.Min(System.Math.Min(size, particles.Length), m_MaxParticles));
			var copy = new Particle[n];
			System.Array.Copy(particles, copy, n);
			m_Particles = copy;
		}
	}
}
