/*
 * Abstract base for enemy assets holding ragdoll, health, experience, damage-number and health-bar
 * settings. Subclasses say whether they are bosses, and the base IsEqualTo compares only health
 * and experience value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class EnemyStats : ScriptableObject
{
	public GameObject ragdollPrefab;
	public string ragdollHitJointOverride;
	public float ragdollForceMultiplier = 1f;

	public float health;
	public int expValue;

	public string damageNumberRendererName;
	public Vector2 damageNumberOffset;

	public HealthBarSizeType healthbarSize;
	public Vector2 healthbarOffset;

	public List<string> meshRendererNames;

	public abstract bool IsBossEnemy();

	public virtual bool IsEqualTo(EnemyStats enemyStats)
	{
		return health == enemyStats.health
				&& expValue == enemyStats.expValue;
	}
}
