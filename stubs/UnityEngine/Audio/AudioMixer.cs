// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: a mixer keeps the exposed parameters set on it; a group names its mixer.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

		protected AudioMixer() { }

		internal static AudioMixer CreateBlank(string name)
		{
			var mixer = new AudioMixer();
			mixer.name = name;
			return mixer;
		}

		public bool SetFloat(string name, float value)
		{
			m_Values[name] = value;
			return true;
		}

		/// <summary>The value set for that exposed parameter; false and 0 while none was set.</summary>
		public bool GetFloat(string name, out float value)
		{
			return m_Values.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object
	{
		AudioMixer m_Mixer;

		protected AudioMixerGroup() { }

		/// <summary>The mixer this group belongs to; a blank one of the group's name if none was set.</summary>
		public AudioMixer audioMixer
		{
			get
			{
				if (m_Mixer == null)
					m_Mixer = AudioMixer.CreateBlank(name);
				return m_Mixer;
			}
			set { m_Mixer = value; }
		}
	}
}
