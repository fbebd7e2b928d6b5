using UnityEngine;

/// <summary>
/// The player's slow from standing in a Kelpie pool. The trap spawner renews it with a short
/// duration every step the player stays in, so it wears off soon after the player leaves. Both
/// values are the part taken off: 0.3 makes movement 30% slower and the dodge 30% longer.
/// </summary>
public class KelpieSlowEffect : EffectStatus
{
	public float movespeedSlowPercentage;
	public float dodgeSpeedSlowPercentage;

	public override EffectType effectType
	{
		get { return EffectType.KelpieSlowEffect; }
	}

	public void Configure(float movespeedSlowPercentage, float dodgeSpeedSlowPercentage)
	{
		this.movespeedSlowPercentage = movespeedSlowPercentage;
		this.dodgeSpeedSlowPercentage = dodgeSpeedSlowPercentage;
	}
}
