/*
 * Holds one entry of minion spawn settings: which minion type, how many to spawn and in what pack
 * sizes (each an IntRange), and whether it is an outside enemy.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyMinionSpawnInfo
{
    public EnemyMinionType minionType;
    public IntRange count;
    public IntRange packSize;
    public bool isOutsideEnemy;

	public EnemyMinionSpawnInfo(EnemyMinionType minionType, int minCount, int maxCount, int minPackSize, int maxPackSize, bool isOutsideEnemy = false)
    {
        this.minionType = minionType;
        this.count = new IntRange(minCount, maxCount);
        this.packSize = new IntRange(minPackSize, maxPackSize);
        this.isOutsideEnemy = isOutsideEnemy;
    }

    /// <summary>
    /// Builds a new entry from an existing one by assigning all four fields from info. Passing null
    /// throws a NullReferenceException.
    /// </summary>
    public EnemyMinionSpawnInfo(EnemyMinionSpawnInfo info)
    {
        this.minionType = info.minionType;
        this.count = info.count;
        this.packSize = info.packSize;
        this.isOutsideEnemy = info.isOutsideEnemy;
    }
}
