using UnityEngine;

/// <summary>
/// What the vampiric syringe gives for its duration, after MedkitItem has taken the health cost:
/// the cost (stimpackHealPercentage) flows back in evenly over the duration, guns deal
/// vampiricDamageBonus percent more damage, and with vampiricInvulnerability the player takes no
/// damage. The bonus is a PlayerStats effect stat and is removed when the effect ends.
/// </summary>
public class VampireBloodSyringeEffect : EffectStatus
{
	private float healthPerSecond;
	private BonusStat damageBonusStat;

	public override EffectType effectType
	{
		get { return EffectType.RegenerateLifeOverTime; }
	}

	public void Configure(MedkitStats medkitStats)
	{
		healthPerSecond = duration > 0f ? medkitStats.stimpackHealPercentage / duration : 0f;

		if (medkitStats.vampiricDamageBonus != 0f)
		{
			damageBonusStat = new BonusStat();
			damageBonusStat.bonusStatType = BonusStatType.BonusDamage;
			damageBonusStat.isPercentageBased = true;
			damageBonusStat.affectAllGunTypes = true;
			damageBonusStat.value = medkitStats.vampiricDamageBonus;
			Singleton<PlayerStats>.instance.AddBonusStatFromEffect(damageBonusStat);
		}

		if (medkitStats.vampiricInvulnerability && duration > 0f)
		{
			Singleton<PlayerController>.instance.ApplyEffect<InvulnerabilityEffect>(duration);
		}
	}

	protected override void Update()
	{
		if (!hasEnded && healthPerSecond > 0f && Singleton<PlayerController>.instance.IsAlive())
		{
			// The last frame may run past the duration, so the heal is cut at what is left.
			float step = Mathf.Min(Time.deltaTime, Mathf.Max(0f, duration - elapsedTime));
			if (step > 0f)
			{
				Singleton<PlayerController>.instance.AddHealth(healthPerSecond * step);
			}
		}

		base.Update();
	}

	protected override void EndEffect()
	{
		RemoveDamageBonus();
		base.EndEffect();
	}

	private void OnDestroy()
	{
		RemoveDamageBonus();
	}

	private void RemoveDamageBonus()
	{
		if (damageBonusStat != null && Singleton<PlayerStats>.HasInstance())
		{
			Singleton<PlayerStats>.instance.RemoveBonusStatFromEffect(damageBonusStat.id);
		}
		damageBonusStat = null;
	}
}
