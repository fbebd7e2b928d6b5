/*
 * Runs one mission from scene start to exit. Awake picks the mission config and copies its values
 * over the inspector settings, and Start begins BeginMissionCo, a multi-frame coroutine that
 * builds the level, spawns the player, picks the boss stats and places clues and enemies. It ends
 * by re-enabling menus and setting hasStartedMission. During play, other components report kills,
 * clues, deciphering and level-ups here, which feed experience, quest checks and the mission
 * summary. Update runs weather and outdoor boss damage once the mission has started. The mission
 * ends through FailedMission, RetreatedMission, ExitToMainMenu or LoadBackToJobSelection, and
 * ClearAllStaticVariables resets static state shared across scenes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using NodeCanvas.BehaviourTrees;

/// <summary>
/// Reached elsewhere as Singleton&lt;GameController&gt;.instance; CheckIfKilledPackOfEnemies uses
/// that same accessor to read its own kill dictionary.
/// </summary>
public class GameController : Singleton<GameController> {
    public delegate void OnClueCheatModeToggledEvent(bool state);
    /// <summary>
    /// Static event raised by ToggleClueMode after the flag flips. It starts as an empty lambda, so
    /// invoking it with no subscribers does nothing, and ClearAllStaticVariables puts that empty
    /// lambda back.
    /// </summary>
    public static OnClueCheatModeToggledEvent OnClueCheatModeToggled = (a) => {};
    public delegate void OnKilledEnemyEvent(EnemyStats enemyStats);
    /// <summary>
    /// Static event raised at the start of AddToEnemiesKilled with the killed enemy's stats, before
    /// any counter changes; ClearAllStaticVariables resets it to an empty lambda.
    /// </summary>
    public static OnKilledEnemyEvent OnKilledEnemy = (enemyStats) => {};

    /// <summary>
    /// When true, BeginMissionCo skips DriveIntoMissionCo and goes straight to the start message,
    /// unless DisableStartMessage is also set.
    /// </summary>
    public bool DisableDrivingIntoMission = true;

    [Header("DEBUG")]
    public static bool HasEndedMission = false;
    /// <summary>
    /// These statics outlive scene loads and are read before the mission is built. LoadedSceneName
    /// and DidLoadFromMenu steer Awake and BeginMissionCo, HasEndedMission gates outdoor boss
    /// damage, and Config supplies mission settings and the job mission type.
    /// ClearAllStaticVariables resets all of them except EngineDrivingAudioSource.
    /// </summary>
    public static SceneName LoadedSceneName = SceneName.None;
    public static bool DidLoadFromMenu = false;
    public static MissionControllerConfig Config = null;
    /// <summary>
    /// When non-null at the end of setup, BeginMissionCo fades this source out over 3 s and then
    /// stops it.
    /// </summary>
    public static AudioSource EngineDrivingAudioSource = null;
    /// <summary>
    /// Inspector switches. Awake overwrites most of them from Config whenever the mission was
    /// loaded from the menu or is a tutorial, so in those cases only DisableMissionCompletePrompt,
    /// DisableLoadingScreenOnGameStart and OpenAllDoors keep their inspector values.
    /// </summary>
    public bool DisableMissionCompletePrompt = false;
    public bool DisableLoadingScreenOnGameStart = false;
    public bool DisableStartMessage = false;
    public bool DisableDifficultySelection = false;
    public bool DisableEnemies = false;
    public bool DisableGhast = false;
    public bool DisableJammedDoors = false;
    public bool DisableLockedDoors = false;
    public bool DisableClues = false;
    public bool DisableExpGain = false;
    public bool OpenAllDoors = false;
    /// <summary>
    /// Read by GameDifficultyMultiplier. Awake forces Hard for menu and tutorial loads, and
    /// SetGameDifficulty replaces it when the difficulty window is used.
    /// </summary>
    public GameDifficulty gameDifficulty = GameDifficulty.Hard;
    /// <summary>
    /// Returned unchanged by GameDifficultyMultiplier when gameDifficulty is Custom.
    /// </summary>
    public float customDifficultyMulti = 1f;
    public bool useRandomEnemy = false;
    public float LevelInterference = 0f;
    public GameObject GhastSpawnerPrefab = null;
    public EnemyType enemyType = EnemyType.Banshee;
    /// <summary>
    /// Count ranges rolled with GetRandom during setup. The four clue-tool ranges are rolled in
    /// SetupClues, the door ranges once into activeNumJammedDoors and activeNumLockedDoors, and
    /// numCorpses in HandleInteriorCorpses. Awake replaces every range here except numCorpses from
    /// Config for menu and tutorial loads.
    /// </summary>
    public IntRange numEmfClues = new IntRange(1, 2);
    public IntRange numThermalScannerClues = new IntRange(1, 2);
    public IntRange numParabolicMicClues = new IntRange(1, 2);
    public IntRange numUvClues = new IntRange(1, 2);
    public IntRange numJammedDoors = new IntRange(1, 2);
    public IntRange numLockedDoors = new IntRange(1, 2);
    public IntRange numCluesPerLevel = new IntRange(8, 16);
    public IntRange numCorpses = new IntRange(12, 15);
    /// <summary>
    /// When true, HandleCorpses leaves outdoor corpses untouched.
    /// </summary>
    public bool DisableExteriorCorpseHandling = false;
    public WeatherEnum weather = WeatherEnum.Sunny;
    /// <summary>
    /// When true, no PrefabSwapper runs, neither in the level nor under corpses; Awake resets it to
    /// false for menu and tutorial loads.
    /// </summary>
    public bool greyboxMode = false;
    /// <summary>
    /// Replaced at the start of BeginMissionCo by the EventSystem found through its tag, so an
    /// inspector value does not survive setup.
    /// </summary>
    public EventSystem currentEventSystem;

    /// <summary>
    /// Minion type armed by the developer panel. While it is not None, OnGUI moves a marker sphere
    /// with the mouse and spawns this type on each left-click.
    /// </summary>
    private EnemyMinionType nextMinionToSpawn = EnemyMinionType.None;
    /// <summary>
    /// Set by SetGameDifficulty; BeginMissionCo polls it to leave its wait on the difficulty
    /// window.
    /// </summary>
    private bool selectedGameDifficulty = false;
    /// <summary>
    /// Created fresh by HandleMissionSummary at the end of BeginMissionCo and filled during play,
    /// then handed to the post-game stats popup on the normal return to job selection.
    /// </summary>
    public static MissionSummaryContainer missionSummaryContainer { get; private set; }

    /// <summary>
    /// Decided in BeginMissionCo from the loaded or active scene name. It selects the procedural
    /// generator path for level setup, the story display and utility placement.
    /// </summary>
    public bool isProcedurallyGeneratedLevel { get; private set; }
    /// <summary>
    /// Yes in the two tutorial scenes, checked against both the active scene and LoadedSceneName;
    /// otherwise the enum's default value.
    /// </summary>
    public TutorialGame tutorialGame { get { return IsCurrentScene(SceneName.Tutorial1) || IsCurrentScene(SceneName.Tutorial3) ? TutorialGame.Yes : default(TutorialGame); } }
    /// <summary>
    /// Stats of this mission's boss, set by ChooseEnemyType and replaced by a tagged scene boss
    /// when not loaded from the menu. SummonBoss spawns from its enemyType.
    /// </summary>
    public BossEnemyStats currentBossEnemyStats { get; private set; }

    /// <summary>
    /// Next Time.time at which HandleWeather may fire a timed weather event.
    /// </summary>
    private float weatherTimer;
    /// <summary>
    /// Looped sources are kept so the exit methods can stop weather and crickets, and so
    /// OnBossKilled can fade the boss music.
    /// </summary>
    private AudioSource weatherAudio;
    private AudioSource cricketAmbienceSource;
    private AudioSource bossMusicAudioSource;
    /// <summary>
    /// hasStartedMission turns on per-frame work in Update at the end of BeginMissionCo.
    /// hasSummonedBoss and didKillBoss together decide whether HandleBossDamageOutside hurts the
    /// player.
    /// </summary>
    public bool godModeActive { get; private set; } = false;
    public bool clueCheatModeActive { get; private set; } = false;
    public bool hasStartedMission { get; private set; } = false;
    public bool hasSummonedBoss { get; private set; } = false;
    /// <summary>
    /// Set by SummonBoss and passed as the damage source for outdoor boss damage; null before any
    /// summon.
    /// </summary>
    private Enemy bossEnemy;
    /// <summary>
    /// Effect objects created the first time they are needed and afterwards only toggled active or
    /// inactive.
    /// </summary>
    private GameObject acidRainGo;
    private GameObject weatherRainGo;

    private GameObject garbage;
    /// <summary>
    /// Objects tagged as level boundaries, found near the end of BeginMissionCo; the boundary
    /// getters depend on that lookup.
    /// </summary>
    private GameObject minLevelBoundary;
    private GameObject maxLevelBoundary;

    /// <summary>
    /// Handle to CompletedMissionCo so FailedMission can stop a pending victory sequence.
    /// </summary>
    private Coroutine completedMissionCoroutine;

    /// <summary>
    /// Rolled once in BeginMissionCo; the locked count is also handed to ClueController in
    /// SetupClues so doors and clues use the same number.
    /// </summary>
    public int activeNumJammedDoors { get; private set; }
    public int activeNumLockedDoors { get; private set; }
    /// <summary>
    /// Kills per pack id, created empty at mission start; CheckIfKilledPackOfEnemies passes a
    /// pack's count to HazardController to decide when that pack pays experience.
    /// </summary>
    public Dictionary<int, int> enemiesKilledContainer { get; private set; }
    public List<ClueMono> cluesCollected { get; private set; }
    public bool didKillBoss { get; private set; } = false;
    /// <summary>
    /// Sum of experience after every multiplier, as passed on by AddExperienceToPlayer; reset to 0
    /// at mission start.
    /// </summary>
    public int totalExperienceGainedThisMission { get; private set; } = 0;
    /// <summary>
    /// Counted by KilledBirdFromTree against the mother-bird threshold; as an instance field it
    /// starts at 0 for each controller.
    /// </summary>
    int numBirdsKilledFromTree = 0;
    #region LEVEL GENERATION SPAWN HACKS
    // TEMPORARY - will help us show off the game better
    GameObject nextMinionToSpawnSphere = null;
    /// <summary>
    /// Clue tool chosen by the panel's spawn buttons and applied to the ForceClue added on
    /// left-click.
    /// </summary>
    InvestigationClueType nextInvestigationClueType;
    /// <summary>
    /// Marker that follows the mouse while a clue spawn is pending. Destroying it ends the pending
    /// spawn, because a destroyed Unity object compares equal to null.
    /// </summary>
    GameObject nextClueToSpawnSphere = null;
    /// <summary>
    /// UV spawn step. At 0 the panel waits for furniture with a corpse, and at 1 for the target
    /// furniture; spawnUvClueCorpse holds the chosen corpse between the two steps.
    /// </summary>
    int spawnUvClueProcess = 0;
    Corpse spawnUvClueCorpse = null;
    /// <summary>
    /// Panel options to spawn a specific clue family or a specific evidence type. Family wins when
    /// both are ticked, and the show flags only reveal the type-picker buttons.
    /// </summary>
    bool spawnSpecificClueFamily = false;
    bool showSpecificClueFamily = false;
    ClueFamilyType spawnSpecificClueFamilyType = ClueFamilyType.Ectoplasm;
    bool spawnSpecificEvidence = false;
    bool showSpecificEvidence = false;
    ClueEvidenceType spawnSpecificEvidenceType = ClueEvidenceType.Blacklight;
    /// <summary>
    /// Panel view toggles: hide the panel's buttons, fade the HUD, hide the cursor, swap it for a
    /// dot, or switch off the highlight camera.
    /// </summary>
    bool isGuiButtonsToggledOff = false;
    bool isHudToggledOff = false;
    bool isCrosshairOff = false;
    bool isCrosshairInDotForm = false;
    bool highlightsOff = false;
    #endregion

    /// <summary>
    /// True when the active scene's name equals the enum name, or when LoadedSceneName matches
    /// unless checkGameControllerLoadedScene is false. For example, with Start active and
    /// LoadedSceneName set to Tutorial1, IsCurrentScene(Tutorial1) is true but
    /// IsCurrentScene(Tutorial1, false) is false.
    /// </summary>
    public static bool IsCurrentScene(SceneName sceneName, bool checkGameControllerLoadedScene = true) {
        return SceneManager.GetActiveScene().name == sceneName.ToString() || (checkGameControllerLoadedScene && LoadedSceneName == sceneName);
    }

    public EventSystem GetCurrentEventSystem() {
        return currentEventSystem;
    }

    /// <summary>
    /// Null until SummonBoss has run.
    /// </summary>
    public Enemy GetBossEnemy() {
        return bossEnemy;
    }

    /// <summary>
    /// Central kill handler. In order, it raises OnKilledEnemy, counts the kill in the summary and
    /// per pack, rolls quest drops and pays experience. It then updates lifetime boss or minion
    /// counters and achievements, and rechecks quests and mission completion.
    /// missionSummaryContainer is created at the end of BeginMissionCo, so kills are expected after
    /// setup has finished.
    /// </summary>
    public void AddToEnemiesKilled(Vector3 deathPosition, Enemy enemy) {
        AnalyticsController.KilledEnemy(enemy); //ANALYTICS
        OnKilledEnemy.Invoke(enemy.enemyStats);

        //add to our new mission summary logic
        missionSummaryContainer.stats.enemiesKilled++;

        // The pack count is raised before CheckIfKilledPackOfEnemies reads it, so that check sees
        // this kill included.
        if (!enemiesKilledContainer.ContainsKey(enemy.packId)) {
            enemiesKilledContainer.Add(enemy.packId, 0);
        }
        enemiesKilledContainer[enemy.packId] += 1;
        HandleQuestItemDropsFromEnemies(deathPosition, enemy.enemyStats);

        // A boss pays its expValue on every kill. A minion pays its expValue only when
        // HazardController, given the pack id and its updated count, reports the pack killed;
        // other kills in that pack add no experience.
        if (!DisableExpGain) {
            if (enemy.enemyStats.IsBossEnemy()) {
                AddExperienceToPlayer(enemy.enemyStats.expValue, enemy.enemyStats);
            } else {
                if (CheckIfKilledPackOfEnemies(enemy)) {
                    AddExperienceToPlayer(enemy.enemyStats.expValue, enemy.enemyStats);
                }
            }
        }
        if (enemy.enemyStats.IsBossEnemy()) {
            BossEnemyStats bossEnemyStats = (BossEnemyStats) enemy.enemyStats;
            if (bossEnemyStats.enemyType != EnemyType.Ghast) { //ghast isn't tracked as boss defeated, we use it for a different thing
                Singleton<GameDataController>.instance.AddToTotalBossesKilled();
            }

            // Each of these four boss types unlocks its own achievement; any other boss type
            // unlocks none.
            if (bossEnemyStats.enemyType == EnemyType.Banshee) SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.DEFEATED_BANSHEE);
            else if (bossEnemyStats.enemyType == EnemyType.Kelpie) SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.DEFEATED_KELPIE);
            else if (bossEnemyStats.enemyType == EnemyType.Shadow) SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.DEFEATED_SHADOW);
            else if (bossEnemyStats.enemyType == EnemyType.Nightmare) SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.DEFEATED_NIGHTMARE);
        } else {
            // Every non-boss enemy is cast to MinionEnemyStats here and below, so enemyStats must
            // be either boss or minion stats.
            Singleton<GameDataController>.instance.AddToTotalEnemiesKilled();

            EnemyMinionType minionType = ((MinionEnemyStats) enemy.enemyStats).minionType;
            // The mission-kill stat is completed only for minion types present in both
            // GameSettings lists.
            if (Singleton<GameSettings>.instance.enemyMinionsToKillPartOfMission.Exists((x => x == minionType)) && Singleton<GameSettings>.instance.standaloneEnemyMinionsToKillPartOfMission.Exists((x => x == minionType))) {
                Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(minionType);
            }
            
        }

        // Run last so quest and mission checks see every counter updated above.
        Singleton<GameDataController>.instance.CheckQuestStatus();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus();
    }

    /// <summary>
    /// Walks the whole dictionary but can only match the entry for this enemy's pack id, so it acts
    /// as a lookup. The answer comes from HazardController given that pack's running count, and it
    /// is false when the pack has no entry.
    /// </summary>
    private bool CheckIfKilledPackOfEnemies(Enemy enemy) {
        foreach (KeyValuePair<int, int> entry in Singleton<GameController>.instance.enemiesKilledContainer) {
            if (entry.Key == enemy.packId && Singleton<HazardController>.instance.HasKilledPackOfMinionWithId(entry.Key, entry.Value)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Records a collected clue in lifetime stats and in cluesCollected, awards experience from the
    /// clue's value, and rechecks quests and mission completion.
    /// </summary>
    public void AddToCluesCollected(ClueMono clueMono) {
        Singleton<GameDataController>.instance.AddToTotalSignsFound(); //Steam Stat

        cluesCollected.Add(clueMono);

        // Gold is floor(SellValue × rarity multiplier × mission-type multiplier), and experience
        // is floor(gold × cluesGoldToXpMultiplier); gold is only used here to derive experience.
        // For example, SellValue 40, rarity 1.5 and mission 1 give 60 gold, and a 0.5 ratio gives
        // 30 experience before AddExperienceToPlayer applies the player bonus.
        int goldValue = Mathf.FloorToInt(clueMono.ClueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(clueMono.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(clueMono.missionTypeClueIsFrom));
        int exp = Mathf.FloorToInt(goldValue * RpgDataConfigs.so.cluesGoldToXpMultiplier);

        // Quests are checked before experience is added here, while the kill path checks after; in
        // both cases the new item is already counted.
        Singleton<GameDataController>.instance.CheckQuestStatus();
        
        if (!DisableExpGain) {
            AddExperienceToPlayer(exp);
        }

        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus();
    }

    /// <summary>
    /// The room number is not used; a first visit only triggers a mission completion recheck.
    /// </summary>
    public void PlayerEnteredRoomForFirstTime(int roomNumber) {
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus();
    }

    /// <summary>
    /// Rechecks completion first, then reports the level and result to analytics.
    /// </summary>
    public void OnDecipheredClue(int level, bool isCorrect) {
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus();
        
        AnalyticsController.DecipheredClue(level, isCorrect); //ANALYTICS
    }

    /// <summary>
    /// The mission-type multiplier applies only to minion kills; clue experience (null enemy) and
    /// boss kills keep 1. The product is floored once at the end and added both to the mission
    /// total and to GameDataController. Example: 100 from a minion in a Hunting mission with a 0.5
    /// multiplier and a 1.2 player bonus gives floor(60) = 60.
    /// </summary>
    public void AddExperienceToPlayer(int exp, EnemyStats fromEnemy = null) {
        float missionTypeMulti = 1f;

        bool canApplyMissionTypeExpMulti = fromEnemy != null && !fromEnemy.IsBossEnemy();
        if (canApplyMissionTypeExpMulti) {
            // Tutorial1 and None share the tutorial multiplier; mission types not listed here keep
            // 1. Config must be set, which Awake ensures for tutorials and direct starts.
            if (Config.currentJobSelectionMissionType == JobSelectionMissionType.Tutorial1 || Config.currentJobSelectionMissionType == JobSelectionMissionType.None) {
                missionTypeMulti = RpgDataConfigs.so.enemyKillTutorialMutli;
            } else if (Config.currentJobSelectionMissionType == JobSelectionMissionType.Infested) {
                missionTypeMulti = RpgDataConfigs.so.enemyKillInfestationMutli;
            } else if (Config.currentJobSelectionMissionType == JobSelectionMissionType.Scouting2) {
                missionTypeMulti = RpgDataConfigs.so.enemyKillScouting2Mutli;
            } else if (Config.currentJobSelectionMissionType == JobSelectionMissionType.Hunting) {
                missionTypeMulti = RpgDataConfigs.so.enemyKillHuntingMutli;
            }
        }

        exp = Mathf.FloorToInt(exp * missionTypeMulti * Singleton<PlayerStats>.instance.GetExpGainBonus(fromEnemy));
        totalExperienceGainedThisMission += exp;
        Singleton<GameDataController>.instance.AddExperienceToPlayer(exp);
    }

    /// <summary>
    /// For each in-progress quest objective of type CluesFromEnemy, every listed drop is rolled on
    /// its own against chanceToDrop, so one kill can drop several items. Boss entries match a boss
    /// by family or by exact type, and minion entries match by minion type. Random.value lies
    /// between 0 and 1, so a chance of 0.25 drops on about a quarter of matching kills.
    /// </summary>
    private void HandleQuestItemDropsFromEnemies(Vector3 deathPosition, EnemyStats enemyStats) {
        List<QuestItemData> inProgressQuests = Singleton<GameDataController>.instance.GetQuestsInProgress();
        foreach (QuestItemData questItemData in inProgressQuests) {
            foreach (QuestObjective objective in questItemData.questStats.objectives) {
                if (objective.questObjectiveType == QuestObjectiveType.CluesFromEnemy) {
                    foreach (ClueStatsFromEnemy clueStatsFromEnemy in objective.requiredCluesFromEnemy) {
                        if (enemyStats.IsBossEnemy() && clueStatsFromEnemy.isFromBoss) {
                            BossEnemyStats be = (BossEnemyStats) enemyStats;
                            // A Ghast skips boss entries; minion entries never apply to a boss, so
                            // a Ghast drops nothing here.
                            if (be.enemyType == EnemyType.Ghast) continue;
                            
                            if (clueStatsFromEnemy.isFromBossFamily) {
                                if (clueStatsFromEnemy.bossFamilyType == be.familyAttribute && Random.value < clueStatsFromEnemy.chanceToDrop) {
                                    DropItemFromEnemy(deathPosition, clueStatsFromEnemy.clueStats);
                                }
                            } else {
                                if (clueStatsFromEnemy.enemyType == be.enemyType && Random.value < clueStatsFromEnemy.chanceToDrop) {
                                    DropItemFromEnemy(deathPosition, clueStatsFromEnemy.clueStats);
                                }
                            }
                        } else if (!enemyStats.IsBossEnemy() && !clueStatsFromEnemy.isFromBoss) {
                            if (clueStatsFromEnemy.enemyMinionType == ((MinionEnemyStats) enemyStats).minionType && Random.value < clueStatsFromEnemy.chanceToDrop) {
                                DropItemFromEnemy(deathPosition, clueStatsFromEnemy.clueStats);
                            }
                        }
                    }
                }
            }
        }
    }

    /**
     * The way this works is we store clues by their unique names (so we need to store these as prefabs ahead of time).
     */
    private void DropItemFromEnemy(Vector3 deathPosition, ClueStats clueStats) {
        // Maps three known clue ids to their drop prefabs. The prefab is spawned far from the
        // level, given an ItemCreator carrying the stats, and after 0.1 s ClueController collects
        // the clueMono the ItemCreator holds, so the player never picks it up by hand.
        GameObject itemDrop = null;
        if (clueStats.id == "clue_item_ghoul_parts") {
            itemDrop = Singleton<Prefabs>.instance.GhoulPartsItemDrop;
        } else if (clueStats.id == "clue_item_poltergeist_parts") {
            itemDrop = Singleton<Prefabs>.instance.PoltergeistPartsItemDrop;
        } else if (clueStats.id == "clue_item_poltergeist_ectoplasm") {
            itemDrop = Singleton<Prefabs>.instance.EctoplasmItemDrop;
        }
        
        //we instantiate this off-screen, so the animation doesn't look weird    
        GameObject clueDrop = GameObject.Instantiate(itemDrop, new Vector3(-25000, -25000, 25000), Quaternion.identity);
        
        ItemCreator creator = clueDrop.AddComponent<ItemCreator>();
        creator.clueStats = clueStats;
        this.ExecuteAfter(0.1f, () => {
            Singleton<ClueController>.instance.CollectLevelItemClue(creator.clueMono);
        });
    }

    /// <summary>
    /// Valid only after BeginMissionCo has found the tagged boundary objects; before that the field
    /// is null.
    /// </summary>
    public Vector3 GetMinLevelBoundary() {
        return minLevelBoundary.transform.position;
    }

    public Vector3 GetMaxLevelBoundary() {
        return maxLevelBoundary.transform.position;
    }

    /// <summary>
    /// Larger for easier settings: Easy 5, Medium 2, Hard 1, Custom uses customDifficultyMulti, and
    /// any other value falls back to 1.
    /// </summary>
    public float GameDifficultyMultiplier() {
        if (gameDifficulty == GameDifficulty.Easy) {
            return 5f;
        }
        if (gameDifficulty == GameDifficulty.Medium) {
            return 2f;
        }
        if (gameDifficulty == GameDifficulty.Hard) {
            return 1f;
        }

        if (gameDifficulty == GameDifficulty.Custom) {
            return customDifficultyMulti;
        }
        return 1f;
    }

    /// <summary>
    /// Spawns the hit blood effect at the hit point, rotated along the line from this controller's
    /// position to the hit. It is handed to LocalSettings.PutObjectInGarbage and destroyed after
    /// one second.
    /// </summary>
    public void TakeDamageEffect(Vector3 hitPoint) {
        GameObject go = GameObject.Instantiate(Singleton<Prefabs>.instance.PlayerHitBlood, hitPoint, Quaternion.LookRotation(hitPoint - this.transform.position));
        Singleton<LocalSettings>.instance.PutObjectInGarbage(go.transform);

        Destroy(go, 1f);
    }

    public void ToggleGodMode() {
        godModeActive = !godModeActive;
    }

    public void ToggleClueMode() {
        clueCheatModeActive = !clueCheatModeActive;
        // Listeners receive the state after it flips, so they read the new value.
        OnClueCheatModeToggled(clueCheatModeActive);
    }

    /// <summary>
    /// Marks the mission ended, which also stops outdoor boss damage. It then silences the weather,
    /// the crickets and every tracked looped source, skipping null entries and keeping the list,
    /// and tells the player controller and HUD about the exit.
    /// </summary>
    public void ExitToMainMenu() {
        HasEndedMission = true;
        if (weatherAudio) {
            weatherAudio.Stop();
        }
        if (cricketAmbienceSource) {
            cricketAmbienceSource.Stop();
        }
        foreach (AudioSource audioSource in MyEventController.LoopedSourcesInMission) {
            if (audioSource != null) {
                audioSource.Stop();
            }
        }

        Singleton<PlayerController>.instance.CompletedMission();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ExitedToMainMenu();
    }
    
    
    /// <summary>
    /// Stops a pending CompletedMissionCo first so failure takes precedence over a victory started
    /// earlier, then ends the mission and calls the HUD's CompletedMission with true.
    /// </summary>
    public void FailedMission() {
        if (completedMissionCoroutine != null) {
            StopCoroutine(completedMissionCoroutine);
        }
        
        HasEndedMission = true;
        Singleton<PlayerController>.instance.CompletedMission();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CompletedMission(true);
    }

    /// <summary>
    /// Ends the mission and returns toward the start scene. It stops mission audio, unhooks the
    /// level-up callback and any tutorial delegates, then hands the scene swap to
    /// LoadBackToJobSelectionCo. That coroutine is hosted on GameDataController, so it does not
    /// depend on this component while the mission scene is unloaded.
    /// </summary>
    public void LoadBackToJobSelection(bool wasKilled = false, bool didRetreat = false) {
        HasEndedMission = true;
        if (weatherAudio) {
            weatherAudio.Stop();
        }
        if (cricketAmbienceSource) {
            cricketAmbienceSource.Stop();
        }
        foreach (AudioSource audioSource in MyEventController.LoopedSourcesInMission) {
            if (audioSource != null) {
                audioSource.Stop();
            }
        }
        
        //unregister in game controller
        UnregisterGameDataCallbacks();
        
        //unregister in-game tutorial callbacks
        if (Singleton<TutorialPromptController>.HasInstance()) {
            Singleton<TutorialPromptController>.instance.RemoveInGameDelegates();
        }
        
        Singleton<GameDataController>.instance.StartCoroutine(LoadBackToJobSelectionCo(wasKilled, didRetreat));
    }

    /// <summary>
    /// Saves, hides the mission's event system controller and resets the cursor, then takes one of
    /// two routes. A killed player gets an instant loading screen and wakes in the safe house.
    /// Otherwise the loading screen fades in over 0.5 s, and after the job selection travel delay
    /// the job selection screen opens with the mission summary. Both routes make Start the active
    /// scene before unloading the mission scene, and mute music before the overworld crossfade.
    /// </summary>
    IEnumerator LoadBackToJobSelectionCo(bool wasKilled, bool didRetreat) {
        MainMenuController.SetIsInMission(false);
        Singleton<GameDataController>.instance.SaveGame();
        if (Singleton<UIController>.instance.eventSystemController != null) {
            Singleton<UIController>.instance.eventSystemController.gameObject.SetActive(false);
        }
        MouseCursors.UpdateMouseIcon(CursorType.Generic);

        if (wasKilled) { //wake up in safehouse
            Singleton<LoadingScreenController>.instance.ShowLoadingScreenInstant(true);

            yield return new WaitForFixedUpdate(); //just to make sure we show the mouse before actually unloading the scene
            
            // Objects created from here on are placed in the active scene, so Start is made active
            // before the mission scene goes away.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneName.Start.ToString()));
            Singleton<MainMenuController>.instance.ShowMenu(true);
            
            SceneManager.UnloadSceneAsync(LoadedSceneName.ToString());
            
            // One fixed-update wait after starting the unload, before music and safe-house setup.
            yield return new WaitForFixedUpdate();
            
            //setup music and stuff
            Singleton<SoundController>.instance.SetAudioMixerVolume(AudioMixerType.Music, 0f);
            Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.OverworldMusic, 
                Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations, Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);

            //prep safe house
            Singleton<JobSelectionController>.instance.UpdateAvailableMissionsBasedOnQuests(); //updates available quests
            Singleton<SafeHouseController>.instance.Show();
            // The wake-up sequence plays over the safe house that was just shown.
            Singleton<LoadingScreenController>.instance.PlayWasKilledWakeUpSequence(true);
        } else {
            Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f, true);

            Singleton<LoadingScreenController>.instance.ExecuteAfter(Singleton<JobSelectionController>.instance.delayBetweenLocations, () => {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneName.Start.ToString()));
                Singleton<MainMenuController>.instance.ShowMenu(true);
            
                SceneManager.UnloadSceneAsync(LoadedSceneName.ToString());
                
                //setup music and stuff
                Singleton<SoundController>.instance.SetAudioMixerVolume(AudioMixerType.Music, 0f);
                Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.OverworldMusic, 
                    Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations, Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
                
                // Tutorial1 is recognised by either name. Its checklist controller is destroyed,
                // and job selection opens 0.05 s later without refreshing available missions.
                if (LoadedSceneName == SceneName.Tutorial1 || SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString()) {
                    //destroy instance of tutorial checklist controller - it should no longer exist at this point.
                    if (Singleton<TutorialChecklistController>.HasInstance()) {
                        Singleton<TutorialChecklistController>.DestroyInstance();
                    }
                    
                    Singleton<LoadingScreenController>.instance.ExecuteAfter(0.05f, () => {
                        Singleton<JobSelectionController>.instance.Show(0f);
                        Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0.5f, true);
                    });
                } else {
                    // Other missions refresh available jobs from quests before the screen opens.
                    Singleton<JobSelectionController>.instance.UpdateAvailableMissionsBasedOnQuests(); //updates available quests
                    Singleton<JobSelectionController>.instance.Show(0f);
                    Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0.5f, true);
                }
                
                // Only this route opens the summary; the killed route shows none.
                Singleton<MainMenuController>.instance.popupController.postGameStatsController.ShowMissionSummary(missionSummaryContainer);
            });
        }
    }

    /// <summary>
    /// Victory path: ends the mission, plays the victory sound, shows the completion screen and
    /// yields one frame. Its handle in completedMissionCoroutine lets FailedMission stop it.
    /// </summary>
    private IEnumerator CompletedMissionCo() {
        HasEndedMission = true;
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.Victory);
        Singleton<PlayerController>.instance.CompletedMission();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CompletedMission();
        yield return null;
    }

    /// <summary>
    /// Tutorial1, or any mission whose completion check returns true, counts as completed;
    /// otherwise the mission ends as a retreat. Either way HasEndedMission becomes true.
    /// </summary>
    public void RetreatedMission() {
        if (Config.sceneToLoad == SceneName.Tutorial1 || Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus()) { //TEMPORARY HACK BECAUSE TUT 3 
            completedMissionCoroutine = StartCoroutine(CompletedMissionCo());
        } else {
            HasEndedMission = true;
            Singleton<PlayerController>.instance.CompletedMission();
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().RetreatedMission();
        }
    }

    /// <summary>
    /// Ends the ritual, locks player control, hides the summon button, spawns the boss at the
    /// circle, then triggers every StairsDestroyer in the scene.
    /// </summary>
    public void PlacedSummoningCircle(Vector3 summonCirclePosition) {
        Singleton<PlayerController>.instance.IsDoingSummoningRitual(false);
        Singleton<PlayerController>.instance.CanControl(false, true);
        Singleton<UIController>.instance.GetElement<UIButtonElement>(JournalElementEnum.Button.SummonEnemyButton).gameObject.SetActive(false);
        SummonBoss(summonCirclePosition);

        //lower platforms
        StairsDestroyer[] sds = FindObjectsOfType<StairsDestroyer>();
        foreach (StairsDestroyer sd in sds) {
            sd.DestroyStairs();
        }
    }

    /// <summary>
    /// Replaces the boss stats and sets both weakness levels explicitly, instead of the
    /// SetWeaknessStats call ChooseEnemyType makes.
    /// </summary>
    public void HackSetCurrentEnemyBossStats(BossEnemyStats bossEnemyStats, BossWeaknessStats weaknessLevel1Stats, BossWeaknessStats weaknessLevel2Stats) {
        currentBossEnemyStats = bossEnemyStats;
        currentBossEnemyStats.HackSetWeaknessStats(weaknessLevel1Stats, weaknessLevel2Stats);
    }

    /// <summary>
    /// Needs currentBossEnemyStats, which BeginMissionCo sets through ChooseEnemyType. It
    /// optionally clears hazards, spawns the boss under the current pack id, moves it to the circle
    /// when a position is given (the dev key passes none) and hooks OnBossKilled to its death. The
    /// thunder fades over 3 s, boss music loops until OnBossKilled fades it, and menu music fades
    /// out over 0.25 s.
    /// </summary>
    public void SummonBoss(Vector3? summonCirclePosition = null) {
        if (Singleton<GameSettings>.instance.DisableEnemiesOnBossSummon) {
            Singleton<HazardController>.instance.DestroyAllHazardsForBossSummon();
        }
        
        // Set before spawning, so HandleBossDamageOutside applies from the next Update.
        hasSummonedBoss = true;
        bossEnemy = Singleton<EnemySpawner>.instance.SpawnEnemy(currentBossEnemyStats.enemyType);
        bossEnemy.SetPackId(Singleton<HazardController>.instance.currentPackId);
        if (summonCirclePosition != null) {
            bossEnemy.transform.position = summonCirclePosition.Value;
        }

        bossEnemy.OnDeath += OnBossKilled;
        AudioSource source = MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.ThunderStrike);
        source.Fade(3f, 1f, 0f);
        bossMusicAudioSource = MyEventController.PlayAudioEventLooped(Singleton<GameSettings>.instance.BossMusic);
        Singleton<SoundController>.instance.FadeMenuMusicOut(.25f);
        Singleton<ScreenWarningController>.instance.OnBossSummoned();
        Singleton<PlayerStats>.instance.OnBossSummoned();
    }

    /// <summary>
    /// Ends the boss fight. didKillBoss is set first, which also stops outdoor boss damage. Boss
    /// music fades over 3 s and then stops, in-game ambience crossfades back, every spawner-owned
    /// enemy is killed and every attack trap destroyed. Both static lists are then cleared so no
    /// destroyed entries remain.
    /// </summary>
    private void OnBossKilled() {
        didKillBoss = true;

        bossMusicAudioSource.Fade(3f, 1f, 0f, () => {
            bossMusicAudioSource.Stop();
        });
        Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.InGameAmbience, 3f, 0f, 0f);

        foreach (NodeCanvas.Tasks.Actions.Spawner.SpawnerOwner spawnerOwner in NodeCanvas.Tasks.Actions.Spawner.AllSpawnerOwners) {
            if (spawnerOwner != null && spawnerOwner.enemy != null) {
                // A very large damage value sent through TakeDamage, so each enemy's death goes
                // through that method rather than a direct destroy.
                spawnerOwner.enemy.TakeDamage(9999999f, 0f, default, default, false, true);
            }
        }
        NodeCanvas.Tasks.Actions.Spawner.AllSpawnerOwners.Clear();

        foreach (GameObject goAttackTrap in MyAttackTrap.AllAttackTraps) {
            Destroy(goAttackTrap);
        }
        MyAttackTrap.AllAttackTraps.Clear();

        Singleton<GameDataController>.instance.CheckQuestStatus();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus();
    }

    /// <summary>
    /// Also releases BeginMissionCo from its wait on the difficulty window.
    /// </summary>
    public void SetGameDifficulty(GameDifficulty gameDifficulty) {
        this.gameDifficulty = gameDifficulty;
        selectedGameDifficulty = true;
    }

    /// <summary>
    /// Subscribed by RegisterGameDataCallbacks. It plays the level-up sound and attaches the
    /// level-up effect to the player. The timer runs on LoadingScreenController and checks for
    /// null, because the effect may already be gone after 1.75 s.
    /// </summary>
    private void OnPlayerLeveledUp() {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.PlayerLevelUp);
        GameObject go = GameObject.Instantiate(Singleton<Prefabs>.instance.PlayerLevelUp, Singleton<PlayerController>.instance.transform.position,
            Singleton<Prefabs>.instance.PlayerLevelUp.transform.rotation);
        go.transform.SetParent(Singleton<PlayerController>.instance.transform);
        Singleton<LoadingScreenController>.instance.ExecuteAfter(1.75f, () => {
            if (go != null) {
                Destroy(go);
            }
        });
    }

    /// <summary>
    /// Sets Config before anything else reads it. Tutorials load their own config asset from
    /// Resources, a scene started directly loads the prototype config, and a menu load keeps
    /// whatever static Config is already assigned. For menu and tutorial loads the config then
    /// overwrites the inspector settings, with difficulty fixed at Hard, the difficulty window
    /// skipped and the start message on.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        MouseCursors.Init();

        bool endOfFrameCheck = false;
        // Either LoadedSceneName or the active scene name can identify a tutorial, so opening a
        // tutorial scene directly takes the same branch.
        if (LoadedSceneName == SceneName.Tutorial1 || SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString()) {
            Config = Resources.Load<MissionControllerConfig>("Config/Game/Missions/Mission_Tutorial1");
            // Only Tutorial1 sets the job mission type here; AddExperienceToPlayer reads it to
            // choose the tutorial kill multiplier.
            Config.SetJobSelectionMissionType(JobSelectionMissionType.Tutorial1);
            endOfFrameCheck = true;
        } else if (LoadedSceneName == SceneName.Tutorial3 || SceneManager.GetActiveScene().name == SceneName.Tutorial3.ToString()) {
            Config = Resources.Load<MissionControllerConfig>("Config/Game/Missions/Mission_Tutorial3");
            endOfFrameCheck = true;
        } else if (!DidLoadFromMenu) {
            Config = Resources.Load<MissionControllerConfig>("Config/Game/Missions/Mission_Prototype");
        }

        // endOfFrameCheck only marks that a tutorial was detected; here it decides whether config
        // values replace the inspector ones.
        if (DidLoadFromMenu || endOfFrameCheck) {
            DisableStartMessage = false;
            DisableDifficultySelection = true;
            DisableEnemies = Config.DisableEnemies;
            DisableGhast = Config.DisableGhast;
            GhastSpawnerPrefab = Config.GhastSpawnerPrefab;
            DisableClues = Config.DisableClues;
            DisableJammedDoors = Config.DisableJammedDoors;
            DisableLockedDoors = Config.DisableLockedDoors;
            DisableExpGain = false;
            gameDifficulty = GameDifficulty.Hard;
            LevelInterference = Config.levelInterference;
            useRandomEnemy = Config.useRandomEnemy;
            enemyType = Config.enemyType;
            numEmfClues = Config.numEmfClues;
            numThermalScannerClues = Config.numThermalScannerClues;
            numParabolicMicClues = Config.numParabolicMicClues;
            numUvClues = Config.numUvClues;
            numJammedDoors = Config.numJammedDoors;
            numLockedDoors = Config.numLockedDoors;
            numCluesPerLevel = Config.numCluesPerLevel;
            weather = Config.weather;

            greyboxMode = false;
        }

        //tutorial hack because it's not loaded from menu
        MainMenuController.SetIsInMission(true);
    }

    /// <summary>
    /// Setup starts from Start rather than Awake, so every singleton in the scene has already run
    /// its Awake when BeginMissionCo uses it.
    /// </summary>
    private void Start() {
        BeginMission();
    }

    /// <summary>
    /// Initializes the four UI panels with the flag BeginMissionCo passes in, which is
    /// useRealPlayerConfigs, not the static DidLoadFromMenu.
    /// </summary>
    private void InitializeGameUI(bool DidLoadFromMenu) {
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().Initialize(DidLoadFromMenu);
        Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().Initialize(DidLoadFromMenu);
        Singleton<UIController>.instance.GetPanel<JournalUIPanel>().Initialize(DidLoadFromMenu);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().Initialize(DidLoadFromMenu);
    }

    private void BeginMission() {
        StartCoroutine(BeginMissionCo());
    }

    /**
     * This is a long-running coroutine that sets up the game level.
     * If we need to exit to another level - that level should take care of doing everything through singleton game controllers (e.g. spawning the player, properly handling clues, collisions etc.).
     */
    private IEnumerator BeginMissionCo() {
        // Menus stay locked for the whole setup and are re-enabled near its end.
        Singleton<PlayerController>.instance.CanToggleMenus(false);
        
        HasEndedMission = false;
        if (DidLoadFromMenu) {
            Singleton<LoadingScreenController>.instance.audioListener.enabled = false; //Disables additional scenes audio listener when loaded from menu
        } else if (!DisableLoadingScreenOnGameStart) {
            Singleton<LoadingScreenController>.instance.ShowLoadingScreenInstant(false);

            Instantiate(Resources.Load<GameObject>("Prefabs/Singletons/GameDataController"));
        }
        
        // Per-mission state is rebuilt here, so counts and clues start empty each mission.
        enemiesKilledContainer = new Dictionary<int, int>();
        cluesCollected = new List<ClueMono>();
        didKillBoss = false;
        totalExperienceGainedThisMission = 0;
        // Needs an object tagged EventSystem somewhere in the loaded scenes.
        currentEventSystem = GameObject.FindGameObjectWithTag(Tags.EventSystem).GetComponent<EventSystem>();

        Singleton<PlayerStats>.instance.RegisterCallbacksInMission();
        RegisterGameDataCallbacks(); //always register callbacks before setting up controllers, because we don't re-register callbacks on their end
        
        // Real player configs need a menu load into a scene other than the two prototype scenes;
        // otherwise false is passed on.
        bool useRealPlayerConfigs = DidLoadFromMenu && LoadedSceneName != SceneName.Prototype && LoadedSceneName != SceneName.Prototype_chai; //dev hack for prototyping
        
        SetupGameConfigs(useRealPlayerConfigs);

        // Each WaitForEndOfFrame in this coroutine spreads the setup work over separate frames.
        yield return new WaitForEndOfFrame();

        InitializeGameUI(useRealPlayerConfigs);

        yield return new WaitForEndOfFrame();

        // Door counts are rolled once here; SetupClues later reuses activeNumLockedDoors.
        activeNumJammedDoors = numJammedDoors.GetRandom();
        activeNumLockedDoors = numLockedDoors.GetRandom();
        // GhastSpawnerPrefab must be set whenever the Ghast is enabled; Awake copies it from
        // Config for menu and tutorial loads.
        if (!DisableGhast) {
            Instantiate(GhastSpawnerPrefab);
        }

        yield return new WaitForEndOfFrame();
        
        //grey box stuff (procedural layout stuff) - this code gets messy bc it handles weird conditions
        isProcedurallyGeneratedLevel = false;
        // LoadedSceneName wins when set; only when it is None are active scene names checked, with
        // the loaded-scene fallback off. Both tutorials count as procedural levels.
        if (LoadedSceneName != SceneName.None) {
            if(LoadedSceneName == SceneName.ProceduralLevel || LoadedSceneName == SceneName.ProceduralLevelBuilder || LoadedSceneName == SceneName.Tutorial1 || LoadedSceneName == SceneName.Tutorial3) {
                isProcedurallyGeneratedLevel = true;
            }
        } else if (IsCurrentScene(SceneName.ProceduralLevel, false) || IsCurrentScene(SceneName.ProceduralLevelBuilder, false) ||
                   IsCurrentScene(SceneName.Tutorial1, false) || IsCurrentScene(SceneName.Tutorial3, false)) {
            isProcedurallyGeneratedLevel = true;
        }

        if (isProcedurallyGeneratedLevel) {
            // The layout is chosen first, then adjusted below before GenerateCo builds it.
            yield return StartCoroutine(Singleton<ProceduralRoomGenerator>.instance.ChooseProceduralLevelLayout());

            //this is a hack because it doesn't make sense with the interior room trigger stuff
            if (Singleton<ProceduralRoomGenerator>.instance.UseLayoutMode) {
                DisableClues = true;
            }
            
            //greybox hack because we lose random choosef
            if (DidLoadFromMenu) {
                // Needs a ProceduralHouseLayout in the scene. Every random-child chooser and van
                // starting point, inactive ones included, is taken out of testMode before
                // generation.
                ProceduralHouseLayout houseLayout = FindObjectOfType<ProceduralHouseLayout>();
                houseLayout.env.GetComponentsInChildren<ProceduralChooseRandomChild>(true).ToList().ForEach(x => x.testMode = false);
                houseLayout.vanStartingPoints.GetComponentsInChildren<ProceduralVanStartingPoint>(true).ToList().ForEach(x => x.testMode = false);
            }
            
            //layout stuff
            yield return StartCoroutine(Singleton<ProceduralRoomGenerator>.instance.GenerateCo());
        } else { //interior room stuff - this is the old way we set it up (current default)
            // Only active root objects tagged Level are scanned, but every PotentialClue under
            // them is examined, inactive ones included.
            foreach (GameObject rootGameObject in SceneManager.GetActiveScene().GetRootGameObjects()) {
                if (!rootGameObject.CompareTag(Tags.Level) || !rootGameObject.activeSelf) {
                    continue;
                }
                PotentialClue[] potentialClues = rootGameObject.GetComponentsInChildren<PotentialClue>(true);
                foreach (PotentialClue potentialClue in potentialClues) {
                    //i probably should've done this the proper way, but i need decals in the levels to remain hidden until triggered with colliders. they're the only exception. the problem is that they are potential clues, but we don't want them to open until the player is close so i am just disabling them from level startup.
                    if (!potentialClue.transform.HasParentWithName("decors")) {
                        // Outside any decors parent, a clue is disabled only when its own object
                        // is inactive; under decors it is disabled when inactive anywhere up the
                        // hierarchy.
                        if (!potentialClue.gameObject.activeSelf) {
                            potentialClue.enabled = false;
                        }
                    } else {
                        if (!potentialClue.gameObject.activeInHierarchy) {
                            potentialClue.enabled = false;
                        }
                    }
                }
            }
            yield return new WaitForEndOfFrame();
            // The room helper setup runs only on this non-procedural path.
            Singleton<RoomControllerHelper>.instance.Setup();
        }

        yield return new WaitForEndOfFrame();
        //slight unopt but these are light so it's whatever since it's a startup thing anyway
        DoorObject[] doorObjects = FindObjectsOfType<DoorObject>();
        foreach (DoorObject doorObject in doorObjects) {
            doorObject.Setup();
        }

        Singleton<RoomController>.instance.Setup();
        // HandleCorpses works through the rooms RoomController has just set up.
        HandleCorpses();

        yield return new WaitForEndOfFrame(); //this optimizes FPS a little bit
        Singleton<RoomController>.instance.SetupAllObjectsInsideRooms();

        //setup player and enemy
        {
            // The player exists before the camera targets it, and ChooseEnemyType fills
            // currentBossEnemyStats for later boss code.
            PlayerController pc = SpawnPlayer();
            SetupCamera();
            ChooseEnemyType();
            yield return new WaitForEndOfFrame();
        }

        // Skipped when DisableClues is set, including by UseLayoutMode above.
        if (!DisableClues) {
            yield return StartCoroutine(SetupClues());
        }

        // Enemy spawning is awaited before the HUD reads health and items in SetupGameUI.
        yield return StartCoroutine(Singleton<HazardController>.instance.SpawnEnemies());

        SetupGameUI();
        SetupPotentialUtilities();

        yield return new WaitForEndOfFrame();

        TreeGeneratorArea[] treeGenAreas = FindObjectsOfType<TreeGeneratorArea>(); //slowww (part of critical loading)
        foreach(TreeGeneratorArea area in treeGenAreas) {
            area.Generate();
        }

        SetupWeather();

        if (!DidLoadFromMenu) { //this is mostly so that we don't break the tutorial when not loaded from the title screen menu
            //this is a backup we use if we haven't already set our boss type when loading up the game
            GameObject bossEnemyGo = GameObject.FindGameObjectWithTag(Tags.BossEnemy);
            if (bossEnemyGo) {
                currentBossEnemyStats = (BossEnemyStats) bossEnemyGo.GetComponentInChildren<Enemy>().enemyStats;
            }
        }

        // Setup pauses here, checking once per fixed update, until SetGameDifficulty is called
        // from the difficulty window.
        if (!DisableDifficultySelection) {
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowGameDifficultyWindow();
            while (!selectedGameDifficulty) {
                yield return new WaitForFixedUpdate();
            }
        }

        if (OpenAllDoors) {
            Singleton<RoomController>.instance.OpenAllDoors();
        }

        if (isProcedurallyGeneratedLevel) {
            Singleton<ProceduralRoomGenerator>.instance.ShowStory(false, HouseGenerationBoundType.UpperFloor);
        }

        // Level swappers run only outside greybox mode; corpse swappers already ran in
        // HandleCorpses.
        if (!greyboxMode) {
            PrefabSwapper[] swappers = FindObjectsOfType<PrefabSwapper>();
            foreach (PrefabSwapper swapper in swappers) {
                swapper.Execute();
            }
        }
        Singleton<PlayerStats>.instance.Setup(); //after all clue stuff
        Singleton<JournalWeaknessExploitationPopup>.instance.Setup();
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CarEngineParked);
        // Each ForceClue in the scene runs Setup here, after clue setup and player stats.
        FindObjectsOfType<ForceClue>().ToList().ForEach(x => {
            x.Setup();
        });

        // Boundary lookups happen here, so GetMinLevelBoundary and GetMaxLevelBoundary only work
        // from this point on.
        minLevelBoundary = GameObject.FindGameObjectWithTag(Tags.MinLevelBoundary);
        maxLevelBoundary = GameObject.FindGameObjectWithTag(Tags.MaxLevelBoundary);

        AmbientTreeController ambientTreeController = FindObjectOfType<AmbientTreeController>();
        // Scenes without an AmbientTreeController get no cricket loop; cricketAmbienceSource then
        // stays null, which the exit methods check.
        if (ambientTreeController) {
            ambientTreeController.AccountForWeather(weather);
            ambientTreeController.SpawnAmbientSounds();
            cricketAmbienceSource = MyEventController.PlayAudioEventLooped(ambientTreeController.cricketAmbience);
        }

        // Shader warmup runs while the loading screen is still up in both routes.
        Shader.WarmupAllShaders();

        Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.InGameAmbience, 2f, 0);
        if (EngineDrivingAudioSource != null) {
            EngineDrivingAudioSource.Fade(3f, 1f, 0f, () => {
                EngineDrivingAudioSource.Stop();
            });
        }
        
        // From the menu the loading screen lingers 1 s, fades over 1 s, and setup waits for the
        // fade. Started directly, it fades without waiting and the mouse is shown.
        if (DidLoadFromMenu) {
            yield return new WaitForSeconds(1f);
            Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(1f);
            yield return new WaitForSeconds(1f);
        } else {
            if(!DisableLoadingScreenOnGameStart) {
                Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(1f);
                MouseCursors.ShowMouse(true);
            }
        }

        //register tutorial delegates
        if (Singleton<TutorialPromptController>.HasInstance()) {
            Singleton<TutorialPromptController>.instance.AssignInGameDelegates();
        }

        //drive into mission
        if (!DisableDrivingIntoMission) {
            // With driving on, the player is hidden until DriveIntoMissionCo places them beside
            // the van; the start message follows in both branches unless disabled.
            Singleton<PlayerController>.instance.ShowPlayerGraphics(false, true);
            yield return StartCoroutine(DriveIntoMissionCo());
            if (!DisableStartMessage) {
                Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowStartGameMessage();
            }
        } else if (!DisableStartMessage) {
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowStartGameMessage();
        }
        
        // Menus and the event system controller come back only after the arrival sequence.
        Singleton<PlayerController>.instance.CanToggleMenus(true);
        if (Singleton<UIController>.instance.eventSystemController != null) {
            Singleton<UIController>.instance.eventSystemController.gameObject.SetActive(true);
        }
        
        // From here Update runs the dev keys, weather and boss damage.
        hasStartedMission = true;

        //analytics and steam
        HandleMissionSummary();
        AnalyticsController.BeginMission(); //analytics
    }

    /// <summary>
    /// determine mission summary stats
    /// </summary>
    private void HandleMissionSummary() {
        // A new container each mission; kills recorded earlier in this controller's life go to the
        // previous one.
        missionSummaryContainer = new MissionSummaryContainer();

        string missionLocation = Singleton<UIController>.instance.GetPanel<GameUIPanel>().GetStartGameMessageLocation();
        // The HUD's start-message location is lowercased and passed to ToUppercaseFirst. Without
        // one, the word Eerie is joined to Config.location.
        missionSummaryContainer.jobLocation = missionLocation == null ? "Eerie " + Config.location.ToString() : missionLocation.ToLower().ToUppercaseFirst();

        missionSummaryContainer.missionType = Config.title;

        //address information for the mission
        missionSummaryContainer.addressLineStreet = null;
        // Three mission types get fixed street lines; every other type leaves the street null.
        if (Config.currentJobSelectionMissionType == JobSelectionMissionType.None) {
            missionSummaryContainer.addressLineStreet = "12 Tin Alley Rd";
        } else if (Config.currentJobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6) {
            missionSummaryContainer.addressLineStreet = "183 Albert Rd";
        } else if (Config.currentJobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7) {
            missionSummaryContainer.addressLineStreet = "64 Hyperion St";
        }
    }

    private IEnumerator DriveIntoMissionCo() {
        // Plays the arrival. The van, tagged CarInventory, moves to a random starting point when a
        // house layout exists, and the camera follows it with lights on and edge darkness off
        // while the arrival clip plays at half speed. Then the driver door opens, the player
        // appears beside the van, and the camera returns to them.
        Transform vanTransform = GameObject.FindGameObjectWithTag(Tags.CarInventory).transform;
        // The van pulls up at the house layout's starting point for its turn, before its entrance.
        ProceduralHouseLayout houseLayout = FindObjectOfType<ProceduralHouseLayout>();
        Transform vanStartingTransform = houseLayout == null ? null : houseLayout.GetRandomVanStartingTransform();
        if (vanStartingTransform != null) {
            vanTransform.position = vanStartingTransform.position;
        }
        Singleton<CameraController>.instance.SetTarget(vanTransform);
        Singleton<CameraController>.instance.EnablePostEdgeDakness(false);
        Singleton<TrunkInventoryController>.instance.TurnLightsOn(true);
        Animation vanAnimation = vanTransform.GetComponent<Animation>();
        vanAnimation.Play("house_layout_single_1_normal_1");
        vanAnimation["house_layout_single_1_normal_1"].speed = 0.5f;
        // AnimationState.length is the clip's length at normal speed, so at 0.5 speed this wait
        // covers half the playback and the loop below waits out the rest; a 4 s clip takes about 8
        // s in total.
        yield return new WaitForSeconds(vanAnimation["house_layout_single_1_normal_1"].length);
        while (vanAnimation.isPlaying) {
            yield return null;
        }
        Singleton<TrunkInventoryController>.instance.OpenFrontDriverDoor(true);
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorOpen);
        yield return new WaitForSeconds(0.5f);
        Singleton<TrunkInventoryController>.instance.TurnLightsOn(false);
        Singleton<CameraController>.instance.EnablePostEdgeDakness(true);
        Singleton<CameraController>.instance.SetTarget(Singleton<PlayerController>.instance.transform);
        // The player is placed 1.5 units along the van's right and 0.25 along its forward.
        Singleton<PlayerController>.instance.transform.position = vanTransform.position + (vanTransform.right * 1.5f) + (vanTransform.forward * 0.25f);
        Singleton<PlayerController>.instance.ShowPlayerGraphics(true, false);
        yield return new WaitForSeconds(0.25f);
        Singleton<TrunkInventoryController>.instance.OpenFrontDriverDoor(false);
        yield return new WaitForSeconds(0.35f);
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CarEngineParked);
    }
    
    /// <summary>
    /// Static state survives scene changes, so this puts the shared lists, counters and events back
    /// to their starting values before another mission. Events become empty lambdas rather than
    /// null so they can be invoked with no subscribers. Lists are replaced or cleared so nothing
    /// from the previous mission remains in them.
    /// </summary>
    public static void ClearAllStaticVariables() {
        Config = null;
        
        LoadedSceneName = SceneName.None;
        HasEndedMission = false;
        DidLoadFromMenu = false;
        
        OnClueCheatModeToggled = (a) => {};
        OnKilledEnemy = (a) => {};
        
        Enemy.allEnemies = new List<Enemy>();
        Enemy.timeOfLastAttack = 0;
        Enemy._lastEnemyToAttackPlayer = string.Empty;

        ThrowableObject.AllThrowableObjects = new List<ThrowableObject>();

        HazardController.allEnemyHazards = new List<EnemyHazard>();
        HazardController.timeOfLastAttack = 0;
        HazardController._lastHazardToAttackPlayer = string.Empty;

        TreeGeneratorArea.ResetStaticVariables();

        ClueMono.ResetStaticVariables(); //STATIC VARIABLE
        InventorySlotItem.ResetStaticVariables();
        ItemDataUiSlot.ResetStaticVariables();

        TrapItem.AllTraps = new List<TrapItemMono>();
        TrapItem.OnTrapPlaced = (a) => {};
        MyToggleTrapSpawner.activeTrapSpawner = null;
        TentacleController.allTentacles = new List<Transform>();

        JournalTreeController.OnDecipheredEnemyCorrectly = () => {};
        JournalTreeController.OnClueDroppedInSlot = () => {};
        JournalCluePagesController.OnClickedClueTopTab = (a) => {};
        JournalSelectableTextHighlight.Highlights = new List<JournalSelectableTextHighlight>();
        JournalSelectableTextHighlight.OnAddedHighlight = (a) => {};
        JournalSelectableTextHighlight.OnRemovedHighlight = (a) => {};

        NodeCanvas.Tasks.Actions.Spawner.AllSpawnerOwners = new List<NodeCanvas.Tasks.Actions.Spawner.SpawnerOwner>();

        MyAttackMelee.OnAttackDodgeTiming = () => {};

        GunItem.onUpdateAmmo = (a) => {};
        GunItem.OnEnteredPrecisionMode = () => { };
        GunItem.runtimeStats = new Dictionary<InventoryItem, GunItemRuntimeStats>();
        BaseItem.onEquippedCallback = (BaseItem a) => {};
        BaseItem.onUnequippedCallback = (BaseItem a) => {};
        BaseItem.onUpdateQuantity = (int a, int b) => {};
        TorchItem.OnToggleTorch = (a) => {};
        DoorObject.OnKickedDoorOpen = (a) => {};
        DoorObject.OnJammedDoorRattle = () => {};
        JammedDoorCollider.OnUnlockedJammedDoor = () => {};
        InventoryController.OnExtraGearEquipped = (a) => {};

        TutorialCompleteChecklistItemTrigger.OnFoundBloodyCorpse = () => {};
        TutorialCompleteChecklistItemTrigger.canTrigger = false;

        MyEventController.LoopedSourcesInMission.Clear();
        
        ProceduralHideObjectOnHouseEntered.ObjectsToHide.Clear();
        ProceduralTriggerInteriorRoomVisuals.AllTriggers.Clear();

        ScreenWarningController.OnGhastWarningMessage = () => {};
    }

    private void RegisterGameDataCallbacks() {
        // Removing before adding keeps repeated calls from stacking: two calls in a row still
        // leave one OnPlayerLeveledUp handler from this controller.
        PlayerData.onPlayerLeveledUp -= OnPlayerLeveledUp;
        PlayerData.onPlayerLeveledUp += OnPlayerLeveledUp;
    }

    private void UnregisterGameDataCallbacks() {
        // Called from LoadBackToJobSelection so this controller stops reacting to level-ups once
        // the mission is left.
        PlayerData.onPlayerLeveledUp -= OnPlayerLeveledUp;
    }
    
    /// <summary>
    /// Procedural levels delegate to the generator. Otherwise one random storage shelf is kept and
    /// set up, and every other storage shelf has its utility removed. With no shelves nothing
    /// happens, and other utility types are left alone.
    /// </summary>
    private void SetupPotentialUtilities() {
        if (isProcedurallyGeneratedLevel) {
            Singleton<ProceduralRoomGenerator>.instance.SetupPotentialUtilities();
        } else {
            List<PotentialUtility> potentialUtilities = FindObjectsOfType<PotentialUtility>().ToList();
            List<PotentialUtility> potentialStorageShelves = potentialUtilities.Where(x => x.utilityType == UtilityType.StorageShelf).ToList();
            if (potentialStorageShelves.Count > 0) {
                PotentialUtility randomStorageShelf = potentialStorageShelves.RandomElementAndRemove();
                randomStorageShelf.Setup();
            }
            potentialStorageShelves.ForEach(x => x.RemoveUtility());
        }
    }

    private void SetupGameConfigs(bool useRealPlayerConfigs) {
        // ConfigData is set up before ItemDatabase; ChooseEnemyType later reads
        // ConfigData.enemyConfig.
        Singleton<ConfigData>.instance.Setup();
        Singleton<ItemDatabase>.instance.Setup(useRealPlayerConfigs);
    }

    /// <summary>
    /// Thins corpses indoors, then outdoors unless disabled. Outside greybox mode, it then runs the
    /// PrefabSwapper under each corpse FindObjectsOfType returns.
    /// </summary>
    private void HandleCorpses() {
        HandleInteriorCorpses();
        if (!DisableExteriorCorpseHandling) {
            HandleExteriorCorpses();
        }
        
        //swap corpses optimization
        if(!greyboxMode) {
            Corpse[] bodies = FindObjectsOfType<Corpse>();
            foreach(Corpse body in bodies) {
                PrefabSwapper swapper = body.GetComponentInChildren<PrefabSwapper>();
                if(swapper != null) {
                    swapper.Execute();
                }
            }
        }
    }

    /// <summary>
    /// Two passes over indoor rooms. First, each room with corpses keeps one randomly chosen corpse
    /// and destroys the others. Then a target total is rolled from numCorpses and whole rooms are
    /// emptied at random until the excess is gone. Example: 18 rooms with one corpse each and a
    /// roll of 13 give diff 5, so five random rooms lose their corpse; a roll of 18 or more removes
    /// nothing.
    /// </summary>
    private void HandleInteriorCorpses() {
        List<RoomInfo> interiorRooms = Singleton<RoomController>.instance.GetRooms().Where(x => {
            return !x.IsOutside && x.GetCorpses().Count > 0;
        }).ToList();
        foreach (RoomInfo room in interiorRooms) {
            Corpse corpseToKeep = room.GetCorpses().RandomElementAndRemove();
            foreach (Corpse corpse in room.GetCorpses()) {
                Destroy(corpse.gameObject);
            }
            room.GetCorpses().Clear();

            // The chosen corpse is added back after Clear, so the room's list ends with just that
            // one.
            room.GetCorpses().Add(corpseToKeep);
        }

        // Rooms with no corpses are dropped, so the random picks below only land on rooms that
        // still have one.
        interiorRooms.RemoveAll((x) => x.GetCorpses().Count == 0);
        int numCorpsesLeft = numCorpses.GetRandom();
        int corpseCount = interiorRooms.Sum(x => x.GetCorpses().Count);
        int diff = corpseCount - numCorpsesLeft;
        // Each pass empties one room and removes it from the list; the Exists check ends the loop
        // once no listed room has corpses.
        for (int i = diff; i > 0 && interiorRooms.Exists(x => x.GetCorpses().Count > 0); i--) {
            // Random.Range with int arguments excludes the upper bound, so the index is always
            // valid for the shrinking list.
            int index = Random.Range(0, interiorRooms.Count);
            RoomInfo selectedRoom = interiorRooms[index];
            foreach (Corpse corpse in selectedRoom.GetCorpses()) {
                Destroy(corpse.gameObject);
            }
            selectedRoom.GetCorpses().Clear();
            interiorRooms.RemoveAt(index);
        }
    }

    /// <summary>
    /// Each outdoor room with corpses keeps at most one random corpse under a frontyard parent and
    /// one under a backyard parent, destroying the rest of each group. Corpses under neither parent
    /// are dropped from the room's list but not destroyed.
    /// </summary>
    private void HandleExteriorCorpses() {
        List<RoomInfo> exteriorRooms = Singleton<RoomController>.instance.GetRooms().Where(x => {
            return x.IsOutside && x.GetCorpses().Count > 0;
        }).ToList();
        foreach (RoomInfo room in exteriorRooms) {
            List<Corpse> frontyard = room.GetCorpses().Where(x => x.transform.HasParentWithName("frontyard") != null).ToList();
            List<Corpse> backyard = room.GetCorpses().Where(x => x.transform.HasParentWithName("backyard") != null).ToList();
            room.GetCorpses().Clear();

            if (frontyard.Count > 0) {
                Corpse frontyardRandom = frontyard.RandomElementAndRemove();
                foreach (Corpse corpse in frontyard) {
                    Destroy(corpse.gameObject);
                }
                room.GetCorpses().Add(frontyardRandom);
            }

            if (backyard.Count > 0) {
                Corpse backyardRandom = backyard.RandomElementAndRemove();
                foreach (Corpse corpse in backyard) {
                    Destroy(corpse.gameObject);
                }
                room.GetCorpses().Add(backyardRandom);
            }
        }
    }

    /// <summary>
    /// Takes a random boss of the Poltergeists family, or the configured type, then calls
    /// SetWeaknessStats on the chosen stats.
    /// </summary>
    private EnemyType ChooseEnemyType() {
        if (useRandomEnemy) {
            currentBossEnemyStats = ConfigData.enemyConfig.GetRandomBossEnemy(FamilyTraitAttribute.Poltergeists);
        } else {
            currentBossEnemyStats = ConfigData.enemyConfig.GetBossEnemyStats(enemyType);
        }

        currentBossEnemyStats.SetWeaknessStats();
        return currentBossEnemyStats.enemyType;
    }

    /// <summary>
    /// Reuses the existing player singleton when there is one, otherwise instantiates the player
    /// prefab; Setup runs in both cases.
    /// </summary>
    private PlayerController SpawnPlayer() {
        if (!Singleton<PlayerController>.HasInstance()) {
            GameObject player = Instantiate(Singleton<Prefabs>.instance.Player);
            PlayerController pc = player.GetComponent<PlayerController>();
            pc.Setup();
            return pc;
        } else {
            Singleton<PlayerController>.instance.Setup();
            return Singleton<PlayerController>.instance;
        }
    }

    private void SetupCamera() {
        Singleton<CameraController>.instance.Setup(Singleton<PlayerController>.instance.transform);
    }

    private IEnumerator SetupClues() {
        // Tutorial1 passes every clue family except Evp; other scenes pass null. Each tool range
        // is rolled once for this call, while the locked-door count reuses the value rolled in
        // BeginMissionCo.
        List<ClueFamilyType> availableClueFamilyTypes = null;
        if (SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString() || LoadedSceneName == SceneName.Tutorial1) {
            availableClueFamilyTypes = ((ClueFamilyType[]) System.Enum.GetValues(typeof(ClueFamilyType))).ToList();
            availableClueFamilyTypes.RemoveAll(x => x == ClueFamilyType.Evp); //this is because we replace EMF with EVP to open the room the evidence is in so we just need to do this hack
        }
        yield return StartCoroutine(Singleton<ClueController>.instance.SetupClues(numEmfClues.GetRandom(), numParabolicMicClues.GetRandom(), numThermalScannerClues.GetRandom(), 
            numUvClues.GetRandom(), activeNumLockedDoors, availableClueFamilyTypes));
    }

    /// <summary>
    /// Refreshes health, player stats and the medkit and stimpack icons after clues and enemies are
    /// in place.
    /// </summary>
    private void SetupGameUI() {
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerHealth();
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdatePlayerStats();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateMedkitIcon(Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Medkit));
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateStimpackIcon(Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Stimpack));
    }

    /// <summary>
    /// Menu loads may pick a random weather from all WeatherEnum values when the config asks. Sunny
    /// plays nothing, and each rain type starts a looped sound kept in weatherAudio so the exit
    /// paths can stop it.
    /// </summary>
    private void SetupWeather() {
        if (DidLoadFromMenu && Config.useRandomWeather) { //for testing only, to have diversity in mission weathers
            weather = ((WeatherEnum[]) System.Enum.GetValues(typeof(WeatherEnum))).ToList().RandomElement();
        }

        switch (weather) {
            case WeatherEnum.Sunny:
                break;
            case WeatherEnum.LightRain:
                weatherAudio = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.LightRain);
                break;
            case WeatherEnum.Thunderstorms:
                weatherAudio = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.HeavyRain);
                break;
        }
    }

    /// <summary>
    /// Does nothing until BeginMissionCo finishes. While the dev panel is open, B summons the boss,
    /// minus halves the time scale, plus doubles it, and 0 toggles pause.
    /// </summary>
    private void Update() {
        if (hasStartedMission) {
            if (Singleton<UIController>.instance.GetPanel<DevUIPanel>().IsShowingDevUI()) {
                if (Input.GetKeyDown(KeyCode.B)) {
                    SummonBoss();
                }

                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
                    // With the value itself as the maximum, only the 0.25 floor applies: 0.5
                    // halves to 0.25 and stays there, and a paused 0 becomes 0.25.
                    Time.timeScale /= 2f;
                    Time.timeScale = Mathf.Clamp(Time.timeScale, 0.25f, Time.timeScale);
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().UpdateTimeScale();
                }

                if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
                    // Here the value is its own minimum, so only the 64 ceiling applies: 32
                    // doubles to 64, 64 stays 64, and a paused 0 stays 0.
                    Time.timeScale *= 2f;
                    Time.timeScale = Mathf.Clamp(Time.timeScale, Time.timeScale, 64f);
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().UpdateTimeScale();
                }

                if (Input.GetKeyDown(KeyCode.Alpha0)) {
                    // Any non-zero scale pauses; a paused game resumes at 1, not at its earlier
                    // speed.
                    Time.timeScale = Time.timeScale == 0f ? 1 : 0;
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().UpdateTimeScale();
                }
            }

            HandleWeather();
            HandleBossDamageOutside();
        }
    }

    /// <summary>
    /// Damages the player every frame they are outdoors after the boss is summoned, until it dies,
    /// the mission ends or the journal opens. Damage per frame is max health ×
    /// BossOutsideDpsPercentage × deltaTime, a fixed share of max health per second: 200 max health
    /// at 0.05 loses 10 per second. Acid rain is shown during the damage and hidden otherwise.
    /// </summary>
    private void HandleBossDamageOutside() {
        if (hasSummonedBoss && !HasEndedMission && !Singleton<PlayerController>.instance.IsPlayerInside()
            && !Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>() && !didKillBoss) {
            Singleton<PlayerController>.instance.TakeDamage(
                Singleton<PlayerStats>.instance.GetMaxHealth() * Singleton<GameSettings>.instance.BossOutsideDpsPercentage * Time.deltaTime,
                bossEnemy, true);
            // True when the rain is just appearing, either not yet created or currently hidden.
            // Only then is it pre-simulated for 3 s and played, so it shows up already falling.
            bool showingAcidRain = acidRainGo == null || !acidRainGo.activeSelf;
            if (acidRainGo == null) {
                acidRainGo = Instantiate(Singleton<Prefabs>.instance.AcidRain);
            } else {
                acidRainGo.gameObject.SetActive(true);
            }
            if (showingAcidRain) {
                ParticleSystem acidRainParticles = acidRainGo.GetComponent<ParticleSystem>();
                acidRainParticles.Simulate(3f);
                acidRainParticles.Play();
            }
        } else {
            if (acidRainGo) {
                acidRainGo.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sunny only renews its timer every 2 to 6 s. Thunderstorms every 6 to 15 s flash lightning
    /// when the player is outdoors and play thunder unless they are in a shadow room, and LightRain
    /// has no timed events. For any non-sunny weather, the rain effect shows only outdoors, outside
    /// shadow rooms and with the journal closed.
    /// </summary>
    private void HandleWeather() {
        switch (weather) {
            case WeatherEnum.Sunny:
                if (weatherTimer < Time.time) {
                    weatherTimer = Time.time + Random.Range(2f, 6f);
                }
                break;
            case WeatherEnum.Thunderstorms:
                if (weatherTimer < Time.time) {
                    weatherTimer = Time.time + Random.Range(6f, 15f);
                    if (!Singleton<PlayerController>.instance.IsPlayerInside() && !Singleton<PlayerController>.instance.IsInShadowRoom()) {
                        Instantiate(Singleton<Prefabs>.instance.LightningFlash);
                    }

                    if (!Singleton<PlayerController>.instance.IsInShadowRoom()) {
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.ThunderStrike, 0.05f, Random.Range(0.9f, 1f));
                    }
                }
                break;
        }

        if (weather != WeatherEnum.Sunny) {
            if (!Singleton<PlayerController>.instance.IsPlayerInside() && !Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>()
                                                                       && !Singleton<PlayerController>.instance.IsInShadowRoom()) {
                // Created on the first frame it is needed, as heavy rain for thunderstorms and
                // light rain otherwise; later frames only toggle it.
                if (weatherRainGo == null) {
                    GameObject prefabToInstantiate = Singleton<Prefabs>.instance.LightRain;
                    if (weather == WeatherEnum.Thunderstorms) {
                        prefabToInstantiate = Singleton<Prefabs>.instance.HeavyRain;
                    }
                    weatherRainGo = Instantiate(prefabToInstantiate);
                } else {
                    weatherRainGo.gameObject.SetActive(true);
                }
            } else {
                if (weatherRainGo) {
                    weatherRainGo.gameObject.SetActive(false);
                }
            }
        }
    }

    public void KilledBirdFromTree() {
        // Every kill from the GameSettings threshold onward, outside the tutorials, spawns a
        // mother bird and unlocks the achievement; with a threshold of 5, kills 5, 6 and so on
        // each spawn one.
        numBirdsKilledFromTree++;

        if (numBirdsKilledFromTree >= Singleton<GameSettings>.instance.BirdCountForMotherBird && !IsCurrentScene(SceneName.Tutorial1) && !IsCurrentScene(SceneName.Tutorial3)) {
            Instantiate(Singleton<Prefabs>.instance.EpicMotherBird);
            SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.SUMMONED_MOTHER_BIRD);
        }
    }

    private void OnGUI() {
        // Developer panel drawn with immediate-mode GUI, only while the dev UI is showing and a
        // mission is active. Unity calls OnGUI for several events per frame, so clicks are read
        // from Event.current. A master button hides the rest, which covers pending spawns, cleanup
        // buttons, view toggles, weapon loadouts, clue options and enemy spawn buttons.
        if (Singleton<UIController>.instance.GetPanel<DevUIPanel>().IsShowingDevUI() && MainMenuController.IsInMission()) {
            if (GUILayout.Button(isGuiButtonsToggledOff ? "Show All Buttons" : "Hide All Buttons")) {
                isGuiButtonsToggledOff = !isGuiButtonsToggledOff;
            }
            if (!isGuiButtonsToggledOff) {
                if (nextMinionToSpawn != EnemyMinionType.None) {
                    //draw a sphere to show where minion will be spawned
                    if (nextMinionToSpawnSphere == null) {
                        // The marker is created on first use and then follows the mouse point on
                        // the camera's plane.
                        nextMinionToSpawnSphere = Log.DrawPrimitive(PrimitiveType.Sphere, Singleton<CameraController>.instance.GetMousePositionOnPlane(), new Color(1, 0, 0, 0.5f), 0.25f);
                    } else {
                        nextMinionToSpawnSphere.transform.position = Singleton<CameraController>.instance.GetMousePositionOnPlane();
                    }
            
                    //spawn the minion where we click
                    if (Event.current.type == EventType.MouseDown) {
                        // Left-click spawns the armed type at the marker with the player's
                        // rotation and gives minions, furniture throwers and ground hands pack id
                        // 10000. Spiderlings and blood crawlers also get the StandaloneSpawn
                        // blackboard flag. The type stays armed, so further clicks spawn more.
                        if (Event.current.button == 0) {
                            Vector3 position = nextMinionToSpawnSphere.transform.position;
                            Vector3 rotation = Singleton<PlayerController>.instance.transform.eulerAngles;
                            GameObject enemyGameObject = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(nextMinionToSpawn);
                            Enemy enemy = enemyGameObject.GetComponentInChildren<Enemy>();
                            enemyGameObject.transform.position = position;
                            enemyGameObject.transform.eulerAngles = rotation;
                            if (enemy != null && !enemy.enemyStats.IsBossEnemy()) {
                                MinionEnemyStats mes = (MinionEnemyStats) enemy.enemyStats;
                                if (mes.minionType == EnemyMinionType.Spiderling || mes.minionType == EnemyMinionType.BloodCrawler) {
                                    enemy.GetComponentInChildren<NodeCanvas.Framework.Blackboard>().SetValue("StandaloneSpawn", true);
                                }
                                enemy.SetPackId(10000);
                            }
                            if (nextMinionToSpawn.IsFurnitureThrower()) {
                                enemyGameObject.GetComponent<FurnitureThrower>().SetPackId(10000);
                            } else if (nextMinionToSpawn == EnemyMinionType.GroundHand) {
                                enemyGameObject.GetComponentInChildren<Enemy>(true).SetPackId(10000);
                            }
                        }
                        // Right-click removes the marker and disarms spawning.
                        if (Event.current.button == 1) {
                            if (nextMinionToSpawnSphere != null) {
                                Destroy(nextMinionToSpawnSphere);
                            }
                            nextMinionToSpawn = EnemyMinionType.None;
                        }
                    }
                }

                // While a clue spawn is pending, the marker follows whatever the mouse ray hits,
                // and the UV steps show their prompt at the cursor.
                if (nextClueToSpawnSphere != null) {
                    if (nextInvestigationClueType == InvestigationClueType.UV) {
                        if (spawnUvClueProcess == 0) {
                            GUI.Label(new Rect(Input.mousePosition.x - 150, Screen.height - Input.mousePosition.y, 300, 50), "Right-click to choose corpse to spawn trail from");
                        }
                        if (spawnUvClueProcess == 1) {
                            GUI.Label(new Rect(Input.mousePosition.x - 150, Screen.height - Input.mousePosition.y, 300, 50), "Right-click to choose target clue for UV trail (only pick ground objects)");
                        }
                    }
                    nextClueToSpawnSphere.transform.position = Singleton<CameraController>.instance.GetMouseOverGameObject().point;

                    if (Event.current.type == EventType.MouseDown) {
                        if (Event.current.button == 0) {
                            // Finds the furniture nearest the marker, skipping furniture whose
                            // ClueMono is important and, in the first UV step, anything without a
                            // corpse beneath it. With no match the click does nothing.
                            List<ProceduralFurniture> potentialFurniture = FindObjectsOfType<ProceduralFurniture>().ToList();
                            GameObject nearestFurniture = null;
                            float currentDist = float.PositiveInfinity;
                            foreach (ProceduralFurniture furniture in potentialFurniture) {
                                ClueMono clueMono = furniture.gameObject.GetComponent<ClueMono>();
                                if (clueMono != null && clueMono.IsImportant()) {
                                    continue;
                                }
                                if (nextInvestigationClueType == InvestigationClueType.UV && spawnUvClueProcess == 0 && furniture.GetComponentInChildren<Corpse>() == null) {
                                    continue;
                                }

                                float dist = Vector3.Distance(nextClueToSpawnSphere.transform.position, furniture.gameObject.transform.position);
                                if (dist < currentDist) {
                                    currentDist = dist;
                                    nearestFurniture = furniture.gameObject;
                                }
                            }

                            if (nearestFurniture != null) {
                                if (nextInvestigationClueType == InvestigationClueType.UV) {
                                    // UV step 0 stores the corpse and advances. Step 1 forces a UV
                                    // clue on the target, starts the corpse's trail coroutine on
                                    // LoadingScreenController, resets the steps and removes the
                                    // marker.
                                    if (spawnUvClueProcess == 0) {
                                        spawnUvClueCorpse = nearestFurniture.GetComponentInChildren<Corpse>();
                                        if (spawnUvClueCorpse != null) {
                                            spawnUvClueProcess = 1;
                                        }
                                    } else if (spawnUvClueProcess == 1) {
                                        ForceClue forceClue = nearestFurniture.AddComponent<ForceClue>();
                                        forceClue.investigationClueType = nextInvestigationClueType;
                                        forceClue.ManualSetup();
                                        Singleton<LoadingScreenController>.instance.StartCoroutine(spawnUvClueCorpse.Hack_MakeBlacklightClue(nearestFurniture));
                                        spawnUvClueProcess = 0;
                                        spawnUvClueCorpse = null;
                                        Destroy(nextClueToSpawnSphere);
                                    }
                                } else {
                                    // Other tools add a ForceClue with a random family unless a
                                    // specific family or evidence type is chosen. The family
                                    // option is checked first, and each option loads all matching
                                    // ClueStats from Resources and picks one at random. The marker
                                    // stays, so more clues can be placed.
                                    ForceClue forceClue = nearestFurniture.AddComponent<ForceClue>();
                                    forceClue.investigationClueType = nextInvestigationClueType;
                                    forceClue.useRandomFamilyType = !spawnSpecificClueFamily;
                                    if (spawnSpecificClueFamily) {
                                        forceClue.overrideClueStats = new List<ClueStats>();
                                        List<ClueStats> mclueStats = Resources.LoadAll<ClueStats>("Config/Clues/Clues").ToList();
                                        ClueStats randomClueStats = mclueStats.Where(x => x.FamilyType == spawnSpecificClueFamilyType).ToList().RandomElement();
                                        forceClue.overrideClueStats.Add(randomClueStats);
                                    } else if (spawnSpecificEvidence) {
                                        forceClue.overrideClueStats = new List<ClueStats>();
                                        List<ClueStats> mclueStats = Resources.LoadAll<ClueStats>("Config/Clues/Evidence").ToList();
                                        ClueStats randomClueStats = mclueStats.Where(x => x.ClueEvidenceType == spawnSpecificEvidenceType).ToList().RandomElement();
                                        forceClue.overrideClueStats.Add(randomClueStats);
                                    }
                                    forceClue.ManualSetup();
                                }
                            }
                        }

                        // Right-click cancels and also resets the UV steps.
                        if (Event.current.button == 1) {
                            Destroy(nextClueToSpawnSphere);
                            spawnUvClueProcess = 0;
                            spawnUvClueCorpse = null;
                        }
                    }
                }

                GUILayout.Label("Misc options");
                // Kills tracked enemies through TakeDamage, walking the list from the end, then
                // strips curses from clocks, doors, TVs, corpses and paintings found in the scene.
                if (GUILayout.Button("Kill all Enemies and hazards")) {
                    if (Enemy.allEnemies != null) {
                        for (int i = Enemy.allEnemies.Count - 1; i >= 0; i--) {
                            if (Enemy.allEnemies[i] != null) {
                                if (!Enemy.allEnemies[i].enemyStats.IsBossEnemy() && ((MinionEnemyStats) Enemy.allEnemies[i].enemyStats).minionType == EnemyMinionType.None) {
                                    return;
                                }
                                Enemy.allEnemies[i].TakeDamage(1000000, 0f, new RaycastHit(), default(Vector3), false, true);
                            }
                        }
                    }

                    WallClock[] clocks = FindObjectsOfType<WallClock>();
                    clocks.ToList().Where(x => x.IsCursed).ToList().ForEach(x => x.Hack_RemoveCursedClock());
                    
                    DoorObject[] doorObjects = FindObjectsOfType<DoorObject>();
                    doorObjects.ToList().Where(x => x.IsCreakingDoor()).ToList().ForEach(x => x.Hack_RemoveCreakingDoorSpawner());
                    doorObjects = FindObjectsOfType<DoorObject>();
                    doorObjects.ToList().Where(x => x.IsDoorMimic()).ToList().ForEach(x => x.Hack_RemoveDoorMimic());

                    Television[] tvs = FindObjectsOfType<Television>();
                    tvs.ToList().Where(x => x.IsCursed).ToList().ForEach(x => x.Hack_RemoveCursedTv());

                    Corpse[] corpses = FindObjectsOfType<Corpse>();
                    corpses.ToList().Where(x => x.IsCursed).ToList().ForEach(x => x.Hack_RemoveInfestedCorpse());
                    corpses = FindObjectsOfType<Corpse>();
                    corpses.ToList().Where(x => x.IsCursed).ToList().ForEach(x => x.Hack_RemoveParasiticCorpse());

                    WallPainting[] paintings = FindObjectsOfType<WallPainting>();
                    paintings.ToList().Where(x => x.IsCursed).ToList().ForEach(x => x.Hack_RemoveCursedPainting());
                } else if (GUILayout.Button("Clear all dead enemy corpses")) {
                    // Removes behaviour-tree objects that have no Enemy component on the same
                    // object, plus ragdoll clones found by name.
                    BehaviourTreeOwner[] sitsInLevel = FindObjectsOfType<BehaviourTreeOwner>();
                    foreach (BehaviourTreeOwner si in sitsInLevel) { //clear all corpses, but not the player
                        if (si != null && si.GetComponent<Enemy>() == null) {
                            Destroy(si.gameObject);
                        }
                    }

                    GameObject[] gos = FindObjectsOfType<GameObject>();
                    gos.Where(x => x.name == "Ghoul_ragdoll(Clone)").ToList().ForEach(x => Destroy(x));
                } else if (GUILayout.Button("Clear all decals (blood, bullets etc)")) {
                    Decal[] decals = FindObjectsOfType<Decal>();
                    foreach (Decal decal in decals) {
                        if (decal != null) {
                            Destroy(decal.gameObject);
                        }
                    }
                } else if (GUILayout.Button("Heal Player")) {
                    // Adds 1000 health and refreshes both health displays.
                    Singleton<PlayerStats>.instance.AddToCurrentHealth(1000);
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerHealth();
                    Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdatePlayerStats();
                } else if (GUILayout.Button(isHudToggledOff ? "Show HUD" : "Hide HUD")) {
                    isHudToggledOff = !isHudToggledOff;
                    // Fades the HUD and equipment panels through CanvasGroup alpha, adding a
                    // CanvasGroup on first use; the panels stay active.
                    CanvasGroup panelHud = Singleton<UIController>.instance.GetPanel<GameUIPanel>().gameObject.GetOrAddComponent<CanvasGroup>();
                    CanvasGroup panelEquipmentStats = Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().gameObject.GetOrAddComponent<CanvasGroup>();
                    panelHud.alpha = isHudToggledOff ? 0 : 1;
                    panelEquipmentStats.alpha = isHudToggledOff ? 0 : 1;
                } else if (GUILayout.Button(isCrosshairOff ? "Show Crosshair" : "Hide Crosshair")) {
                    isCrosshairOff = !isCrosshairOff;
                    Cursor.visible = !isCrosshairOff;
                } else if (GUILayout.Button("Hide Prototype Indicators")) {
                    // Turns off showPrototypeActions on every ranged-attack task in each listed
                    // enemy's behaviour tree.
                    foreach (Enemy enemy in Enemy.allEnemies) {
                        if (enemy != null && enemy.blackboard != null) {
                            enemy.blackboard.GetComponent<BehaviourTreeOwner>().behaviour.GetAllTasksOfType<MyAttackRanged>().ToList().ForEach(x => x.showPrototypeActions = false);
                        }
                    }
                }
                
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(isCrosshairInDotForm ? "Put Crosshair back to normal" : "Replace Crosshair with dot")) {
                    // Swaps the system cursor for the dev panel's dot child, or back.
                    isCrosshairInDotForm = !isCrosshairInDotForm;
                    
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().transform.FindChild("DotIcon (debug)").gameObject.SetActive(isCrosshairInDotForm);
                    Cursor.visible = !isCrosshairInDotForm;
                }

                GUILayout.BeginVertical();
                // Dot size changes by 0.05 on x and y per click. Shrinking clamps each axis at 0,
                // so 0.03 becomes 0 rather than -0.02.
                if (GUILayout.Button("Increase size of Crosshair dot")) {
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().transform.FindChild("DotIcon (debug)").transform.localScale += new Vector3(.05f, .05f, 0f);
                }
                else if (GUILayout.Button("Decrease size of Crosshair dot")) {
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().transform.FindChild("DotIcon (debug)").transform.localScale -= new Vector3(.05f, .05f, 0f);
                    Vector3 localScale = Singleton<UIController>.instance.GetPanel<DevUIPanel>().transform.FindChild("DotIcon (debug)").transform.localScale;
                    localScale = new Vector3(Mathf.Max(localScale.x, 0f), Mathf.Max(localScale.y, 0f), Mathf.Max(localScale.z, 0f));
                    Singleton<UIController>.instance.GetPanel<DevUIPanel>().transform.FindChild("DotIcon (debug)").transform.localScale = localScale;
                }
                GUILayout.EndVertical();
                
                GUILayout.EndHorizontal();

                if (GUILayout.Button(highlightsOff ? "Show Highlight Outline" : "Hide Highlight Outline")) {
                    // Turns the highlighter camera off or on when there is one.
                    highlightsOff = !highlightsOff;
                    if (Singleton<CameraController>.instance.highlighterCamera != null) {
                        Singleton<CameraController>.instance.highlighterCamera.GetComponent<Camera>().enabled = !highlightsOff;
                    }
                }

                GUILayout.Label("Weapon Loadouts");
                // Each loadout button replaces the player and trunk items through
                // ItemDatabase.Hack_Setup.
                foreach (Hack_WeaponsLoadout loadout in Singleton<GameSettings>.instance.Hack_WeaponsLoadouts) {
                    if (GUILayout.Button("Loadout: " + loadout.loadoutName)) {
                        Singleton<ItemDatabase>.instance.Hack_Setup(loadout.playerItems, loadout.trunkItems);
                    }
                }

                GUILayout.Label("Clue Spawns");

                GUILayout.BeginHorizontal();
                // Toggles are redrawn each event from their current values. The picker lists
                // appear only when the matching show toggle is on, and family again takes
                // precedence over evidence.
                spawnSpecificClueFamily = GUILayout.Toggle(spawnSpecificClueFamily, "Spawn Specific Clue Family?");
                GUILayout.Label($"selected type: {spawnSpecificClueFamilyType}");
                GUILayout.EndHorizontal();
                showSpecificClueFamily = GUILayout.Toggle(showSpecificClueFamily, "Show Clue Families Types?");

                GUILayout.BeginHorizontal();
                spawnSpecificEvidence = GUILayout.Toggle(spawnSpecificEvidence, "Spawn Specific Evidence?");
                GUILayout.Label($"selected type: {spawnSpecificEvidenceType}");
                GUILayout.EndHorizontal();
                showSpecificEvidence = GUILayout.Toggle(showSpecificEvidence, "Show Evidence Types?");

                if (spawnSpecificClueFamily) {
                    if (showSpecificClueFamily) {
                        ClueFamilyType[] types = (ClueFamilyType[]) System.Enum.GetValues(typeof(ClueFamilyType));
                        for (var i = 0; i < types.Length; i++) {
                            if (GUILayout.Button(types[i].ToString())) {
                                spawnSpecificClueFamilyType = types[i];
                            }
                        }
                    }
                } else if (spawnSpecificEvidence) {
                    if (showSpecificEvidence) {
                        ClueEvidenceType[] types = (ClueEvidenceType[]) System.Enum.GetValues(typeof(ClueEvidenceType));
                        for (var i = 0; i < types.Length; i++) {
                            if (GUILayout.Button(types[i].ToString())) {
                                spawnSpecificEvidenceType = types[i];
                            }
                        }
                    }
                }

                // Each clue button places a green marker at the mouse hit and sets the tool; the
                // clue itself appears on the next left-click.
                if (GUILayout.Button("Spawn EMF Clue (left-click to spawn on nearest furniture, right-click to cancel)")) {
                    nextClueToSpawnSphere = Log.DrawPrimitive(PrimitiveType.Sphere, Singleton<CameraController>.instance.GetMouseOverGameObject().point, new Color(0, 1, 0, .5f), 0.25f);
                    nextInvestigationClueType = InvestigationClueType.Emf;
                } else if (GUILayout.Button("Spawn EVP Clue (left-click to spawn on nearest furniture)")) {
                    nextClueToSpawnSphere = Log.DrawPrimitive(PrimitiveType.Sphere, Singleton<CameraController>.instance.GetMouseOverGameObject().point, new Color(0, 1, 0, .5f), 0.25f);
                    nextInvestigationClueType = InvestigationClueType.ParabolicMic;
                } else if (GUILayout.Button("Spawn Thermal Clue (left-click to spawn on nearest furniture)")) {
                    nextClueToSpawnSphere = Log.DrawPrimitive(PrimitiveType.Sphere, Singleton<CameraController>.instance.GetMouseOverGameObject().point, new Color(0, 1, 0, .5f), 0.25f);
                    nextInvestigationClueType = InvestigationClueType.ThermalScanner;
                } else if (GUILayout.Button("Spawn UV Clue (kind of buggy, but works sometimes)")) {
                    nextClueToSpawnSphere = Log.DrawPrimitive(PrimitiveType.Sphere, Singleton<CameraController>.instance.GetMouseOverGameObject().point, new Color(0, 1, 0, .5f), 0.25f);
                    nextInvestigationClueType = InvestigationClueType.UV;
                }

                GUILayout.Label("Enemy Spawns");
                // Spawn buttons for every minion type except None, ShadowBeast, Spirit and
                // tentacles. Mobile types arm click-to-place spawning, and fixture types convert
                // the fitting object nearest the player.
                EnemyMinionType[] types2 = (EnemyMinionType[]) System.Enum.GetValues(typeof(EnemyMinionType));
                for (var i = 0; i < types2.Length; i++) {
                    if (types2[i] == EnemyMinionType.None || types2[i] == EnemyMinionType.ShadowBeast || types2[i] == EnemyMinionType.Spirit || types2[i].IsTentacle()) {
                        continue;
                    }

                    string label = string.Empty;
                    if (types2[i] == EnemyMinionType.Ghoul || types2[i] == EnemyMinionType.Spider || types2[i] == EnemyMinionType.Spiderling
                        || types2[i] == EnemyMinionType.BloodCrawler || types2[i].IsFurnitureThrower() || types2[i] == EnemyMinionType.GroundHand) {
                        label = $"{types2[i]} (left-click to spawn enemy where cursor is, right-click to cancel)";
                    } else if (types2[i] == EnemyMinionType.CursedClock) {
                        label = $"{types2[i]} (attaches to nearest clock)";
                    } else if (types2[i] == EnemyMinionType.CreakingDoor || types2[i] == EnemyMinionType.DoorMimic) { //attaches to nearest door and breaks it
                        label = $"{types2[i]} (attaches to nearest door)";
                    } else if (types2[i] == EnemyMinionType.CursedTv) {
                        label = $"{types2[i]} (attaches to nearest tv)";
                    } else if (types2[i] == EnemyMinionType.InfestedCorpse || types2[i] == EnemyMinionType.ParasiticCorpse || types2[i] == EnemyMinionType.ParasiticCorpsex1) {
                        label = $"{types2[i]} (attaches to nearest corpse)";
                    } else if (types2[i] == EnemyMinionType.WallPainting) {
                        label = $"{types2[i]} (attaches to nearest wall painting)";
                    }

                    // A click first disarms any pending spawn; mobile types then arm themselves
                    // and skip the click sound.
                    if (GUILayout.Button(label)) {
                        //reset, as we clicked a different spawn
                        nextMinionToSpawn = EnemyMinionType.None;

                        //enemies
                        if (types2[i] == EnemyMinionType.Ghoul || types2[i] == EnemyMinionType.Spider || types2[i] == EnemyMinionType.Spiderling
                            || types2[i] == EnemyMinionType.BloodCrawler || types2[i].IsFurnitureThrower() || types2[i] == EnemyMinionType.GroundHand) {
                            nextMinionToSpawn = types2[i];
                            continue;
                        }
                        
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
                        if (types2[i] == EnemyMinionType.CursedClock) {
                            // Existing cursed clocks are cleared first, then the nearest remaining
                            // clock to the player is cursed.
                            FindObjectsOfType<WallClock>().ToList().ForEach(x => x.Hack_RemoveCursedClock());
                            List<WallClock> availableClocks = FindObjectsOfType<WallClock>().ToList().Where(x => !x.IsCursed).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (availableClocks.Count > 0) {
                                WallClock clock = availableClocks.First();
                                clock.MakeCursedClock(251);
                            }
                        } else if (types2[i] == EnemyMinionType.CreakingDoor) {
                            FindObjectsOfType<DoorObject>().ToList().Where(x => x.IsCreakingDoor()).ToList().ForEach(x => x.Hack_RemoveCreakingDoorSpawner());
                            FindObjectsOfType<DoorObject>().ToList().Where(x => x.IsDoorMimic()).ToList().ForEach(x => x.Hack_RemoveDoorMimic());
                            // Creaking and mimic doors are both cleared before converting the
                            // nearest door, so the panel leaves only the new one. Key-locked and
                            // double doors are never picked.
                            List<DoorObject> availableDoors = FindObjectsOfType<DoorObject>().ToList().Where(x => !x.IsLockedByKey() && !x.IsDoubleDoors()).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (availableDoors.Count > 0) {
                                DoorObject door = availableDoors.First();
                                door.MakeCreakingDoor(false, 252);
                            }
                        } else if (types2[i] == EnemyMinionType.DoorMimic) {
                            FindObjectsOfType<DoorObject>().ToList().Where(x => x.IsCreakingDoor()).ToList().ForEach(x => x.Hack_RemoveCreakingDoorSpawner());
                            FindObjectsOfType<DoorObject>().ToList().Where(x => x.IsDoorMimic()).ToList().ForEach(x => x.Hack_RemoveDoorMimic());
                            List<DoorObject> availableDoors = FindObjectsOfType<DoorObject>().ToList().Where(x => !x.IsLockedByKey() && !x.IsDoubleDoors()).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (availableDoors.Count > 0) {
                                DoorObject door = availableDoors.First();
                                door.MakeDoorMimic(false, 253);
                            }
                        } else if (types2[i] == EnemyMinionType.CursedTv) {
                            // All cursed TVs are cleared, then the nearest one to the player is
                            // cursed.
                            FindObjectsOfType<Television>().ToList().ForEach(x => x.Hack_RemoveCursedTv());
                            List<Television> availableTvs = FindObjectsOfType<Television>().ToList().Where(x => !x.IsCursed).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (availableTvs.Count > 0) {
                                Television tv = availableTvs.First();
                                tv.MakeCursedTv(254);
                            }
                        } else if (types2[i] == EnemyMinionType.InfestedCorpse) {
                            FindObjectsOfType<Corpse>().ToList().ForEach(x => x.Hack_RemoveInfestedCorpse());
                            FindObjectsOfType<Corpse>().ToList().ForEach(x => x.Hack_RemoveParasiticCorpse());
                            // Both corpse infestation kinds are cleared first; corpses that are
                            // cursed or serve as blacklight clues are never picked.
                            List<Corpse> availableCorpses = FindObjectsOfType<Corpse>().ToList().Where(x => !x.IsCursed && !x.IsBlacklightClue).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (availableCorpses.Count > 0) {
                                Corpse corpse = availableCorpses.First();
                                corpse.MakeInfestedCorpse(255);
                            }
                        } else if (types2[i] == EnemyMinionType.ParasiticCorpse || types2[i] == EnemyMinionType.ParasiticCorpsex1) {
                            FindObjectsOfType<Corpse>().ToList().ForEach(x => x.Hack_RemoveInfestedCorpse());
                            FindObjectsOfType<Corpse>().ToList().ForEach(x => x.Hack_RemoveParasiticCorpse());
                            List<Corpse> availableCorpses = FindObjectsOfType<Corpse>().ToList().Where(x => !x.IsCursed && !x.IsBlacklightClue).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (availableCorpses.Count > 0) {
                                Corpse corpse = availableCorpses.First();
                                // Both parasitic variants share this branch and pass their own
                                // type on.
                                corpse.MakeParasiticCorpse(types2[i], 256);
                            }
                        } else if (types2[i] == EnemyMinionType.WallPainting) {
                            // All cursed paintings are cleared, then the nearest one to the player
                            // is cursed.
                            FindObjectsOfType<WallPainting>().ToList().ForEach(x => x.Hack_RemoveCursedPainting());
                            List<WallPainting> paintings = FindObjectsOfType<WallPainting>().ToList().Where(x => !x.IsCursed).ToList().OrderBy(x => Vector3.Distance(x.transform.position, Singleton<PlayerController>.instance.transform.position)).ToList();
                            if (paintings.Count > 0) {
                                WallPainting painting = paintings.First();
                                painting.MakeCursedPainting(257);
                            }
                        }
                    }
                }
            }
        }
    }
}
