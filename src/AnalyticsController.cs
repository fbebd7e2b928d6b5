/*
 * Collects per-mission gameplay statistics in static state and reports them as named analytics
 * events. Events go to a local text file and the console when local logging is on, and to Unity
 * Analytics when server logging is on. Init, run from Awake, allocates the collections, subscribes
 * to gun fire and switches tracking on; before that, every entry point does nothing. BeginMission
 * sends a start event, clears the tallies and records the start time. Gameplay hooks such as
 * KilledEnemy, FoundClue and PlayerTookDamage then add to the tallies, and
 * TrackMissionCompleteEvent folds them into one endMission event followed by a persistentStats
 * event, all through TrackEvent.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking.Match;


/**
 * Analytics tracking for missions and player events.
 */
public class AnalyticsController : MonoBehaviour
{
    /// <summary>
    /// WriteToFile puts this after persistentDataPath, then adds an underscore, the version number
    /// and .dat.
    /// </summary>
    private static readonly string analyticsLogFilePath = "/analytics_output";
    /// <summary>
    /// When true, the per-action hooks (foundClue, killedEnemy, enteredRoom, playerDodged,
    /// playerTookDamage) each send their own event as well as updating the mission tallies.
    /// </summary>
    private static readonly bool trackAllEventsDuringMission = true;
    /// <summary>
    /// Stays false until Init runs. The guard in each entry point relies on it, because the
    /// collections below are null until Init allocates them.
    /// </summary>
    private static bool isTrackingAnalytics = false;

    /*
     * We want to track things for each mission, so be able to clear these dictionaries whenever
     * we start another mission, and once the mission has ended, to sent the out
     * 
     */
    public static Dictionary<string, int> gunsUsedInMission { get; private set; } // e.g. "PistolGunStats" : "121"
    /// <summary>
    /// Kept in the order found; TrackMissionCompleteEvent numbers the entries from 0 in this same
    /// order.
    /// </summary>
    public static List<ClueMono> cluesFoundInMission { get; private set; }
    public static Dictionary<string, int> enemiesKilledInMission { get; private set; } // name, num times killed
    /// <summary>
    /// Only the key count is read, so the values stay 0 and this counts distinct room names
    /// entered.
    /// </summary>
    public static Dictionary<string, int> roomsExploredInMission { get; private set; }
    /// <summary>
    /// Each value is the rounded percentage used from that kit. StoppedUsingMedkit overwrites it
    /// rather than adding to it.
    /// </summary>
    public static Dictionary<MedkitStats, int> medkitUsageInMission { get; private set; } // medkit, total use
    /// <summary>
    /// Each value is the number of uses, incremented once per UsedStimpack call.
    /// </summary>
    public static Dictionary<MedkitStats, int> stimpackUsageInMission { get; private set; } // medkit, total use
    public static int totalNumberDodgesInMission { get; private set; }
    public static float totalDamageTaken { get; private set; }
    /// <summary>
    /// Holds Time.time from BeginMission until TrackMissionCompleteEvent replaces it with the
    /// elapsed seconds.
    /// </summary>
    public static float totalMissionTime { get; private set; } // how long the mission took to complete
    public static int goldEarntFromMission { get; private set; }
    public static int cluePotentialGoldEarntFromMission { get; private set; }
    public static int experienceEarntFromMission { get; private set; }
    public static int totalExpenses { get; private set; }
    public static Dictionary<int, bool> correctCluesDeciphered { get; private set; } // level deciphered, isCorrect
    public static bool didSummonBoss { get; private set; }
    public static bool didKillGhast { get; private set; }
    public static bool didKillBoss { get; private set; }
    /// <summary>
    /// Stays "Unknown" unless PlayerTookDamage reports health at or below zero from a known enemy.
    /// </summary>
    public static string enemyThatKilledPlayer { get; private set; }


