using UnityEngine;

/// <summary>
/// While it lasts nightmare mode cannot start; NightmareModeController looks for it. Applied by
/// the electric lever trap's buff.
/// </summary>
public class NightmareInvulerabilityEffect : EffectStatus
{
	public override EffectType effectType
	{
		get { return EffectType.NightmareModeInvulnerability; }
	}
}
