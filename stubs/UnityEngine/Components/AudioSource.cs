// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener with their enums: nothing is heard; a source keeps its settings, Play sets isPlaying, and a clip that does not loop stops after its length (a blank clip of length 0 after the frame it started in), all in scaled game time.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public enum AudioSourceCurveType
	{
		CustomRolloff = 0,
		SpatialBlend = 1,
		ReverbZoneMix = 2,
		Spread = 3
	}

	public class AudioClip : Object
	{
		protected AudioClip() { }

		/// <summary>Length in seconds; a blank clip has 0 unless set.</summary>
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
		/// <summary>The master volume of everything heard.</summary>
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_Position;     // playback position in seconds at m_Mark
		float m_Mark;         // Time.time when m_Position was taken
		bool m_TimeSet;       // time was set while stopped: Play starts there
		AnimationCurve m_CustomRolloff;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && Finished())
				{
					m_Playing = false;
					m_Position = 0f;
				}
				return m_Playing;
			}
		}

		/// <summary>The playback position in seconds.</summary>
		public float time
		{
			get
			{
				if (!isPlaying)
					return m_Position;
				float t = m_Position + (Time.time - m_Mark) * Mathf.Abs(pitch);
				float length = clip != null ? clip.length : 0f;
				if (length > 0f)
					t = loop ? t % length : Mathf.Min(t, length);
				return t;
			}
			set
			{
				m_Position = Mathf.Max(0f, value);
				m_Mark = Time.time;
				if (!m_Playing)
					m_TimeSet = true;
			}
		}

		public void Play()
		{
			if (!m_TimeSet)
				m_Position = 0f;
			m_TimeSet = false;
			m_Mark = Time.time;
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Position = 0f;
			m_TimeSet = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			m_Position = time;
			m_Playing = false;
			m_TimeSet = true;
		}

		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
		{
			if (type == AudioSourceCurveType.CustomRolloff)
				m_CustomRolloff = curve;
		}

		bool Finished()
		{
			if (loop)
				return false;
			float length = clip != null ? clip.length : 0f;
			float elapsed = Time.time - m_Mark;
			if (length <= 0f)
				return elapsed > 0f;
			return m_Position + elapsed * Mathf.Abs(pitch) >= length;
		}
	}
}