    /*
     * Call this when the game first loads
     */
    public static void Init()
    {
        isTrackingAnalytics = true;

        // fresh stuff
        gunsUsedInMission = new Dictionary<string, int>();
        cluesFoundInMission = new List<ClueMono>();
        enemiesKilledInMission = new Dictionary<string, int>();
        roomsExploredInMission = new Dictionary<string, int>();
        medkitUsageInMission = new Dictionary<MedkitStats, int>();
        stimpackUsageInMission = new Dictionary<MedkitStats, int>();
        totalNumberDodgesInMission = 0;
        totalDamageTaken = 0;
        totalMissionTime = 0;
        goldEarntFromMission = 0;
        cluePotentialGoldEarntFromMission = 0;
        experienceEarntFromMission = 0;
        totalExpenses = 0;
        correctCluesDeciphered = new Dictionary<int, bool>();
        didSummonBoss = false;
        didKillGhast = false;
        didKillBoss = false;
        enemyThatKilledPlayer = "Unknown";

        /* 
         * Generic way to track which kind of guns are being used
         */
        GunItem.OnFire -= FiredGun;
        // Removing before adding leaves a single subscription of this handler even if Init runs
        // more than once, for example from several Awake calls, so each shot is counted once.
        GunItem.OnFire += FiredGun;
    }


    private static void WriteToFile(string value)
    {
        // For example, version "1.2.3" gives persistentDataPath followed by
        // /analytics_output_123.dat.
        string path = Application.persistentDataPath + analyticsLogFilePath + "_" + GameSettingsConfig.so.versionNumber.Replace(".", string.Empty) + ".dat";
        if (File.Exists(path))
        {
            using (StreamWriter sw = File.AppendText(path))
            {
                sw.WriteLine(value);
            }
        }
        else
        {
            using (StreamWriter sw = File.CreateText(path))
            {
                // The nickname header line is written only when the file is first created; later
                // calls just append.
                sw.WriteLine(string.Format("Analytics for {0}", Singleton<GameDataController>.instance.gameData.playerData.nickname));
                sw.WriteLine(value);
            }
        }
    }


    /// <summary>
    /// Tracks any event on the UTC developer dashboard, submits client info and sends it locally to a file.
    /// </summary>
    public static void TrackEvent(string eventName, Dictionary<string, object> values = null)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        // One dictionary serves both outputs. The server branch clears and rebuilds it, so what it
        // sends does not depend on whether local logging ran.
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        // log locally
        if (GameSettingsConfig.so.logAnalyticsLocally)
        {
            WriteToFile("\n" + eventName);
            Debug.Log(eventName);

            // Log client data (so it gets saved locally to text file)
            analyticsData.Add("time", DateTime.UtcNow);
            analyticsData.Add("playerName", Singleton<GameDataController>.instance.gameData.playerData.nickname);

            if (values != null)
            {
                foreach (KeyValuePair<string, object> kvp in values)
                {
                    analyticsData.Add(kvp.Key, kvp.Value);
                }
            }

            // Each pair becomes one "key: value" line in both the file and the console.
            foreach (KeyValuePair<string, object> kvp in analyticsData)
            {
                WriteToFile(string.Format("{0}: {1}", kvp.Key, kvp.Value));
                Debug.Log(string.Format("{0}: {1}", kvp.Key, kvp.Value));
            }
        }

