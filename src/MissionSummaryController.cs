/*
 * Fills a post-mission summary screen from a MissionSummaryContainer and a PostGameStatsContainer.
 * Show activates the screen, switches the death-only objects, moves the laid-out objects to the
 * killed or alive positions, and then fills the job header and the four sections in turn. Each
 * section is cleared before its rows are added, so calling Show again replaces the old rows
 * instead of adding to them. Expenses are priced by looking up each used item's unit cost by id.
 * The continue button, wired in Awake, asks GameDataController to check quest status and then
 * hides the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using TimeSpan = System.TimeSpan;
using Object = UnityEngine.Object;

/// <summary>
/// Pairs an object with a local x/y position set in the inspector, so one layout can be applied for
/// a death and another for survival.
/// </summary>
[Serializable]
public class MissionSummaryObjectPositions
{
    public GameObject go;
    public Vector2 position;

    public void UpdatePosition()
    {
        // Keeps the object's current local z, so only x and y come from position.
        go.transform.localPosition = new Vector3(position.x, position.y, go.transform.localPosition.z);
    }
}

public class MissionSummaryController : MonoBehaviour
{
    public GameObject screenGo;
    public Text jobNameText;
    public Text jobLocationText;
    public Text jobStatusText;
    public List<GameObject> killedObjectToActivate;
    public MissionSummarySectionController statsSection;
    public MissionSummarySectionController expensesSection;
    public MissionSummarySectionController signsSection;
    public MissionSummarySectionController jobEarningsSection;
    public Button continueButton;
    public Color negativeColor;
    /// <summary>
    /// Only one of these two lists is applied on each Show, chosen by wasKilled in
    /// HandleSectionPositions.
    /// </summary>
    public List<MissionSummaryObjectPositions> aliveObjectPositons;
    public List<MissionSummaryObjectPositions> killedObjectPositons;
    /// <summary>
    /// Street names used with addressStreetNames2 by GetRandomAddressLine, and only when the
    /// mission gives no street of its own.
    /// </summary>
    private readonly List<string> addressStreetNames1 = new List<string>
    {
        "Arthur St", "Farnell St", "Boughtman Rd", "Avadale St", "Sunraysia St", "Healy Rd", "Patton Pl",
        "Ross St", "Weemala Ln", "Creegans Rd", "Rockhampton St", "Kaesler Rd"
    };

    private readonly List<string> addressStreetNames2 = new List<string>
    {
        "Boulter St", "Boorie Rd", "Pelican St", "Creek St", "Quintin Pl", "Dabinett St", "Wright Ln",
        "Flax Crt", "Glenpark Rd", "Sinclair St", "Hill St", "Round Dr"
    };

    public void Show(MissionSummaryContainer missionSummary, PostGameStatsContainer postGameStatsContainer)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, default(Vector3));
        screenGo.SetActive(true);
        // Each listed object is switched on when the player was killed and off otherwise, so a
        // state left over from an earlier Show is overwritten.
        killedObjectToActivate.ForEach(delegate(GameObject x)
        {
            x.SetActive(postGameStatsContainer.wasKilled);
        });
        HandleSectionPositions(postGameStatsContainer);
        HandleJobDetails(missionSummary, postGameStatsContainer.wasKilled);
        HandleStats(missionSummary.stats, postGameStatsContainer);
        HandleExpenses(missionSummary.expenses);
        HandleSigns(missionSummary.signs, postGameStatsContainer);
        HandleJobEarnings(postGameStatsContainer);
    }

    /// <summary>
    /// Objects in the list that is not chosen keep whatever local position they already had.
    /// </summary>
    private void HandleSectionPositions(PostGameStatsContainer postGameStatsContainer)
    {
        if (postGameStatsContainer.wasKilled)
        {
            killedObjectPositons.ForEach(delegate(MissionSummaryObjectPositions x)
            {
                x.UpdatePosition();
            });
        }
        else
        {
            aliveObjectPositons.ForEach(delegate(MissionSummaryObjectPositions x)
            {
                x.UpdatePosition();
            });
        }
    }

    private void HandleJobDetails(MissionSummaryContainer missionSummary, bool wasKilled)
    {
        // The missionType value's string form is upper-cased and followed by CONTRACT.
        jobNameText.text = string.Format("{0} CONTRACT", missionSummary.missionType.ToString().ToUpper());
        jobLocationText.text = string.Format("{0}, {1}", missionSummary.jobLocation,
            GetRandomAddressLine(missionSummary.addressLineStreet));
        jobStatusText.text = string.Format("{0}", !wasKilled ? "Alive" : "N/A");
    }

    /// <summary>
    /// Builds a two-line address string. All four random values are drawn on every call, even when
    /// a street is supplied and only the postcode is used. Random.Range with int arguments excludes
    /// its max, so the house number is 2 to 311 and the postcode 4010 to 4599.
    /// </summary>
    private string GetRandomAddressLine(string addressLineStreet)
    {
        var addressLine = string.Empty;
        // Picks which list gives the first street. For a corner address the second street always
        // comes from the other list, and the two lists share no names, so a corner never repeats a
        // street.
        var firstStreetFromList1 = Random.value < 0.5f;
        // About one call in three produces a corner address.
        var isCornerAddress = Random.value < 0.33f;
        var houseNumber = Random.Range(2, 312);
        var postcode = Random.Range(4010, 4600);
        if (addressLineStreet == null)
        {
            if (isCornerAddress)
                addressLine = string.Format("{0} Cnr {1} & {2},\nSA, AUSTRALIA, {3}", houseNumber,
                    !firstStreetFromList1 ? addressStreetNames2.RandomElement() : addressStreetNames1.RandomElement(),
                    !firstStreetFromList1 ? addressStreetNames1.RandomElement() : addressStreetNames2.RandomElement(), postcode);
            else
                addressLine = string.Format("{0} {1},\nSA, AUSTRALIA, {2}", houseNumber,
                    !firstStreetFromList1 ? addressStreetNames2.RandomElement() : addressStreetNames1.RandomElement(), postcode);
        }
        else
        {
            addressLine = string.Format("{0},\nSA, AUSTRALIA, {1}", addressLineStreet, postcode);
        }

        return addressLine;
    }

    private void HandleStats(MissionSummaryStats stats, PostGameStatsContainer postGameStatsContainer)
    {
        statsSection.ClearItems();
        // Only the minutes and seconds components are shown. For example, 3725 seconds is 1 h 2
        // min 5 s and prints as 02:05.
        var timeSpan = TimeSpan.FromSeconds(stats.timeTaken);
        statsSection.AddItem("Time", string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds));
        if (postGameStatsContainer.wasKilled)
        {
            // On death, the lost XP is shown in negativeColor and experienceGained is labelled as
            // retained.
            statsSection.AddItem("XP Lost", postGameStatsContainer.xpLostFromDeath.ToString(), false, negativeColor);
            statsSection.AddItem("XP Retained", stats.experienceGained.ToString());
        }
        else
        {
            statsSection.AddItem("XP Gained", stats.experienceGained.ToString());
        }

        statsSection.AddItem("Sign Collected", string.Format("{0}/{1}", stats.signsCollected, stats.numTotalSignsInMission));
        statsSection.AddItem("Enemies Killed", stats.enemiesKilled.ToString());
        // Damage is floored for display, so 12.9 shows as 12.
        statsSection.AddItem("Damage Taken", Mathf.FloorToInt(stats.damageTaken).ToString());
        statsSection.AddItem("Stims Used", stats.stimsUsed.ToString());
    }

    /// <summary>
    /// Each expense dictionary maps an item id to a count used. A category's cost is the sum of
    /// unit cost times count.
    /// </summary>
    private void HandleExpenses(MissionSummaryExpenses expenses)
    {
        expensesSection.ClearItems();
        var ammoCost = 0f;
        foreach (var keyValuePair in expenses.ammoUsed)
            ammoCost += BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(keyValuePair.Key) * keyValuePair.Value;
        var countermeasureCost = 0f;
        foreach (var keyValuePair2 in expenses.countermeasuresUsed)
            countermeasureCost += BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(keyValuePair2.Key) * keyValuePair2.Value;
        var grenadeCost = 0f;
        foreach (var keyValuePair3 in expenses.grenadesUsed)
            grenadeCost += BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(keyValuePair3.Key) * keyValuePair3.Value;
        var trapCost = 0f;
        foreach (var keyValuePair4 in expenses.trapsUsed)
            trapCost += BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(keyValuePair4.Key) * keyValuePair4.Value;
        var baitCost = 0f;
        foreach (var keyValuePair5 in expenses.baitsUsed)
            baitCost += BlackMarketStoreItemConfigs.so.GetCostOfItemFromId(keyValuePair5.Key) * keyValuePair5.Value;
        // Each category is floored on its own, and the total is the sum of the floored values, so
        // the rows add up to the total. For example, 10.6 and 5.7 show as 10 and 5, and the total
        // is 15.
        expensesSection.AddItem("Ammo", "$" + Mathf.FloorToInt(ammoCost));
        expensesSection.AddItem("Countermeasures", "$" + Mathf.FloorToInt(countermeasureCost));
        expensesSection.AddItem("Grenades", "$" + Mathf.FloorToInt(grenadeCost));
        expensesSection.AddItem("Traps", "$" + Mathf.FloorToInt(trapCost));
        expensesSection.AddItem("Baits", "$" + Mathf.FloorToInt(baitCost));
        var totalCost = Mathf.FloorToInt(ammoCost) + Mathf.FloorToInt(countermeasureCost) + Mathf.FloorToInt(grenadeCost) + Mathf.FloorToInt(trapCost) +
                   Mathf.FloorToInt(baitCost);
        // A minus sign is put before the dollar sign only when the total is above zero; a zero
        // total shows as $0.
        expensesSection.AddItem("TOTAL", string.Format("{0}${1}", totalCost <= 0 ? string.Empty : "-", totalCost), true);
    }

    private void HandleSigns(MissionSummarySigns signs, PostGameStatsContainer postGameStatsContainer)
    {
        signsSection.ClearItems();
        var signsCollectedTotal = 0;
        // The total sums every rarity key in the dictionary, including any not listed in the rows
        // below.
        foreach (var keyValuePair in signs.signsCollected) signsCollectedTotal += keyValuePair.Value;
        if (postGameStatsContainer.wasKilled)
        {
            signsSection.AddItem("Signs Lost", string.Format("{0}", postGameStatsContainer.cluesLostFromDeath), false,
                negativeColor);
            signsSection.AddItem("Signs Retained", string.Format("{0}/{1}", signsCollectedTotal, signs.numTotalSignsInMission));
        }
        else
        {
            signsSection.AddItem("Signs Collected",
                string.Format("{0}/{1}", signsCollectedTotal, signs.numTotalSignsInMission));
        }

        // ContainsKey guards each rarity row, so a rarity with no entry shows 0 instead of the
        // indexer throwing KeyNotFoundException.
        signsSection.AddItem("Useless",
            string.Format("{0}",
                !signs.signsCollected.ContainsKey(ClueRarity.Useless) ? 0 : signs.signsCollected[ClueRarity.Useless]));
        signsSection.AddItem("Common",
            string.Format("{0}",
                !signs.signsCollected.ContainsKey(ClueRarity.Common) ? 0 : signs.signsCollected[ClueRarity.Common]));
        signsSection.AddItem("Valuable",
            string.Format("{0}",
                !signs.signsCollected.ContainsKey(ClueRarity.Valuable)
                    ? 0
                    : signs.signsCollected[ClueRarity.Valuable]));
        signsSection.AddItem("Rare",
            string.Format("{0}",
                !signs.signsCollected.ContainsKey(ClueRarity.Rare) ? 0 : signs.signsCollected[ClueRarity.Rare]));
        signsSection.AddItem("TOTAL WORTH", string.Format("${0}", signs.totalWorth), true);
    }

    private void HandleJobEarnings(PostGameStatsContainer postGameStatsContainer)
    {
        jobEarningsSection.ClearItems();
        if (postGameStatsContainer != null)
        {
            // Adds one row per reward bonus, labelled with the reward type's pretty string in
            // upper case.
            foreach (var missionRewardBonusContainer in postGameStatsContainer.missionRewardBonusContainers)
                jobEarningsSection.AddItem(missionRewardBonusContainer.missionRewardType.ToPrettyString().ToUpper(),
                    "$" + missionRewardBonusContainer.bonus);
            // The penalty row appears only when the penalty is positive.
            if (postGameStatsContainer.retreatPenalty > 0)
                jobEarningsSection.AddItem("RETREAT PENALTY", postGameStatsContainer.retreatPenalty.ToString());
            if (postGameStatsContainer.wasKilled)
                jobEarningsSection.AddItem("66.6% Death Cut", "$" + postGameStatsContainer.goldLostFromDeath,
                    false, negativeColor);
            jobEarningsSection.AddItem("TOTAL EARNED", "$" + postGameStatsContainer.totalRewards, true);
        }
    }

    private void Hide()
    {
        screenGo.SetActive(false);
    }

    /// <summary>
    /// Plays the click sound, asks GameDataController to check quest status, then hides the summary
    /// screen.
    /// </summary>
    private void OnContinueButtonClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
        Singleton<GameDataController>.instance.CheckQuestStatus();
        Hide();
    }

    private void Awake()
    {
        continueButton.onClick.AddListener(OnContinueButtonClicked);
        // Adds the hover popup to the expenses section at runtime, with fixed body text and a
        // fixed offset.
        var genericHoverPopup = expensesSection.gameObject.AddComponent<GenericHoverPopup>();
        genericHoverPopup.body = "cost of equipment used during job";
        genericHoverPopup.offset = new Vector3(-51f, 107f, 0f);
    }
}
