// Stand-in for UnityEngine.Animator and its kin (AnimatorStateInfo, AnimatorControllerParameter, RuntimeAnimatorController, AnimationClip, AnimationEvent, AnimatorUpdateMode, StateMachineBehaviour): no clip is sampled; the animator keeps its parameters, layer weights and the state each layer was told to play (or an integer parameter's transition leads to, or the base layer's locomotion blend picks from float parameters), and Update (run by the player loop after the scripts' Update) advances that state's time and raises the events of its clip that it passes (a looping clip's again on each loop).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; } = "";
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	/// <summary>What a layer is playing: the state's name, its tag and how far it has run.</summary>
	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal string m_Tag;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal float m_Speed;

		/// <summary>Whole loops plus the fraction of the current one.</summary>
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }

		public bool IsName(string name)
		{
			return name == m_Name;
		}

		public bool IsTag(string tag)
		{
			return !string.IsNullOrEmpty(m_Tag) && tag == m_Tag;
		}
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }

		/// <summary>Length in seconds; a blank clip has 0 unless set.</summary>
		public float length { get; set; }

		/// <summary>Whether the clip starts over at its end (the clip's loop setting, set by the host).</summary>
		public bool isLooping { get; set; }

		/// <summary>The events the clip raises on its animator's object as its time passes them.</summary>
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class AnimationEvent
	{
		public AnimationEvent() { }

		/// <summary>Seconds into the clip.</summary>
		public float time { get; set; }
		/// <summary>The method called on each MonoBehaviour of the animator's object (with this event when it takes one).</summary>
		public string functionName { get; set; } = "";
		public Object objectReferenceParameter { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController() { }

		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

		/// <summary>The stand-in's own: the tag of each state by name, which GetCurrentAnimatorStateInfo reports.</summary>
		public Dictionary<string, string> stateTags { get; } = new Dictionary<string, string>();

		/// <summary>The stand-in's own: the clip each state plays by state name (else the clip of the state's own name),
		/// and the float parameter that multiplies a state's speed.</summary>
		public Dictionary<string, string> stateClips { get; } = new Dictionary<string, string>();
		public Dictionary<string, string> stateSpeedParameters { get; } = new Dictionary<string, string>();

		/// <summary>The stand-in's own: the state its transition goes to when an integer parameter takes a value
		/// (key "State=4"), played on the base layer.</summary>
		public Dictionary<string, string> integerStates { get; } = new Dictionary<string, string>();

		/// <summary>The stand-in's own: the base layer's locomotion blend, a state per threshold of the length of two float
		/// parameters' vector (key "Speed,SpeedX>0.1": played while that length is above 0.1; the highest threshold passed
		/// wins, none passed plays no state). It holds the base layer while that plays no other state or its other state's
		/// clip, not looping, has run out.</summary>
		public Dictionary<string, string> blendStates { get; } = new Dictionary<string, string>();
	}

	/// <summary>A script an Animator state runs. The stand-in's Animator has no state machine and calls none of these.</summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		class Layer
		{
			public string name;
			public float weight;
			public string state = "";
			public float time;
			public bool started;
		}

		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		readonly List<Layer> m_Layers = new List<Layer> { new Layer { name = "Base Layer", weight = 1f } };

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }

		/// <summary>A blank controller (no clips) until one is set.</summary>
		public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

		public void SetInteger(string name, int value)
		{
			string state;
			if (GetInteger(name) != value && runtimeAnimatorController != null && runtimeAnimatorController.integerStates.TryGetValue(name + "=" + value, out state))
				Play(state, 0);
			m_Ints[name] = value;
		}
		public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }

		public void SetBool(string name, bool value) { m_Bools[name] = value; }

		/// <summary>A bool's value; for a trigger, whether it is set (as in Unity).</summary>
		public bool GetBool(string name)
		{
			bool v;
			if (m_Bools.TryGetValue(name, out v)) return v;
			return m_Triggers.Contains(name);
		}

		/// <summary>Sets the trigger; with no state machine to consume it, it stays set until ResetTrigger.</summary>
		public void SetTrigger(string name) { m_Triggers.Add(name); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }

		/// <summary>Each parameter set on this animator so far, with its current value as default.</summary>
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				var list = new List<AnimatorControllerParameter>();
				foreach (var p in m_Floats) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Float, defaultFloat = p.Value });
				foreach (var p in m_Ints) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Int, defaultInt = p.Value });
				foreach (var p in m_Bools) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Bool, defaultBool = p.Value });
				foreach (var t in m_Triggers)
					if (!m_Bools.ContainsKey(t))
						list.Add(new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger });
				return list.ToArray();
			}
		}

		public int layerCount { get { return m_Layers.Count; } }

		/// <summary>The layer's index; a name not seen before becomes a new layer of weight 0.</summary>
		public int GetLayerIndex(string layerName)
		{
			for (int i = 0; i < m_Layers.Count; i++)
				if (m_Layers[i].name == layerName)
					return i;
			m_Layers.Add(new Layer { name = layerName, weight = 0f });
			return m_Layers.Count - 1;
		}

		public float GetLayerWeight(int layerIndex)
		{
			return layerIndex >= 0 && layerIndex < m_Layers.Count ? m_Layers[layerIndex].weight : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			if (layerIndex >= 0 && layerIndex < m_Layers.Count)
				m_Layers[layerIndex].weight = layerIndex == 0 ? 1f : weight;
		}

		/// <summary>Starts the named state on the layer (-1 or none: the base layer) from the given normalized time.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			var l = m_Layers[layer >= 0 && layer < m_Layers.Count ? layer : 0];
			l.state = stateName;
			l.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * ClipLength(stateName);
			// An event at the time it starts from is raised by the first update.
			l.started = true;
		}

		/// <summary>Goes to the named state at once; there is no blend to show.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1)
		{
			Play(stateName, layer, 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var l = m_Layers[layerIndex >= 0 && layerIndex < m_Layers.Count ? layerIndex : 0];
			float length = ClipLength(l.state);
			string tag = null;
			if (runtimeAnimatorController != null)
				runtimeAnimatorController.stateTags.TryGetValue(l.state, out tag);
			return new AnimatorStateInfo
			{
				m_Name = l.state,
				m_Tag = tag,
				m_Length = length,
				m_Speed = speed,
				m_NormalizedTime = length > 0f ? l.time / length : l.time
			};
		}

		/// <summary>Picks the base layer's locomotion state, then advances every layer's state by deltaTime times speed (and
		/// its speed parameter), raising the events of the state's clip that the time passes: once for a clip's run, on each
		/// loop for a looping clip.</summary>
		public void Update(float deltaTime)
		{
			Blend();
			foreach (var l in m_Layers.ToArray())
			{
				float from = l.time;
				bool started = l.started;
				l.started = false;
				string state = l.state;
				string parameter;
				float multiplier = runtimeAnimatorController != null && runtimeAnimatorController.stateSpeedParameters.TryGetValue(state, out parameter) ? GetFloat(parameter) : 1f;
				l.time += deltaTime * speed * multiplier;
				var clip = Clip(state);
				if (clip == null || clip.events == null)
					continue;
				float length = clip.isLooping && clip.length > 0f ? clip.length : 0f;
				int last = length > 0f ? (int)(l.time / length) : 0;
				for (int loop = length > 0f ? (int)(from / length) : 0; loop <= last; loop++)
					foreach (var e in clip.events)
					{
						float at = loop * length + e.time;
						if ((at > from || started && at == from) && at <= l.time && l.state == state && isActiveAndEnabled)
							gameObject.SendMessage(e.functionName, e, SendMessageOptions.RequireReceiver);
					}
			}
		}

		// The base layer's locomotion: the blend state the float parameters pick, while the layer plays no other state
		// (or a clip that has run out).
		void Blend()
		{
			var c = runtimeAnimatorController;
			var l = m_Layers[0];
			if (c == null || c.blendStates.Count == 0)
				return;
			var clip = Clip(l.state);
			if (l.state != "" && !c.blendStates.ContainsValue(l.state) && (clip != null && clip.isLooping || l.time < ClipLength(l.state)))
				return;
			string chosen = "";
			float passed = float.NegativeInfinity;
			foreach (var entry in c.blendStates)
			{
				var key = entry.Key.Split('>');
				var names = key[0].Split(',');
				float threshold = float.Parse(key[1], System.Globalization.CultureInfo.InvariantCulture);
				if (new Vector2(GetFloat(names[0]), GetFloat(names[1])).magnitude > threshold && threshold > passed)
				{
					chosen = entry.Value;
					passed = threshold;
				}
			}
			if (chosen != l.state)
				Play(chosen, 0);
		}

		/// <summary>Stops playback: every layer goes back to no state.</summary>
		public void Stop()
		{
			foreach (var l in m_Layers)
			{
				l.state = "";
				l.time = 0f;
			}
		}

		// The length of the state's clip, else 1 second.
		float ClipLength(string stateName)
		{
			var clip = Clip(stateName);
			return clip != null && clip.length > 0f ? clip.length : 1f;
		}

		// The controller's clip the state plays.
		AnimationClip Clip(string stateName)
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.animationClips == null || string.IsNullOrEmpty(stateName))
				return null;
			string name;
			if (!runtimeAnimatorController.stateClips.TryGetValue(stateName, out name))
				name = stateName;
			foreach (var clip in runtimeAnimatorController.animationClips)
				if (clip != null && clip.name == name)
					return clip;
			return null;
		}
	}

	public class AnimationState
	{
		internal float m_StartTime;
		internal bool m_Playing;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;

		/// <summary>The clip's length in seconds, 0 without a clip.</summary>
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// <summary>The legacy animation player: Play starts a named clip, which plays for its length divided by its speed (in scaled time).</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> States = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }

		/// <summary>The state of the clip of that name; the stand-in makes one for any name.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!States.TryGetValue(name, out state))
				{
					state = new AnimationState { name = name };
					if (clip != null && clip.name == name)
						state.clip = clip;
					States[name] = state;
				}
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			this[newName].clip = clip;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			foreach (var s in States.Values)
				s.m_Playing = false;
			var state = this[animation];
			state.m_Playing = true;
			state.m_StartTime = Time.time;
			return true;
		}

		/// <summary>True while a started clip has not yet run its length at its speed.</summary>
		public bool isPlaying
		{
			get
			{
				foreach (var s in States.Values)
				{
					if (!s.m_Playing)
						continue;
					float duration = s.speed != 0f ? s.length / Mathf.Abs(s.speed) : float.PositiveInfinity;
					if (Time.time - s.m_StartTime < duration)
						return true;
					s.m_Playing = false;
				}
				return false;
			}
		}
	}
}
