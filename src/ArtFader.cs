using UnityEngine;

/// <summary>
/// Base of the art fade components. A fade runs on a timeline of fadeInTime (opacity 0 to 1),
/// fadeRemainTime (held at 1) and fadeOutTime (1 to 0); subclasses turn the opacity into a light
/// intensity, a material value, an alpha, a scale... in ProcessAllFades.
/// Enabling the component plays the whole timeline once from the start. FadeIn(false) fades in
/// and holds until FadeOut is called. When the timeline ends, triggerEvent runs.
/// </summary>
public abstract class ArtFader : MonoBehaviour
{
	/// <summary>
	/// Phases in timeline order, so "state &lt;= FadeRemain" means fading in or holding.
	/// </summary>
	public enum FadeState
	{
		FadeIn,
		FadeRemain,
		FadeOut,
		FadeComplete,
	}

	/// <summary>
	/// What happens once the timeline has ended.
	/// </summary>
	public enum TriggerEvent
	{
		None,
		DisableObject,
	}

	public float fadeInTime = 1f;
	public float fadeRemainTime = 1f;
	public float fadeOutTime = 1f;
	/// <summary>
	/// Counts real time instead of scaled time, for faders that run while the game is paused.
	/// </summary>
	public bool unscaledTime;
	public TriggerEvent triggerEvent = TriggerEvent.None;

	private float fadeTimer;
	private bool isPlaying;
	private bool isComplete;
	private bool holdAtRemain;
	private float lastOpacity;

	/// <summary>
	/// Shows the start of the fade at once, so the object never appears unfaded before its first
	/// Update. Subclasses that need components for ProcessAllFades fetch them before calling this.
	/// </summary>
	public virtual void Awake()
	{
		ProcessAllFades(0f);
	}

	/// <summary>
	/// Starts the timeline from the beginning. A hold set by FadeIn(false) is kept.
	/// </summary>
	public virtual void OnEnable()
	{
		fadeTimer = 0f;
		isPlaying = true;
		isComplete = false;
	}

	public virtual void OnDisable()
	{
		isPlaying = false;
	}

	public virtual void Update()
	{
		if (!isPlaying)
		{
			return;
		}

		fadeTimer += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (holdAtRemain && fadeTimer > fadeInTime)
		{
			fadeTimer = fadeInTime;
		}

		float totalTime = fadeInTime + fadeRemainTime + fadeOutTime;
		if (!holdAtRemain && fadeTimer >= totalTime)
		{
			fadeTimer = totalTime;
			ProcessAllFades(fadeTimer);
			isPlaying = false;
			isComplete = true;
			DoTriggerEvent();
			return;
		}

		ProcessAllFades(fadeTimer);
	}

	/// <summary>
	/// Applies the fade for a point of the timeline; call GetOpacity(inputTime) for its opacity.
	/// </summary>
	public abstract void ProcessAllFades(float inputTime);

	/// <summary>
	/// The opacity at inputTime seconds into the timeline: it rises over fadeInTime, stays at 1 for
	/// fadeRemainTime, falls over fadeOutTime and is 0 after that. With times 1/2/1, time 0.5
	/// gives 0.5, time 2 gives 1 and time 3.75 gives 0.25.
	/// </summary>
	public float GetOpacity(float inputTime)
	{
		float opacity;
		if (inputTime < fadeInTime)
		{
			opacity = Mathf.Clamp01(inputTime / fadeInTime);
		}
		else if (inputTime < fadeInTime + fadeRemainTime)
		{
			opacity = 1f;
		}
		else if (inputTime < fadeInTime + fadeRemainTime + fadeOutTime)
		{
			opacity = Mathf.Clamp01(1f - (inputTime - fadeInTime - fadeRemainTime) / fadeOutTime);
		}
		else
		{
			opacity = 0f;
		}
		lastOpacity = opacity;
		return opacity;
	}

	public FadeState GetFadeState()
	{
		if (isComplete)
		{
			return FadeState.FadeComplete;
		}
		if (fadeTimer < fadeInTime)
		{
			return FadeState.FadeIn;
		}
		if (holdAtRemain || fadeTimer < fadeInTime + fadeRemainTime)
		{
			return FadeState.FadeRemain;
		}
		if (fadeTimer < fadeInTime + fadeRemainTime + fadeOutTime)
		{
			return FadeState.FadeOut;
		}
		return FadeState.FadeComplete;
	}

	/// <summary>
	/// Fades in from the current opacity. With autoFadeOut the timeline then goes on through remain
	/// and fade out by itself; without it the fader holds at full opacity until FadeOut.
	/// </summary>
	public void FadeIn(bool autoFadeOut = false)
	{
		float startOpacity = isPlaying || isComplete ? lastOpacity : 0f;
		holdAtRemain = !autoFadeOut;
		if (!enabled)
		{
			enabled = true;
		}
		fadeTimer = Mathf.Clamp01(startOpacity) * fadeInTime;
		isPlaying = true;
		isComplete = false;
	}

	/// <summary>
	/// Fades out from the current opacity, then the timeline ends and triggerEvent runs.
	/// </summary>
	public void FadeOut()
	{
		float startOpacity = lastOpacity;
		holdAtRemain = false;
		if (!enabled)
		{
			enabled = true;
		}
		fadeTimer = fadeInTime + fadeRemainTime + (1f - Mathf.Clamp01(startOpacity)) * fadeOutTime;
		isPlaying = true;
		isComplete = false;
	}

	/// <summary>
	/// Back to the start of the timeline, stopped, and shown at opacity 0 until the next FadeIn or
	/// enable.
	/// </summary>
	public void Reset()
	{
		isPlaying = false;
		isComplete = false;
		holdAtRemain = false;
		fadeTimer = 0f;
		ProcessAllFades(0f);
	}

	private void DoTriggerEvent()
	{
		switch (triggerEvent)
		{
			case TriggerEvent.DisableObject:
				gameObject.SetActive(false);
				break;
		}
	}
}