        if (GameSettingsConfig.so.logAnalyticsToServer)
        {
            analyticsData.Clear();
            // Server data added here - without this data you will not see named players on the dashboard
            analyticsData.Add("time", DateTime.UtcNow);
            analyticsData.Add("playerName", Singleton<GameDataController>.instance.gameData.playerData.nickname);
            if (values != null)
            {
                foreach (KeyValuePair<string, object> kvp in values)
                {
                    analyticsData.Add(kvp.Key, kvp.Value);
                }
            }

            // Analytics.CustomEvent returns an AnalyticsResult. Anything other than Ok only
            // produces a warning, and the event is not retried.
            ReportCustomEventResult(eventName, Analytics.CustomEvent(eventName, analyticsData));
        }
    }

    private static void ReportCustomEventResult(string eventName, AnalyticsResult result)
    {
        if (result != AnalyticsResult.Ok)
        {
            Debug.LogWarning(string.Format("Analytics event {0} was not sent: {1}", eventName, result));
        }
    }

    public static void StartedNewGame(string nickname, bool isMale, string portrait, CharacterCreationClassStats classStats)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        Dictionary<string, object> values = new Dictionary<string, object>();
        values.Add("nickname", nickname);
        values.Add("isMale", isMale);
        values.Add("portrait", portrait);
        values.Add("classType", classStats.className);
        TrackEvent("newGameSlot", values);
    }

    public static void BoughtItem(StoreItemData storeItemData)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        Dictionary<string, object> values = new Dictionary<string, object>();
        values.Add("playerGold", Singleton<GameDataController>.instance.gameData.playerData.gold);
        values.Add("playerLevel", Singleton<GameDataController>.instance.gameData.playerData.level);
        values.Add("itemBought", storeItemData.itemStats.myName);

        TrackEvent("boughtItem", values);
    }

    public static void TrackMissionCompleteEvent(MissionEndedType missionEndType)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        Dictionary<string, object> values = new Dictionary<string, object>();

        // Each container entry is a pack id and size. A pack counts once if HazardController
        // reports that id and size as killed.
        int totalEnemyPacksKilled = 0;
        foreach (KeyValuePair<int, int> enemyPackIdSizePair in Singleton<GameController>.instance.enemiesKilledContainer)
        {
            if (Singleton<HazardController>.instance.HasKilledPackOfMinionWithId(enemyPackIdSizePair.Key, enemyPackIdSizePair.Value))
            {
                totalEnemyPacksKilled++;
            }
        }

        int totalCluesFoundResult = cluesFoundInMission.Count;
        int iter = 0;
        // Per-clue keys carry an index suffix, such as clueFound0 and clueRarity0, so that several
        // clues fit into one flat dictionary.
        foreach (ClueMono clue in cluesFoundInMission)
        {
            values.Add("clueFound" + iter, clue.ClueStats.Name);
            values.Add("clueInvestigationType" + iter, clue.InvestigationClueType);
            values.Add("clueRarity" + iter, clue.clueRarity);
            // Same formula as FoundClue. For example, SellValue 10 with multipliers 1.25 and 1
            // gives 12.5, which floors to 12.
            values.Add("clueSellValue" + iter, Mathf.FloorToInt(clue.ClueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(clue.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(clue.missionTypeClueIsFrom)));
            iter++;
        }


        int totalCluesCorrectDeductions = 0;
        // Keys look like deduction-3. Only true values add to the correct-deduction total.
        foreach (KeyValuePair<int, bool> kvp in correctCluesDeciphered)
        {
            values.Add("deduction-" + kvp.Key, kvp.Value);
            if (kvp.Value)
            {
                totalCluesCorrectDeductions++;
            }
        }

        iter = 0;
        foreach (KeyValuePair<string, int> kvp in enemiesKilledInMission)
        {
            // The index is followed directly by the enemy name, for example enemyKilled0 then the
            // name, with a value equal to the kill count.
            values.Add("enemyKilled" + iter + kvp.Key, kvp.Value);
            iter++;
        }

        // medkit stuff - medkit % and stimpack stuff
        int timesMedkitsUsed = 0;
        int numMedkitsAvailable = 0;
        // Uses are summed over all stimpacks. The available count is the stimpackNumberUses of the
        // last entry iterated, not a sum.
        foreach (KeyValuePair<MedkitStats, int> kvp in stimpackUsageInMission)
        {
            timesMedkitsUsed += kvp.Value;
            numMedkitsAvailable = kvp.Key.stimpackNumberUses;
        }

        int timesNonStimsUsed = 0;
        int numNonStimsAvailable = 0;
        // Sums the rounded percentages used from each medkit, taking the last kit's
        // totalPercentage as the amount available.
        foreach (KeyValuePair<MedkitStats, int> kvp in medkitUsageInMission)
        {
            timesNonStimsUsed += kvp.Value;
            numNonStimsAvailable = Mathf.RoundToInt(kvp.Key.totalPercentage); // this value wont change, so just grab the last one
        }

        // bullets used stuff
        int bulletsUsed = 0;
        foreach (KeyValuePair<string, int> kvp in gunsUsedInMission)
        {
            bulletsUsed += kvp.Value;
            values.Add("bulletsUsedPerGun-" + kvp.Key, kvp.Value);
        }

        // BeginMission stored the start time here. For example, a start at 100 and an end at 340
        // give 240 seconds. This assumes BeginMission ran for this mission.
        totalMissionTime = Time.time - totalMissionTime; // used to store when level started

        values.Add("sceneLoaded", GameController.Config.sceneToLoad);
        values.Add("missionType", GameController.Config.missionType);
        values.Add("totalMissionTime", totalMissionTime);
        // These four flags come from one enum value, so at most one of them is true.
        values.Add("died", missionEndType == MissionEndedType.Died);
        values.Add("retreated", missionEndType == MissionEndedType.Retreated);
        values.Add("exitedToMainMenu", missionEndType == MissionEndedType.QuitToMainMenu);
        values.Add("completedAllMissionObjectives", missionEndType == MissionEndedType.Completed);
        values.Add("goldEarntFromMissionObjectives", goldEarntFromMission);
        values.Add("goldEarntFromMissionClues", cluePotentialGoldEarntFromMission);
        values.Add("totalGoldEarnt", goldEarntFromMission + cluePotentialGoldEarntFromMission);
        values.Add("totalExperienceGained", experienceEarntFromMission);
        values.Add("totalExpenses", totalExpenses);
        values.Add("totalCluesFound", totalCluesFoundResult);
        values.Add("totalCorrectDeductions", totalCluesCorrectDeductions);
        values.Add("totalMobsKilled", totalEnemyPacksKilled);
        // Sent as a string such as "3 / 5" rather than a number.
        values.Add("totalStimpacksUsed", timesMedkitsUsed + " / " + numMedkitsAvailable);
        values.Add("totalMedkitUsed", timesNonStimsUsed + " / " + numNonStimsAvailable);
        values.Add("totalRoomsExplored", roomsExploredInMission.Count);
        values.Add("totalBulletsUsed", bulletsUsed);
        values.Add("totalNumberDodges", totalNumberDodgesInMission);
        values.Add("totalDamageTaken", totalDamageTaken);
        // Health is read live at send time, not taken from the tallies.
        values.Add("healthLeft", Singleton<PlayerStats>.instance.GetCurrentHealth());
        values.Add("didSummonBoss", didSummonBoss);
        values.Add("didKillGhast", didKillGhast);
        values.Add("didKillBoss", didKillBoss);
        values.Add("enemyThatKilledPlayer", enemyThatKilledPlayer);

        TrackEvent("endMission", values);
        // Lifetime totals are sent right after endMission, in a separate event.
        TrackPersistenStatsEvent();
    }


    /// <summary>
    /// Reads cumulative totals from the save data, so it does not depend on the per-mission
    /// tallies.
    /// </summary>
    private static void TrackPersistenStatsEvent()
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        Dictionary<string, object> values = new Dictionary<string, object>();

        values.Add("totalPlayTime", Singleton<GameDataController>.instance.gameData.playerData.totalPlayTime);
        values.Add("totalGoldEarnt", Singleton<GameDataController>.instance.gameData.playerData.totalGoldEarnt);
        values.Add("totalExperienceEarnt", Singleton<GameDataController>.instance.gameData.playerData.totalExperienceEarnt);
        values.Add("totalDeaths", Singleton<GameDataController>.instance.gameData.playerData.totalDeaths);
        values.Add("totalSignsFound", Singleton<GameDataController>.instance.gameData.playerData.totalSignsFound);
        values.Add("totalEnemiesKilled", Singleton<GameDataController>.instance.gameData.playerData.totalEnemiesKilled);
        values.Add("totalDodgeRolls", Singleton<GameDataController>.instance.gameData.playerData.totalDodgeRolls);
        values.Add("totalAmmoUsed", Singleton<GameDataController>.instance.gameData.playerData.totalAmmoUsed);
        values.Add("totalBossesKilled", Singleton<GameDataController>.instance.gameData.playerData.totalBossesKilled);

        TrackEvent("persistentStats", values);
    }


    public static void BeginMission()
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        // send event saying which mission has started, job title and location
        string eventName = "beginMission";
        Dictionary<string, object> values = new Dictionary<string, object>();

        values.Add("sceneLoaded", GameController.Config.sceneToLoad);
        values.Add("missionType", GameController.Config.missionType);
        values.Add("title", GameController.Config.title);
        values.Add("location", GameController.Config.location);
        // The start event is sent before the reset below, because it reads only the mission
        // config.
        TrackEvent(eventName, values);

        // fresh stuff
        gunsUsedInMission.Clear();
        cluesFoundInMission.Clear();
        enemiesKilledInMission.Clear();
        roomsExploredInMission.Clear();
        medkitUsageInMission.Clear();
        stimpackUsageInMission.Clear();
        totalNumberDodgesInMission = 0;
        totalDamageTaken = 0;
        // This is a start timestamp, not zero. TrackMissionCompleteEvent later subtracts it from
        // Time.time.
        totalMissionTime = Time.time;
        goldEarntFromMission = 0;
        cluePotentialGoldEarntFromMission = 0;
        experienceEarntFromMission = 0;
        totalExpenses = 0;
        // Collections are cleared, not reallocated, so references already taken through the
        // getters still see current data.
        correctCluesDeciphered.Clear();

        didSummonBoss = false;
        didKillGhast = false;
        didKillBoss = false;
        enemyThatKilledPlayer = "Unknown";
    }


    /// <summary>
    /// totalSignsWorth is stored as the clue gold. endMission reports it alongside the objective
    /// gold and their sum.
    /// </summary>
    public static void SetTotalGoldAndExpFromMission(int totalRewards, int experience, int totalSignsWorth, MissionSummaryExpenses expenses)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        goldEarntFromMission = totalRewards;
        experienceEarntFromMission = experience;
        cluePotentialGoldEarntFromMission = totalSignsWorth;
        totalExpenses = GetExpenses(expenses);
    }


    /// <summary>
    /// Each category is floored on its own before summing. For example, ammo 12.6 and grenades 7.7
    /// give 12 + 7 = 19, not 20.
    /// </summary>
    private static int GetExpenses(MissionSummaryExpenses expenses)
    {
        float ammoTotal = 0, countermeasureTotal = 0, grenadeTotal = 0, plantedTrapTotal = 0, baitTotal = 0;
        foreach (KeyValuePair<string, int> ammoPair in expenses.ammoUsed)
        {
            // Each pair is an item id and a count, priced by the store config's cost for that id.
            ammoTotal += (BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(ammoPair.Key) * ammoPair.Value);
        }

        foreach (KeyValuePair<string, int> countermeasures in expenses.countermeasuresUsed)
        {
            countermeasureTotal += (BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(countermeasures.Key) * countermeasures.Value);
        }

        foreach (KeyValuePair<string, int> grenade in expenses.grenadesUsed)
        {
            grenadeTotal += (BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(grenade.Key) * grenade.Value);
        }

        foreach (KeyValuePair<string, int> planted in expenses.trapsUsed)
        {
            plantedTrapTotal += (BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(planted.Key) * planted.Value);
        }

        foreach (KeyValuePair<string, int> bait in expenses.baitsUsed)
        {
            baitTotal += (BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(bait.Key) * bait.Value);
        }

        // rather not send float values to analytics server, so just floor everything for now
        int total = Mathf.FloorToInt(ammoTotal) + Mathf.FloorToInt(countermeasureTotal) + Mathf.FloorToInt(grenadeTotal) + Mathf.FloorToInt(plantedTrapTotal) + Mathf.FloorToInt(baitTotal);
        return total;
    }


    public static void DecipheredClue(int level, bool isCorrect)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        string eventName = "decipheredJournalClue";
        Dictionary<string, object> values = new Dictionary<string, object>();
        // The key embeds the level, for example level2 with value true.
        values.Add("level" + level, isCorrect);
        TrackEvent(eventName, values);

        // A repeated level keeps only the latest result.
        if (!correctCluesDeciphered.ContainsKey(level))
        {
            correctCluesDeciphered.Add(level, false);
        }

        correctCluesDeciphered[level] = isCorrect;
    }


    public static void StartedUsingMedkit(MedkitStats medkitStats)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        // The kit is registered at 0 so that it is counted even if StoppedUsingMedkit never runs.
        if (!medkitUsageInMission.ContainsKey(medkitStats))
        {
            medkitUsageInMission.Add(medkitStats, 0);
        }
    }

    public static void StoppedUsingMedkit(MedkitStats medkitStats)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        // The indexer adds the key if it is absent. For example, totalPercentage 100 with
        // juiceLeft 35.4 stores 65, the rounded value of 64.6.
        medkitUsageInMission[medkitStats] = Mathf.RoundToInt(medkitStats.totalPercentage - medkitStats.juiceLeft);
    }

    public static void UsedStimpack(MedkitStats medkitStats)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        if (!stimpackUsageInMission.ContainsKey(medkitStats))
        {
            stimpackUsageInMission.Add(medkitStats, 0);
        }

        // The first use creates the entry at 0, then this raises it to 1.
        stimpackUsageInMission[medkitStats]++;
    }

    /// <summary>
    /// Sends a flag-named event, such as newGeneration when a house has been generated.
    /// </summary>
    public static void AddMessage(AnalyticsFlags flag)
    {
        // No guard is needed here, because TrackEvent checks isTrackingAnalytics.
        TrackEvent(flag.ToString());
    }

    public static void SummonedBoss()
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        didSummonBoss = true;
        TrackEvent("summonedBoss");
    }

    public static void FoundClue(ClueMono clue)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        if (trackAllEventsDuringMission)
        {
            string eventName = "foundClue";
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("name", clue.ClueStats.Name);
            values.Add("investigationType", clue.InvestigationClueType);
            values.Add("rarity", clue.clueRarity);
            // The sell value is floored to a whole number before it is sent.
            values.Add("sellValue", Mathf.FloorToInt(clue.ClueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(clue.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(clue.missionTypeClueIsFrom)));

            TrackEvent(eventName, values);
        }

        // Stored even when per-action events are off, for the endMission summary.
        cluesFoundInMission.Add(clue);
    }

    public static void KilledEnemy(Enemy enemy)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        if (trackAllEventsDuringMission)
        {
            string eventName = "killedEnemy";
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("name", enemy.enemyStats.name);

            TrackEvent(eventName, values);
        }

        // Bosses are not counted in enemiesKilledInMission. A Ghast sets only didKillGhast, and
        // any other boss type sets didKillBoss.
        if (enemy.enemyStats.IsBossEnemy())
        {
            BossEnemyStats stats = (BossEnemyStats)enemy.enemyStats;
            if (stats.enemyType == EnemyType.Ghast)
            {
                didKillGhast = true;
            }
            else
            {
                didKillBoss = true;
            }
        }
        else
        {
            // The tally is keyed by enemy.name, while the event above uses enemyStats.name, so the
            // two can differ.
            if (!enemiesKilledInMission.ContainsKey(enemy.name))
            {
                enemiesKilledInMission.Add(enemy.name, 0);
            }

            enemiesKilledInMission[enemy.name]++;
        }
    }


    public static void PlayerEnteredRoom(ProceduralRoom proceduralRoom)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        // A null room is ignored completely, with no event and no tally.
        if (proceduralRoom != null)
        {
            if (trackAllEventsDuringMission)
            {
                string eventName = "enteredRoom";
                Dictionary<string, object> values = new Dictionary<string, object>();
                // Outside rooms report "outside" instead of their procedural room type.
                values.Add("roomType", proceduralRoom.IsOutside ? "outside" : proceduralRoom.GetFinalProceduralRoomType().ToString());
                TrackEvent(eventName, values);
            }

            if (!roomsExploredInMission.ContainsKey(proceduralRoom.name))
            {
                roomsExploredInMission.Add(proceduralRoom.name, 0);
            }
        }
    }

    public static void DidDodge()
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        if (trackAllEventsDuringMission)
        {
            string eventName = "playerDodged";
            TrackEvent(eventName);
        }

        totalNumberDodgesInMission++;
    }

    public static void PlayerTookDamage(float damage, float currentHealth, Enemy fromEnemy = null)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        if (trackAllEventsDuringMission)
        {
            string eventName = "playerTookDamage";
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("damage", damage);
            values.Add("currentHealth", currentHealth);

            TrackEvent(eventName, values);
        }

        // The killer is recorded only for a lethal hit with a known enemy; otherwise the earlier
        // value is kept.
        if (currentHealth <= 0 && fromEnemy != null)
        {
            enemyThatKilledPlayer = fromEnemy.enemyStats.name;
        }

        // Damage is summed as reported, including any beyond the health that remained.
        totalDamageTaken += damage;
    }

    private static void FiredGun(GunItemRuntimeStats runtimeStats)
    {
        if (!isTrackingAnalytics)
        {
            return;
        }

        // Counted per gun name, one per OnFire call. The sum is reported as totalBulletsUsed.
        if (!gunsUsedInMission.ContainsKey(runtimeStats.gunStats.myName))
        {
            gunsUsedInMission.Add(runtimeStats.gunStats.myName, 0);
        }

        gunsUsedInMission[runtimeStats.gunStats.myName]++;
    }

    void Awake()
    {
        // Any instance of this component switches on tracking for the whole game.
        Init();
    }
}
