using UnityEngine;

/// <summary>
/// Fire damage over time. While it lasts it deals damagePerTick every damageInterval seconds, the
/// first tick one interval after it starts (the trap's own hit has already landed). Configured
/// with an enemy it burns that enemy; without one it burns the player it was applied to. Renewing
/// the duration keeps the tick rhythm.
/// </summary>
public class BurnEffect : EffectStatus
{
	private Enemy enemy;
	private float damagePerTick;
	private float damageInterval;
	private float tickTimer;

	public override EffectType effectType
	{
		get { return EffectType.Burn; }
	}

	/// <summary>
	/// Burns the player.
	/// </summary>
	public void Configure(float damage, float interval)
	{
		Configure(null, damage, interval);
	}

	public void Configure(Enemy enemy, float damage, float interval)
	{
		this.enemy = enemy;
		damagePerTick = damage;
		damageInterval = interval;
		tickTimer = 0f;
	}

	protected override void Update()
	{
		// Ticks are counted before the base ends the effect, so a tick that falls on the last
		// frame still lands: 3 s at 1 s intervals gives 3 ticks.
		if (!hasEnded && damageInterval > 0f)
		{
			tickTimer += Time.deltaTime;
			while (tickTimer >= damageInterval)
			{
				tickTimer -= damageInterval;
				DealDamage();
			}
		}

		base.Update();
	}

	private void DealDamage()
	{
		if (enemy != null)
		{
			if (enemy.IsAlive())
			{
				enemy.TakeDamage(damagePerTick);
			}
			return;
		}

		// Undodgeable, with the default feedback, which only checks for death.
		PlayerController player = GetComponent<PlayerController>();
		if (player != null)
		{
			player.TakeDamage(damagePerTick, null, true);
		}
	}
}
