/*
 * Per-mission configuration asset, grouped by inspector headers into mission specs, main toggles,
 * clue counts, hazard and exterior enemy spawns, clue rarities and weather. Range attributes bound
 * the inspector values of risk, clue value and the spawn chances. The job selection type is
 * runtime state set through SetJobSelectionMissionType rather than data edited on the asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClueRarityChance
{
    /// <summary>
    /// Pairs a clue rarity with the chance given for it in clueRarities.
    /// </summary>
    public ClueRarity clueRarity;
    public float chance;
}


[Serializable]
public class MissionRewards
{
    /// <summary>
    /// Pairs a reward type with an integer bonus for missionsRewards.
    /// </summary>
    public MissionRewardType rewardType;
    public int bonus;
}

[Serializable]
[CreateAssetMenu(menuName = "Game/Mission Config")]
public class MissionControllerConfig : ScriptableObject
{
    [Header("Mission Specs")]
    public MissionType missionType;
    public SceneName sceneToLoad;
    [EnumMultiSelectFlags] public LevelType levelType;
    [EnumMultiSelectFlags] public HouseLevelType houseLevelType;
    public string location;
    public string title;
    [Multiline] public string description;
    public Sprite icon;
    /// <summary>
    /// Range limits only inspector editing: risk 1 to 8 and clueValue 0 to 8. Code can still assign
    /// other values.
    /// </summary>
    [Range(1, 8)] public int risk;
    [Range(0, 8)] public int clueValue = 0;
    public List<MissionRewards> missionsRewards;

    [Header("Main Controls")]
    public bool DisableBoss;

    public bool DisableEnemies;
    public bool DisableGhast;
    public bool DisableClues;
    public bool DisableJammedDoors;
    public bool DisableLockedDoors;
    public bool useRandomEnemy;
    public GameObject GhastSpawnerPrefab;
    public EnemyType enemyType;
    /// <summary>
    /// Field defaults such as 5 here and 8 for numEnemiesToSpawn apply to newly created assets;
    /// saved assets keep their stored values.
    /// </summary>
    public int numMinionVariants = 5;
    public float levelInterference;
    public int numEnemiesToSpawn = 8;

    [Header("Clue Settings")]
    public IntRange numEmfClues;
    public IntRange numThermalScannerClues;
    public IntRange numParabolicMicClues;
    public IntRange numUvClues;
    public IntRange numJammedDoors;
    public IntRange numLockedDoors;
    public IntRange numCluesPerLevel;
    
    [Header("Hazard Config")]
    public List<EnemyMinionSpawnCount> enemyMinionSpawnCounts;

    [Header("Exterior Enemies")]
    public List<EnemyMinionSpawnCount> outsideEnemyMinionSpawnCounts;

    /// <summary>
    /// Chances are bounded to 0 to 1 in the inspector, defaulting to 0.47 and 0.33 on new assets.
    /// </summary>
    [Range(0, 1)] public float chanceForOutsideEnemy = 0.47f;
    [Range(0, 1)] public float chanceForTentacleSpawn = 0.33f;
    public EnemyMinionType tentacleEnemyMinionType;
    public bool useStaticSpawns;
    public List<EnemyMinionSpawnInfo> enemyMinionStaticSpawns;

    [Header("Clue Rarity")]
    public List<ClueRarityChance> clueRarities;

    [Header("Misc")]
    public bool useRandomWeather;

    public WeatherEnum weather;
    
    /// <summary>
    /// An auto-property, so Unity does not serialize it into the asset; it holds only what
    /// SetJobSelectionMissionType last set.
    /// </summary>
    public JobSelectionMissionType currentJobSelectionMissionType { get; private set; }
    
    public void SetJobSelectionMissionType(JobSelectionMissionType missionType)
    {
        this.currentJobSelectionMissionType = missionType;
    }
}
