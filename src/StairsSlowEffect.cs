using UnityEngine;

/// <summary>
/// The player's slow on stairs. StairsSlowEffectTrigger applies it with no time limit and removes
/// it when the player leaves the stairs. slowPercentage is the part taken off the movespeed.
/// </summary>
public class StairsSlowEffect : EffectStatus
{
	public float slowPercentage;

	public override EffectType effectType
	{
		get { return EffectType.StairsSlow; }
	}

	public void Configure(float slowPercentage)
	{
		this.slowPercentage = slowPercentage;
	}
}
