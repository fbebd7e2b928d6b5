using UnityEngine;

/// <summary>
/// The player's slow while a furniture thrower attacks. It is a SlowEffect, so PlayerController and
/// PlayerStatusController read it as one through the FurnitureThrowerAlert type. FurnitureThrower
/// applies it with a very long duration and removes it by type when the attack ends.
/// </summary>
public class FurnitureThrowerSlowEffect : SlowEffect
{
	public override EffectType effectType
	{
		get { return EffectType.FurnitureThrowerAlert; }
	}

	public void Configure(bool isPercentage, float slowPercentage, float slowSpeed, float dodgeDurationPercentage, float dodgeDistanceReduction)
	{
		this.isPercentage = isPercentage;
		this.slowPercentage = slowPercentage;
		this.slowSpeed = slowSpeed;
		this.dodgeDurationPercentage = dodgeDurationPercentage;
		this.dodgeDistanceReduction = dodgeDistanceReduction;
	}
}
