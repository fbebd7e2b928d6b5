/*
 * Holds one bonus modifier as a serializable set of public fields. Each instance is stamped with
 * an id taken from a static counter.
 */
using UnityEngine;

[System.Serializable]
public class BonusStat {
	/// <summary>
	/// Copies every field from source but draws a fresh id, so a copy and its source never share an
	/// id.
	/// </summary>
	public BonusStat(BonusStat source) {
		this.id = ID++;
		this.bonusStatType = source.bonusStatType;
		this.isPercentageBased = source.isPercentageBased;
		this.isAgainstBoss = source.isAgainstBoss;
		this.value = source.value;
		this.gunStats = source.gunStats;
		this.gunType = source.gunType;
		this.affectAllGunTypes = source.affectAllGunTypes;
		this.armorType = source.armorType;

        this.minionType = source.minionType;
        this.feedbackType = source.feedbackType;
        this.value1 = source.value1;
        this.value2 = source.value2;
        this.slowReductionPercentage = source.slowReductionPercentage;
        this.damageReductionPercentage = source.damageReductionPercentage;
        this.runtimeType = source.runtimeType;
        this.runtimeGunStats = source.runtimeGunStats;
    }

	public BonusStat() {
		this.id = ID++;
        this.runtimeGunStats = null;
    }

	public int id { get; private set; }
	/// <summary>
	/// Each constructor reads this counter and then increments it, so the first object gets 0, the
	/// next 1, and so on. Static fields are not serialized, so ids start again from 0 on each run.
	/// </summary>
	static int ID;

	public BonusStatType bonusStatType;
	public bool isPercentageBased, isAgainstBoss;
	public float value;
	[HideInInspector] public GunStats gunStats;
	public GunType gunType;
	public bool affectAllGunTypes;

	public ArmorType armorType;
    
    public EnemyMinionType minionType;
	public MeleeAttackPlayerFeedbackType feedbackType;
	public float value1, value2;
	public float slowReductionPercentage;
	public float damageReductionPercentage;
	public BonusStatRuntimeType runtimeType;
    public GunStats runtimeGunStats;
}
