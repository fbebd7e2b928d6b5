using UnityEngine;

/// <summary>
/// Extra damage, in percent, for guns of one type while it lasts. PlayerStats.GetGunDamage adds
/// bonusDamagePercentage of every such effect whose gunType matches the gun.
/// </summary>
public class BonusDamageEffect : EffectStatus
{
	public GunType gunType;
	public float bonusDamagePercentage;

	public override EffectType effectType
	{
		get { return EffectType.BonusDamage; }
	}
}
