using System;
using UnityEngine;

/// <summary>
/// A timed status effect. PlayerController.ApplyEffect and Enemy.ApplyEffect add it as a component
/// and call SetEffect with its duration. Each frame elapsedTime counts up; once it reaches duration
/// the effect raises onEffectEnded with its id and removes its component. A duration of 0 or less
/// never runs out, so the effect lasts until it is removed (the stairs slow is applied with 0 and
/// taken off by its trigger).
/// </summary>
public abstract class EffectStatus : MonoBehaviour
{
	/// <summary>
	/// Counter behind id; it is static and not reset, so ids are unique only within one run.
	/// </summary>
	private static int ID;

	/// <summary>
	/// Set by the field initialiser, so it is already there when ApplyEffect reads it right after
	/// AddComponent.
	/// </summary>
	public int id { get; private set; } = ++ID;

	/// <summary>
	/// Which effect this is; callers find effects in their lists by it.
	/// </summary>
	public abstract EffectType effectType { get; }

	public float duration;
	public float elapsedTime;

	/// <summary>
	/// Called with id when the duration has run out, just before the component is destroyed.
	/// </summary>
	public Action<int> onEffectEnded;

	protected bool hasEnded;

	public virtual void SetEffect(float duration)
	{
		this.duration = duration;
		elapsedTime = 0f;
	}

	/// <summary>
	/// Starts the time over with a new duration; the effect's configured values stay.
	/// </summary>
	public void ResetDuration(float duration)
	{
		this.duration = duration;
		elapsedTime = 0f;
	}

	protected virtual void Update()
	{
		if (hasEnded)
		{
			return;
		}

		elapsedTime += Time.deltaTime;

		if (duration > 0f && elapsedTime >= duration)
		{
			EndEffect();
		}
	}

	protected virtual void EndEffect()
	{
		hasEnded = true;

		if (onEffectEnded != null)
		{
			onEffectEnded(id);
		}

		Destroy(this);
	}
}
