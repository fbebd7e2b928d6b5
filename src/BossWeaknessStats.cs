/*
 * Asset for one boss weakness option; BossEnemyStats reads its icon and items and expands its
 * bullet types into bullet stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Enemy/Boss Weakness Stats")]
public class BossWeaknessStats : ScriptableObject
{
	public bool IsLevelOne;
	public Sprite Icon;
	public string Title;
	public string Description;
	public List<BulletType> BulletTypes;
	public List<ItemStats> WeaknessesStats;
}
