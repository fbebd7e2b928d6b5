/*
 * Builds a level's enemy roster, places it into rooms, and then tracks combat and kill progress
 * for those enemies. SpawnEnemies first loads settings through AssignConfigs. It then either fills
 * enemyMinionStaticSpawns with a randomized roster in SpawnRandomEnemiesCo or keeps the configured
 * static list, and SpawnEnemiesCo places each entry as packs in rooms that pass
 * CanSpawnMinionInRoom before OnEnemiesSpawned fires. Pack ids handed out during placement are
 * counted through AddEnemyPackIdCounts and checked later by HasKilledPackOfMinionWithId. A static
 * registry of hazards answers whether the player is under attack, with a grace period, and mission
 * stats record which required minions have been killed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class HazardController : Singleton<HazardController>
{
    /// <summary>
    /// Time until which the player still counts as in combat. IsHazardAttackingPlayer sets it to
    /// the current time plus the grace period on every call that finds an attacker.
    /// </summary>
    public static float timeOfLastAttack;
    /// <summary>
    /// Name of the first attacking hazard seen by the latest IsHazardAttackingPlayer call that
    /// found an attack; it keeps that value after the attack ends.
    /// </summary>
    public static string _lastHazardToAttackPlayer;

    public delegate void OnEnemiesSpawnedEvent();
    /// <summary>
    /// Starts as an empty lambda, so SpawnEnemies can invoke it even when nothing has subscribed.
    /// </summary>
    public OnEnemiesSpawnedEvent OnEnemiesSpawned = (() => { });

    [Header("Settings")]
    public bool debugSpawns;
    /// <summary>
    /// Chooses between the randomized roster and enemyMinionStaticSpawns in SpawnEnemies.
    /// AssignSettingsFromConfig turns it on, then off again when the config uses static spawns.
    /// </summary>
    public bool spawnRandomEnemies;

    [Header("Random spawn properties")]
    public List<EnemyMinionSpawnCount> enemyMinionSpawnCounts;
    /// <summary>
    /// Number of distinct variants drawn from enemyMinionSpawnCounts; forced variants are drawn
    /// before any others.
    /// </summary>
    public int numMinionVariants = 5;
    /// <summary>
    /// Target roster size. SpawnRandomEnemiesCo and TestRandomSpawns lower this field to the sum of
    /// the chosen variants' maxima and leave it lowered.
    /// </summary>
    public int numEnemiesToSpawn = 8;

    [Header("Outside spawn properties")]
    public List<EnemyMinionSpawnCount> outsideEnemyMinionSpawnCounts;
    [Range(0f, 1f)]
    public float chanceForOutsideEnemy = 0.47f;
    [Range(0f, 1f)]
    public float chanceForTentacleSpawn = 0.5f;
    /// <summary>
    /// Only Tentacle and Tentaclex2 add an entry when the tentacle roll succeeds; any other value
    /// adds nothing for that roll.
    /// </summary>
    public EnemyMinionType tentacleEnemyMinionType;

    [Header("Spawn properties")]
    public List<EnemyMinionSpawnInfo> enemyMinionStaticSpawns;

    /// <summary>
    /// Holds one entry per required minion, each flipped to killed by
    /// CompleteEnemyMissionCompletionStat. HasKilledAllEnemiesInMission is true when none is left
    /// unkilled, which includes an empty list.
    /// </summary>
    List<EnemyMissionCompletionStats> enemyMissionCompletionStats = new List<EnemyMissionCompletionStats>();

    /// <summary>
    /// Maps a pack id to the number of hazards registered under it; HasKilledPackOfMinionWithId
    /// compares kill counts against this value.
    /// </summary>
    Dictionary<int, int> enemyPackIdCounts = new Dictionary<int, int>();

    /// <summary>
    /// Loaded from GameSettings in AssignConfigs, so CanActivateDuringCombat and
    /// CanSpawnMinionInRoom need SpawnEnemies to have run first.
    /// </summary>
    List<EnemyMinionTypeConstraints> enemyMinionConstraints;

    static readonly string Scouting1MissionPath = "Config/Game/Missions/MainMissions/Mission_Scouting1";
    static readonly string Infestation1MissionPath = "Config/Game/Missions/MainMissions/Mission_Infested1";
    static readonly string Scouting2MissionPath = "Config/Game/Missions/MainMissions/Mission_Scouting2";
    static readonly string Hunting1MissionPath = "Config/Game/Missions/MainMissions/Mission_Hunting1";

    /// <summary>
    /// Next pack id to hand out. SpawnEnemiesCo resets it to 1 and increments it on every room
    /// attempt, whether or not that attempt succeeds.
    /// </summary>
    public int currentPackId { get; private set; }

    /// <summary>
    /// Objects collected through AddHazardControllerGameObject and destroyed together by
    /// DestroyAllHazardsForBossSummon.
    /// </summary>
    List<GameObject> activeHazardControllerGos = new List<GameObject>();

    AudioSource combatAmbienceSource;

    /// <summary>
    /// True once killedCount reaches the number of hazards registered for the pack. For a pack of
    /// 3, 2 kills give false and 3 or more give true. An unknown id throws rather than returning
    /// false.
    /// </summary>
    public bool HasKilledPackOfMinionWithId(int packId, int killedCount)
    {
        bool hasKillCount;

        if (enemyPackIdCounts.ContainsKey(packId))
        {
            int maxCount = enemyPackIdCounts[packId];

            hasKillCount = killedCount >= maxCount;

            return hasKillCount;
        }
        else
        {
            throw new UnityException("couldn't find pack id: " + packId + " in the enemyPackIdCounts dictionary");
        }
    }

    /// <summary>
    /// Adds to a static list shared across scenes; duplicates are not checked.
    /// </summary>
    public static void RegisterEnemyHazard(EnemyHazard enemyHazard)
    {
        HazardController.allEnemyHazards.Add(enemyHazard);
    }

    public static List<EnemyHazard> allEnemyHazards = new List<EnemyHazard>();

    /// <summary>
    /// Reports combat with a grace period. Each call that finds an attacker pushes timeOfLastAttack
    /// to now plus PlayerInCombatGracePeriod, so the result stays true until that window runs out.
    /// With a grace period of 3 and an attack seen at time 10, a call at 12 with no attacker
    /// returns true, and a call at 14 returns false. With checkIfOnlyWaitingOnTimeout, only the
    /// window after attacks stop counts: the call at 12 returns true, while any call during an
    /// attack returns false.
    /// </summary>
    public static bool IsHazardAttackingPlayer(bool checkIfOnlyWaitingOnTimeout = false)
    {
        bool isHazardAttackingPlayer = allEnemyHazards.Where(x => x.IsAttackingPlayer).Count() > 0;

        if (isHazardAttackingPlayer)
        {
            _lastHazardToAttackPlayer = allEnemyHazards.Where(x => x.IsAttackingPlayer).First().name;
            timeOfLastAttack = Time.time + Singleton<GameSettings>.instance.PlayerInCombatGracePeriod;
        }

        if (checkIfOnlyWaitingOnTimeout)
        {
            return timeOfLastAttack > Time.time && !isHazardAttackingPlayer;
        }

        return (isHazardAttackingPlayer || timeOfLastAttack > Time.time);
    }

    /// <summary>
    /// Destroys every registered controller object, then empties the list so later calls do not
    /// touch destroyed objects.
    /// </summary>
    public void DestroyAllHazardsForBossSummon()
    {
        foreach (GameObject go in activeHazardControllerGos)
        {
            Destroy(go);
        }
        activeHazardControllerGos.Clear();

    }

    public void AddHazardControllerGameObject(GameObject go)
    {
        activeHazardControllerGos.Add(go);
    }

    /// <summary>
    /// A dead player blocks activation. In combat, the type's constraint decides; outside combat,
    /// activation is allowed.
    /// </summary>
    public bool CanActivate(EnemyMinionType enemyMinionType)
    {
        if (!Singleton<PlayerController>.instance.IsAlive())
        {
            return false;
        }

        if (PlayerController.IsPlayerInCombat(true))
        {
            return CanActivateDuringCombat(enemyMinionType);
        }

        return true;
    }

    /// <summary>
    /// A type with no entry in enemyMinionConstraints may activate during combat.
    /// CanSpawnMinionInRoom treats a missing entry the other way and refuses it in occupied rooms.
    /// </summary>
    public bool CanActivateDuringCombat(EnemyMinionType enemyMinionType)
    {
        EnemyMinionTypeConstraints SpawnConstraint = enemyMinionConstraints.FirstOrDefault(x => x.minionType == enemyMinionType);

        if (SpawnConstraint == null)
        {
            return true;
        }

        return SpawnConstraint.canActivateDuringCombat;
    }

    /// <summary>
    /// AssignConfigs must run before either spawn path, because it sets enemyMinionConstraints and
    /// may replace the spawn settings. Only rooms flagged CanSpawnEnemies are passed on.
    /// OnEnemiesSpawned fires after the chosen coroutine finishes, and it also fires when enemies
    /// are disabled.
    /// </summary>
    public IEnumerator SpawnEnemies()
    {
        AssignConfigs();

        List<RoomInfo> rooms = Singleton<RoomController>.instance.GetRooms();

        if (!Singleton<GameController>.instance.DisableEnemies)
        {
            if (spawnRandomEnemies)
            {
                yield return StartCoroutine(SpawnRandomEnemiesCo(rooms.Where(x => x.CanSpawnEnemies).ToList()));
            }
            else
            {
                yield return StartCoroutine(SpawnEnemiesCo(rooms.Where(x => x.CanSpawnEnemies).ToList()));
            }
        }

        OnEnemiesSpawned();

        yield return null;
    }

    /// <summary>
    /// Called once per hazard created under a pack. The first call for an id creates the entry at
    /// 0, so the increment leaves it at 1.
    /// </summary>
    public void AddEnemyPackIdCounts(int packId)
    {
        if (!enemyPackIdCounts.ContainsKey(packId))
        {
            enemyPackIdCounts.Add(packId, 0);
        }

        enemyPackIdCounts[packId]++;
    }

    /// <summary>
    /// Records the stat only when its type appears in both enemyMinionsToKillPartOfMission and
    /// standaloneEnemyMinionsToKillPartOfMission; otherwise the stat is dropped.
    /// </summary>
    public void AddEnemyMissionCompletionStat(EnemyMissionCompletionStats missionCompletionStats)
    {
        if (Singleton<GameSettings>.instance.enemyMinionsToKillPartOfMission.Exists(x => x == missionCompletionStats.enemyMinionType)
            && Singleton<GameSettings>.instance.standaloneEnemyMinionsToKillPartOfMission.Exists(x => x == missionCompletionStats.enemyMinionType))
        {
            enemyMissionCompletionStats.Add(missionCompletionStats);
        }
    }

    /// <summary>
    /// Each call marks one unkilled stat of the killed type, so three stats of a type need three
    /// kills. The call does nothing when no stat of that type exists.
    /// </summary>
    public void CompleteEnemyMissionCompletionStat(EnemyMinionType enemyMinionType)
    {
        if (enemyMissionCompletionStats.Exists(x => x.enemyMinionType == enemyMinionType))
        {
            if (enemyMinionType == EnemyMinionType.Spider)
            {
                // Spider kills doesn't count towards completion
            }
            else
            {
                if (enemyMissionCompletionStats.Exists(x => x.enemyMinionType == enemyMinionType && !x.hasKilled))
                {
                    enemyMissionCompletionStats.First(x => x.enemyMinionType == enemyMinionType && x.hasKilled == false).hasKilled = true;
                }

                // A Spider stat is completed through its spiderlings: once no Spiderling stat is
                // left unkilled, this kill also marks one unkilled Spider stat. With one Spider
                // stat and two Spiderling stats, the second spiderling kill completes the Spider
                // stat as well.
                if (enemyMinionType == EnemyMinionType.Spiderling)
                {
                    if (!enemyMissionCompletionStats.Exists(x => x.enemyMinionType == EnemyMinionType.Spiderling && x.hasKilled == false)
                        && enemyMissionCompletionStats.Exists(x => x.enemyMinionType == EnemyMinionType.Spider && x.hasKilled == false))
                    {
                        enemyMissionCompletionStats.First(x => x.enemyMinionType == EnemyMinionType.Spider && x.hasKilled == false).hasKilled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops at the first unkilled stat.
    /// </summary>
    public bool HasKilledAllEnemiesInMission()
    {
        bool hasKilledAllEnemiesInMission = true;

        foreach (EnemyMissionCompletionStats missionStat in enemyMissionCompletionStats)
        {
            if (!missionStat.hasKilled)
            {
                hasKilledAllEnemiesInMission = false;
                break;
            }
        }

        return hasKilledAllEnemiesInMission;
    }

    /// <summary>
    /// Constraints are always loaded. Config settings are applied only in two cases: the game was
    /// loaded from the menu into a scene other than the two prototype scenes, or the active scene
    /// is Tutorial1 or Tutorial3. Otherwise the inspector values stay.
    /// </summary>
    void AssignConfigs()
    {
        enemyMinionConstraints = Singleton<GameSettings>.instance.enemyMinionConstraints;

        if ((!GameController.DidLoadFromMenu
            || GameController.LoadedSceneName == SceneName.Prototype
            || GameController.LoadedSceneName == SceneName.Prototype_chai)
            && SceneManager.GetActiveScene().name != SceneName.Tutorial1.ToString()
            && SceneManager.GetActiveScene().name != SceneName.Tutorial3.ToString())
        {
            return;
        }

        AssignSettingsFromConfig();
    }

    /// <summary>
    /// Waits one frame, builds a randomized roster into enemyMinionStaticSpawns, then places it
    /// through SpawnEnemiesCo.
    /// </summary>
    IEnumerator SpawnRandomEnemiesCo(List<RoomInfo> rooms)
    {
        yield return null;

        List<EnemyMinionSpawnCount> spawnCounts = new List<EnemyMinionSpawnCount>(enemyMinionSpawnCounts);
        List<EnemyMinionSpawnCount> forcedSpawnCounts = enemyMinionSpawnCounts.Where(x => x.forcedMinCount > 0).ToList();
        List<EnemyMinionSpawnCount> nonForcedSpawnCounts = enemyMinionSpawnCounts.Where(x => x.forcedMinCount == 0).ToList();

        List<EnemyMinionSpawnCount> finalSpawnCounts = new List<EnemyMinionSpawnCount>();

        // Draws numMinionVariants variants without repeats, taking every forced variant before any
        // non-forced one. When both pools run out, the roster simply has fewer variants. With two
        // forced variants, five non-forced ones and numMinionVariants 4, both forced variants plus
        // two random non-forced ones are chosen.
        for (int i = 0; i < numMinionVariants; i++)
        {
            if (forcedSpawnCounts.Count > 0)
            {
                finalSpawnCounts.Add(forcedSpawnCounts.RandomElementAndRemove());
            }
            else if (nonForcedSpawnCounts.Count > 0)
            {
                finalSpawnCounts.Add(nonForcedSpawnCounts.RandomElementAndRemove());
            }
        }

        // Caps the roster size at the sum of the chosen variants' count maxima, so the fill loop
        // below is able to complete. Maxima of 3 and 2 with a target of 8 give a cap of 5. The
        // other 3 entries are added afterwards from targetNumEnemiesToSpawn.
        int maxSpawnCount = 0;
        finalSpawnCounts.ForEach(x => maxSpawnCount += GetMaxSpawnCount(x.minionType));

        int targetNumEnemiesToSpawn = numEnemiesToSpawn;
        numEnemiesToSpawn = Mathf.Min(maxSpawnCount, numEnemiesToSpawn);

        // The outside-enemy roll is made once, so every attempt below either includes an outside
        // entry or has none.
        bool shouldSpawnOutsideEnemy = false;
        if (UnityEngine.Random.value < chanceForOutsideEnemy)
        {
            shouldSpawnOutsideEnemy = true;
        }

        int attempts = 0;

        List<EnemyMinionSpawnInfo> minionInfosToSpawn = new List<EnemyMinionSpawnInfo>();

        // Each attempt rebuilds the list from scratch in three steps: the optional outside entry,
        // then the minimums, then a random fill. It retries up to 200 times until the list reaches
        // numEnemiesToSpawn.
        do
        {
            minionInfosToSpawn.Clear();

            if (shouldSpawnOutsideEnemy)
            {
                // Outside entries carry the outside flag, which makes CanSpawnMinionInRoom place
                // them only in outside rooms.
                if (UnityEngine.Random.value < chanceForTentacleSpawn)
                {
                    if (tentacleEnemyMinionType == EnemyMinionType.Tentacle)
                    {
                        minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(EnemyMinionType.Tentacle, 1, 1, 1, 1, true));
                    }
                    else if (tentacleEnemyMinionType == EnemyMinionType.Tentaclex2)
                    {
                        minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(EnemyMinionType.Tentaclex2, 1, 1, 1, 1, true));
                    }
                }
                else
                {
                    // The outside list supplies the type and pack size here; its count bounds are
                    // not used.
                    EnemyMinionSpawnCount spawnCount = outsideEnemyMinionSpawnCounts.RandomElement();
                    minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(spawnCount.minionType, 1, 1, spawnCount.packSize.min, spawnCount.packSize.max, true));
                }
            }

            // Tops each chosen variant up to the larger of forcedMinCount and count.min, without
            // exceeding the roster size. An outside entry of the same type counts toward this
            // minimum. For example, forcedMinCount 1 with count.min 2 gives two entries.
            foreach (EnemyMinionSpawnCount spawnCount in finalSpawnCounts)
            {
                int count = minionInfosToSpawn.Count(x => x.minionType == spawnCount.minionType);
                int forcedMinCount = Mathf.Max(spawnCount.forcedMinCount, spawnCount.count.min);
                if (count < forcedMinCount)
                {
                    for (int j = count; j < forcedMinCount; j++)
                    {
                        if (minionInfosToSpawn.Count < numEnemiesToSpawn)
                        {
                            minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(spawnCount.minionType, 1, 1, spawnCount.packSize.min, spawnCount.packSize.max, false));
                        }
                    }
                }
            }

            // Each slot draws one random variant and stays empty when that variant is already at
            // count.max. An attempt can therefore end short, which triggers another attempt.
            for (int i = minionInfosToSpawn.Count; i < numEnemiesToSpawn; i++)
            {
                EnemyMinionSpawnCount spawnCount = finalSpawnCounts.RandomElement();
                int count = minionInfosToSpawn.Count(x => x.minionType == spawnCount.minionType);
                if (count < spawnCount.count.max)
                {
                    minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(spawnCount.minionType, 1, 1, spawnCount.packSize.min, spawnCount.packSize.max, false));
                }
            }
            attempts++;
        } while (minionInfosToSpawn.Count < numEnemiesToSpawn && attempts < 200);

        // After 200 attempts, the roster is rebuilt without the outside entry or the minimums.
        // Each slot is drawn only from variants still below their maximum, and the slot stays
        // empty when the draw gives null.
        if (attempts >= 200)
        {
            minionInfosToSpawn.Clear();

            List<EnemyMinionSpawnInfo> finalMinionSpawnInfos = new List<EnemyMinionSpawnInfo>();

            for (int i = 0; i < numEnemiesToSpawn; i++)
            {
                EnemyMinionSpawnCount randomSpawnCount = finalSpawnCounts.Where(sc => finalMinionSpawnInfos.Count(x => x.minionType == sc.minionType) < GetMaxSpawnCount(sc.minionType)).ToList().RandomElement();
                if (randomSpawnCount != null)
                {
                    finalMinionSpawnInfos.Add(new EnemyMinionSpawnInfo(randomSpawnCount.minionType, 1, 1, randomSpawnCount.packSize.min, randomSpawnCount.packSize.max, false));
                }
            }

            minionInfosToSpawn = finalMinionSpawnInfos;
        }

        // A new list replaces the previous static spawns, so a configured static list is not
        // modified here.
        enemyMinionStaticSpawns = new List<EnemyMinionSpawnInfo>();

        foreach (var x in minionInfosToSpawn)
        {
            enemyMinionStaticSpawns.Add(x);
        }

        // Pads the roster back to the uncapped target with types still below their maximum. These
        // may include variants from enemyMinionSpawnCounts that were not chosen above.
        for (int i = enemyMinionStaticSpawns.Count; i < targetNumEnemiesToSpawn; i++)
        {
            enemyMinionStaticSpawns.Add(ChooseRandomEnemyToAddToSpawns());
        }

        yield return StartCoroutine(SpawnEnemiesCo(rooms.Where(x => x.CanSpawnEnemies).ToList()));
    }

    /// <summary>
    /// Gathers every type in enemyMinionSpawnCounts that appears fewer than count.max times in
    /// enemyMinionStaticSpawns and picks one at random. The entry is built with 1 where other
    /// entries pass packSize.min and packSize.max, and it is not an outside enemy.
    /// </summary>
    EnemyMinionSpawnInfo ChooseRandomEnemyToAddToSpawns()
    {
        List<EnemyMinionType> minionTypesToAdd = new List<EnemyMinionType>();

        foreach (EnemyMinionSpawnCount spawnCount in enemyMinionSpawnCounts)
        {
            if (enemyMinionStaticSpawns.Count(x => x.minionType == spawnCount.minionType) < spawnCount.count.max)
            {
                minionTypesToAdd.Add(spawnCount.minionType);
            }
        }

        return new EnemyMinionSpawnInfo(minionTypesToAdd.RandomElement(), 1, 1, 1, 1, false);
    }

    /// <summary>
    /// Tentacle entries are not placed in rooms; instead, the scene's tagged tentacle controller is
    /// either switched on or destroyed. For Tentaclex2, the controller first copies its prefabs,
    /// timings and tentacle count from the controller on the TentacleSpawner_2x prefab. If the
    /// tagged object or its component is missing, nothing happens.
    /// </summary>
    void SpawnTentacleController(bool shouldSpawn, EnemyMinionType enemyMinionType = EnemyMinionType.None)
    {
        GameObject tentacleControllerGO = GameObject.FindGameObjectWithTag(Tags.TentacleController);
        if (tentacleControllerGO != null)
        {
            TentacleController tentacleController = tentacleControllerGO.GetComponent<TentacleController>();

            if (tentacleController != null)
            {
                if (enemyMinionType == EnemyMinionType.Tentaclex2)
                {
                    TentacleController tentacleController2x = Singleton<Prefabs>.instance.TentacleSpawner_2x.GetComponent<TentacleController>();
                    tentacleController.tentacleMinionType = tentacleController2x.tentacleMinionType;
                    tentacleController.tentacleEnemyPrefab = tentacleController2x.tentacleEnemyPrefab;
                    tentacleController.groundBreakPrefab = tentacleController2x.groundBreakPrefab;

                    tentacleController.followPlayerRotation = tentacleController2x.followPlayerRotation;

                    tentacleController.initialSpawnDelay = tentacleController2x.initialSpawnDelay;
                    tentacleController.spawnDelay = tentacleController2x.spawnDelay;
                    tentacleController.spawnDistanceInFront = tentacleController2x.spawnDistanceInFront;

                    tentacleController.numTentacles = tentacleController2x.numTentacles;
                }

                if (shouldSpawn)
                {
                    tentacleController.enabled = true;
                    tentacleController.EnableOnlyOneTentacleSpawnTrigger();
                }
                else
                {
                    Destroy(tentacleController.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame, then places each ordered entry as packs. Pack ids restart at 1 on each run
    /// and go to CreateEnemyHazardCo, whose callback sets whether the room took the pack.
    /// </summary>
    IEnumerator SpawnEnemiesCo(List<RoomInfo> rooms)
    {
        yield return null;

        List<EnemyMinionSpawnInfo> orderedSpawnInfo = OrderEnemySpawns(enemyMinionStaticSpawns);

        currentPackId = 1;

        foreach (EnemyMinionSpawnInfo spawnInfo in orderedSpawnInfo)
        {
            // Tentacles are skipped here and handled after the loop by SpawnTentacleController.
            if (spawnInfo.minionType.IsTentacle())
            {
                continue;
            }

            // Unity's integer Range excludes its upper bound, so this always yields count.max
            // packs for the entry.
            int spawnCount = UnityEngine.Random.Range(spawnInfo.count.max, spawnInfo.count.max + 1);

            while (spawnCount > 0)
            {
                // The +1 makes packSize.max reachable; min 2 and max 3 give either 2 or 3.
                int packCount = UnityEngine.Random.Range(spawnInfo.packSize.min, spawnInfo.packSize.max + 1);
                bool success = false;

                // The room list is rebuilt for every pack, so a room that failed for one pack can
                // be tried again for the next.
                List<RoomInfo> availableRooms = GetSpawnableRooms(spawnInfo, rooms);

                int randIndex;
                // Tries rooms until one accepts, removing each tried room. A pack that no room
                // accepts is dropped without error.
                while (!success && availableRooms.Count > 0)
                {
                    randIndex = UnityEngine.Random.Range(0, availableRooms.Count);

                    // For spiderlings, the random index is replaced by the result of
                    // GetSpiderlingSpawnRandomRoomIndex; a result of -1 keeps the plain random
                    // pick.
                    if (spawnInfo.minionType == EnemyMinionType.Spiderling)
                    {
                        int index = GetSpiderlingSpawnRandomRoomIndex(availableRooms);
                        if (index >= 0)
                        {
                            randIndex = index;
                        }
                    }

                    RoomInfo randomRoom = availableRooms[randIndex];
                    // currentPackId++ runs on every attempt, so a failed room still uses up an id.
                    yield return StartCoroutine(randomRoom.CreateEnemyHazardCo(spawnInfo.minionType, packCount, (outcome) => { success = outcome; }, currentPackId++));

                    availableRooms.RemoveAt(randIndex);
                }

                spawnCount--;
            }
        }

        // Only the first tentacle entry's type decides the controller setup. With no tentacle
        // entry, the controller is destroyed.
        if (orderedSpawnInfo.Exists(x => x.minionType.IsTentacle()))
        {
            SpawnTentacleController(true, orderedSpawnInfo.First(x => x.minionType.IsTentacle()).minionType);
        }
        else
        {
            SpawnTentacleController(false);
        }
    }

    /// <summary>
    /// Rolls the mission's spiderling pack chance. On success, it picks among rooms where
    /// HasPotentialSpiderlingSpawners(true) holds; otherwise, among rooms where
    /// HasPotentialSpiderlingSpawners(false) is false. It returns that room's index in
    /// availableRooms, or -1 when the chosen group is empty. SenpaiAttack missions force the chance
    /// to 0 and so always take the second branch.
    /// </summary>
    int GetSpiderlingSpawnRandomRoomIndex(List<RoomInfo> availableRooms)
    {
        float spiderlingPackChance = Singleton<GameSettings>.instance.GetSpiderlingSpawnPackChance(GameController.Config.missionType);

        if (GameController.Config.currentJobSelectionMissionType == JobSelectionMissionType.SenpaiAttack)
        {
            spiderlingPackChance = 0f;
        }

        if (UnityEngine.Random.value < spiderlingPackChance)
        {
            List<RoomInfo> spiderlingSpawnerRooms = availableRooms.Where(x => x.HasPotentialSpiderlingSpawners(true)).ToList();

            if (spiderlingSpawnerRooms.Count > 0)
            {
                RoomInfo randRoom = spiderlingSpawnerRooms.RandomElement<RoomInfo>();
                return availableRooms.FindIndex(x => x == randRoom);
            }
        }
        else
        {
            //singlular spider lings
            List<RoomInfo> singleSpiderlingRooms = availableRooms.Where(x => !x.HasPotentialSpiderlingSpawners(false)).ToList();

            if (singleSpiderlingRooms.Count > 0)
            {
                RoomInfo randRoom = singleSpiderlingRooms.RandomElement<RoomInfo>();
                return availableRooms.FindIndex(x => x == randRoom);
            }
        }
        return -1;
    }

    List<RoomInfo> GetSpawnableRooms(EnemyMinionSpawnInfo minionSpawnInfo, List<RoomInfo> rooms)
    {
        if (minionSpawnInfo.minionType == EnemyMinionType.Spiderling)
        {
            // Spiderling rooms are sorted so that those where
            // HasPotentialSpiderlingSpawners(false) holds come first. OrderByDescending is stable,
            // so the rest keep their order.
            return rooms.Where(x => CanSpawnMinionInRoom(x, minionSpawnInfo)).OrderByDescending(x => x.HasPotentialSpiderlingSpawners(false)).ToList();
        }
        else
        {
            return rooms.Where(x => CanSpawnMinionInRoom(x, minionSpawnInfo)).ToList();
        }
    }

    int GetMaxSpawnCount(EnemyMinionType minionType)
    {
        // Types missing from enemyMinionSpawnCounts get a limit of 100.
        EnemyMinionSpawnCount spawnCount = enemyMinionSpawnCounts.FirstOrNull(x => x.minionType == minionType);
        return spawnCount != null ? spawnCount.count.max : 100;
    }

    /// <summary>
    /// Combines per-type room-shape rules with the outside flag, then with the co-spawning
    /// constraints of the room's current occupants.
    /// </summary>
    bool CanSpawnMinionInRoom(RoomInfo roomInfo, EnemyMinionSpawnInfo minionSpawnInfo)
    {
        bool canSpawn = true;

        // Furniture throwers need a collider wider than 8.5 on x or z, and they are never placed
        // outside.
        if (minionSpawnInfo.minionType.IsFurnitureThrower())
        {
            bool hasBigRoom = false;
            foreach (Collider col in roomInfo.GetColliders())
            {
                if (col.bounds.size.x > 8.5f || col.bounds.size.z > 8.5f)
                {
                    hasBigRoom = true;
                    break;
                }
            }

            if (roomInfo.IsOutside)
            {
                hasBigRoom = false;
            }

            canSpawn = hasBigRoom;
        }
        else if (minionSpawnInfo.minionType == EnemyMinionType.Spider || minionSpawnInfo.minionType == EnemyMinionType.Ghoul)
        {
            bool hasBigRoom = false;
            foreach (Collider col in roomInfo.GetColliders())
            {
                // The spider and ghoul check multiplies the world bounds by local scale. A
                // collider 3 wide with scale 1.5 counts as 4.5 and passes.
                if (col.bounds.size.x * col.transform.localScale.x > 4f || col.bounds.size.z * col.transform.localScale.z > 4f)
                {
                    hasBigRoom = true;
                    break;
                }
            }

            canSpawn = hasBigRoom;
        }
        else if (minionSpawnInfo.minionType == EnemyMinionType.DoorMimic)
        {
            // DoorMimic needs a door with canSpawnMimic that is not locked by a key.
            if (!roomInfo.GetDoors().Exists(x => x.canSpawnMimic && x.IsLockedByKey() == false))
            {
                canSpawn = false;
            }
        }
        else if (minionSpawnInfo.minionType == EnemyMinionType.CursedLightsShadowBeast)
        {
            if (!roomInfo.HasWallLamps())
            {
                canSpawn = false;
            }
        }

        // Outside enemies go only to outside rooms, and all other enemies only to inside rooms.
        if (minionSpawnInfo.isOutsideEnemy && !roomInfo.IsOutside)
        {
            canSpawn = false;
        }
        else if (roomInfo.IsOutside && !minionSpawnInfo.isOutsideEnemy)
        {
            canSpawn = false;
        }

		if (!canSpawn)
		{
			return false;
		}

        // An empty room accepts any type that passed the checks above.
        if (roomInfo.SpawnedMinionTypes.Count == 0)
        {
            return true;
        }
		
        // In an occupied room, the new type's canSpawnWith must list every type already there, and
        // a type with no constraint entry is refused. A Ghoul allowed with Spider fits a room
        // holding only a Spider, but not a room holding a Spider and a Spiderling.
        EnemyMinionTypeConstraints SpawnConstraint = enemyMinionConstraints.FirstOrDefault(x => x.minionType == minionSpawnInfo.minionType);

        if (SpawnConstraint == null)
        {
            return false;
        }

        canSpawn = true;

        foreach (EnemyMinionType spawnedMinionType in roomInfo.SpawnedMinionTypes)
        {
            if (!SpawnConstraint.canSpawnWith.Exists(x => x == spawnedMinionType))
            {
                canSpawn = false;
                break;
            }
        }

        return canSpawn;
    }

    List<EnemyMinionSpawnInfo> OrderEnemySpawns(List<EnemyMinionSpawnInfo> spawnInfos)
    {
        // True sorts before false, so the listed types are placed in this order, CursedTv first
        // and Spiderling last among them, with unlisted types after all of them. OrderBy is
        // stable, so entries of equal rank keep their order. Types placed earlier get first choice
        // of rooms before the sharing constraints narrow it.
        return spawnInfos.OrderByDescending(x => x.minionType == EnemyMinionType.CursedTv)
            .ThenByDescending(x => x.minionType == EnemyMinionType.CursedClock)
            .ThenByDescending(x => x.minionType == EnemyMinionType.DoorMimic)
            .ThenByDescending(x => x.minionType == EnemyMinionType.InfestedCorpse)
            .ThenByDescending(x => x.minionType == EnemyMinionType.ParasiticCorpse)
            .ThenByDescending(x => x.minionType == EnemyMinionType.ParasiticCorpsex1)
            .ThenByDescending(x => x.minionType == EnemyMinionType.CreakingDoor)
            .ThenByDescending(x => x.minionType == EnemyMinionType.CursedLightsShadowBeast)
            .ThenByDescending(x => x.minionType == EnemyMinionType.Spiderling)
            .ToList();
    }

    /// <summary>
    /// Forces random spawning unless the config asks for static spawns. Spawn count lists are
    /// replaced only by non-empty config lists, while the numbers, chances and tentacle type are
    /// always overwritten.
    /// </summary>
    void AssignSettingsFromConfig()
    {
        spawnRandomEnemies = true;
        debugSpawns = false;

        if (GameController.Config.enemyMinionSpawnCounts != null && GameController.Config.enemyMinionSpawnCounts.Count > 0)
        {
            enemyMinionSpawnCounts = GameController.Config.enemyMinionSpawnCounts;
        }

        if (GameController.Config.outsideEnemyMinionSpawnCounts != null && GameController.Config.outsideEnemyMinionSpawnCounts.Count > 0)
        {
            outsideEnemyMinionSpawnCounts = GameController.Config.outsideEnemyMinionSpawnCounts;
        }

        numMinionVariants = GameController.Config.numMinionVariants;
        numEnemiesToSpawn = GameController.Config.numEnemiesToSpawn;

        chanceForOutsideEnemy = GameController.Config.chanceForOutsideEnemy;
        chanceForTentacleSpawn = GameController.Config.chanceForTentacleSpawn;

        tentacleEnemyMinionType = GameController.Config.tentacleEnemyMinionType;

        if (GameController.Config.useStaticSpawns)
        {
            spawnRandomEnemies = false;
            enemyMinionStaticSpawns = GameController.Config.enemyMinionStaticSpawns;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Runs the roster selection without placing anything and logs the mission type with per-type
    /// counts. It overwrites enemyMinionStaticSpawns and numEnemiesToSpawn just as a real run does.
    /// </summary>
    void TestSingleSpawns()
    {
        AssignSettingsFromConfig();

        spawnsString = GameController.Config.missionType.ToString() + " ";

        TestRandomSpawns();

        Debug.Log(spawnsString);
    }

    /// <summary>
    /// Accumulates the log line: the mission type, a space, a colon, then pairs such as "Ghoul, 3,
    /// Spider, 2, ".
    /// </summary>
    string spawnsString = string.Empty;

    /// <summary>
    /// Repeats the selection steps of SpawnRandomEnemiesCo line for line, so the logged counts
    /// describe real rosters only while both copies stay the same.
    /// </summary>
    void TestRandomSpawns()
    {
        spawnsString += ":";

        List<EnemyMinionSpawnCount> spawnCounts = new List<EnemyMinionSpawnCount>(enemyMinionSpawnCounts);
        List<EnemyMinionSpawnCount> forcedSpawnCounts = enemyMinionSpawnCounts.Where(x => x.forcedMinCount > 0).ToList();
        List<EnemyMinionSpawnCount> nonForcedSpawnCounts = enemyMinionSpawnCounts.Where(x => x.forcedMinCount == 0).ToList();

        List<EnemyMinionSpawnCount> finalSpawnCounts = new List<EnemyMinionSpawnCount>();

        for (int i = 0; i < numMinionVariants; i++)
        {
            if (forcedSpawnCounts.Count > 0)
            {
                finalSpawnCounts.Add(forcedSpawnCounts.RandomElementAndRemove());
            }
            else if (nonForcedSpawnCounts.Count > 0)
            {
                finalSpawnCounts.Add(nonForcedSpawnCounts.RandomElementAndRemove());
            }
        }

        int maxSpawnCount = 0;
        finalSpawnCounts.ForEach(x => maxSpawnCount += GetMaxSpawnCount(x.minionType));

        int prevNumEnemiesToSpawn = numEnemiesToSpawn;
        numEnemiesToSpawn = Mathf.Min(maxSpawnCount, numEnemiesToSpawn);

        bool shouldSpawnOutsideEnemy = false;
        if (UnityEngine.Random.value < chanceForOutsideEnemy)
        {
            shouldSpawnOutsideEnemy = true;
        }

        int attempts = 0;

        List<EnemyMinionSpawnInfo> minionInfosToSpawn = new List<EnemyMinionSpawnInfo>();

        do
        {
            minionInfosToSpawn.Clear();

            if (shouldSpawnOutsideEnemy)
            {
                if (UnityEngine.Random.value < chanceForTentacleSpawn)
                {
                    if (tentacleEnemyMinionType == EnemyMinionType.Tentacle)
                    {
                        minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(EnemyMinionType.Tentacle, 1, 1, 1, 1, true));
                    }
                    else if (tentacleEnemyMinionType == EnemyMinionType.Tentaclex2)
                    {
                        minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(EnemyMinionType.Tentaclex2, 1, 1, 1, 1, true));
                    }
                }
                else
                {
                    EnemyMinionSpawnCount spawnCount = outsideEnemyMinionSpawnCounts.RandomElement();
                    minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(spawnCount.minionType, 1, 1, spawnCount.packSize.min, spawnCount.packSize.max, true));
                }
            }

            foreach (EnemyMinionSpawnCount spawnCount in finalSpawnCounts)
            {
                int count = minionInfosToSpawn.Count(x => x.minionType == spawnCount.minionType);
                int forcedMinCount = Mathf.Max(spawnCount.forcedMinCount, spawnCount.count.min);
                if (count < forcedMinCount)
                {
                    for (int j = count; j < forcedMinCount; j++)
                    {
                        if (minionInfosToSpawn.Count < numEnemiesToSpawn)
                        {
                            minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(spawnCount.minionType, 1, 1, spawnCount.packSize.min, spawnCount.packSize.max, false));
                        }
                    }
                }
            }

            for (int i = minionInfosToSpawn.Count; i < numEnemiesToSpawn; i++)
            {
                EnemyMinionSpawnCount spawnCount = finalSpawnCounts.RandomElement();
                int count = minionInfosToSpawn.Count(x => x.minionType == spawnCount.minionType);
                if (count < spawnCount.count.max)
                {
                    minionInfosToSpawn.Add(new EnemyMinionSpawnInfo(spawnCount.minionType, 1, 1, spawnCount.packSize.min, spawnCount.packSize.max, false));
                }
            }
            attempts++;
        } while (minionInfosToSpawn.Count < numEnemiesToSpawn && attempts < 200);

        if (attempts >= 200)
        {
            minionInfosToSpawn.Clear();

            List<EnemyMinionSpawnInfo> finalMinionSpawnInfos = new List<EnemyMinionSpawnInfo>();

            for (int i = 0; i < numEnemiesToSpawn; i++)
            {
                EnemyMinionSpawnCount randomSpawnCount = finalSpawnCounts.Where(sc => finalMinionSpawnInfos.Count(x => x.minionType == sc.minionType) < GetMaxSpawnCount(sc.minionType)).ToList().RandomElement();
                if (randomSpawnCount != null)
                {
                    finalMinionSpawnInfos.Add(new EnemyMinionSpawnInfo(randomSpawnCount.minionType, 1, 1, randomSpawnCount.packSize.min, randomSpawnCount.packSize.max, false));
                }
            }

            minionInfosToSpawn = finalMinionSpawnInfos;
        }

        enemyMinionStaticSpawns = new List<EnemyMinionSpawnInfo>();

        foreach (var x in minionInfosToSpawn)
        {
            enemyMinionStaticSpawns.Add(x);
        }

        // Pads to the uncapped target, exactly as the real run does before placement.
        for (int i = enemyMinionStaticSpawns.Count; i < prevNumEnemiesToSpawn; i++)
        {
            enemyMinionStaticSpawns.Add(ChooseRandomEnemyToAddToSpawns());
        }

        // Tallies the final entries per type for the log line.
        Dictionary<EnemyMinionType, int> counts = new Dictionary<EnemyMinionType, int>();
        enemyMinionStaticSpawns.ForEach(x =>
        {
            if (!counts.ContainsKey(x.minionType))
            {
                counts.Add(x.minionType, 0);
            }

            counts[x.minionType]++;
        });

        foreach (var spawn in counts)
        {
            spawnsString += string.Format("{0}, {1}", spawn.Key, spawn.Value);
            spawnsString += ", ";
        }
    }
}
