using UnityEngine;

/// <summary>
/// Slows movement while it lasts. slowPercentage is read differently by its two users: Enemy uses
/// it as the speed factor (0.6 moves at 60%), PlayerController as the part taken off (0.25 moves at
/// 75%). Whoever applies the effect passes the value in the form its target reads.
/// </summary>
public class SlowEffect : EffectStatus
{
	public float slowPercentage;

	/// <summary>
	/// Player only: when false, slowSpeed replaces the movespeed instead of slowPercentage scaling
	/// it.
	/// </summary>
	public bool isPercentage = true;
	public float slowSpeed;

	/// <summary>
	/// Enemy only: the speed climbs back from slowPercentage to full over the duration.
	/// </summary>
	public bool recoverSpeedOverTime;

	/// <summary>
	/// Player only: the parts taken off the dodge duration and distance while slowed.
	/// </summary>
	public float dodgeDurationPercentage;
	public float dodgeDistanceReduction;

	public override EffectType effectType
	{
		get { return EffectType.Slow; }
	}

	/// <summary>
	/// Every caller applies the slow to movement and passes 0 for the minimum, maximum and time of
	/// a gradual slow, so those are taken for the call's shape and not kept.
	/// </summary>
	public void Configure(bool applyToMovement, float slowPercentage, float slowMinimum = 0f, float slowMaximum = 0f,
	                      float slowTime = 0f, bool recoverSpeedOverTime = false)
	{
		this.slowPercentage = slowPercentage;
		this.recoverSpeedOverTime = recoverSpeedOverTime;
	}
}
