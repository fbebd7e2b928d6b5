using UnityEngine;

/// <summary>
/// Extra damage, in percent, for guns of one type against one kind of minion while it lasts.
/// PlayerStats.GetGunDamage adds bonusDamagePercentage when both gunType and minionType match.
/// </summary>
public class SpecificBonusDamageEffect : EffectStatus
{
	public GunType gunType;
	public EnemyMinionType minionType;
	public float bonusDamagePercentage;

	public override EffectType effectType
	{
		get { return EffectType.SpecificBonusDamageEffect; }
	}
}
