/*
 * Fills a player stats panel with name, rank and reputation, cash, an estimate of pending mission
 * earnings and mobility, and toggles that panel and its hover popup. UpdatePlayerStats runs once
 * in Awake and again whenever the static PlayerStats.OnUpdatedStats event fires, and it also
 * refreshes every PlayerStatUI child collected in Awake. Pending earnings come from
 * GetPlayerPotentialCash, which adds clue sale values to mission reward bonuses. The show button
 * flips isShowingStats, which drives the window, the show/hide icons on the button and hiding the
 * popup.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsUIController : MonoBehaviour
{
    public Text playerNameText, playerRankText, playerCashText, playerPotentialCashText, playerMobilityText;
    public Button showStatsButton;
    public GameObject statsWindowGo, statHoverPopup;
    List<PlayerStatUI> playerStats = new List<PlayerStatUI>();
    bool isShowingStats;
    /// <summary>
    /// Height of the popup's Bg as laid out when Awake runs; ShowStatHoverPopup treats it as the
    /// height for a one-line description.
    /// </summary>
    float hoverPopupBgStartHeight;

    public void UpdatePlayerStats()
    {
        playerNameText.text = Singleton<GameDataController>.instance.gameData.playerData.nickname.ToUppercaseFirst();
        playerRankText.text = Singleton<GameDataController>.instance.GetPlayerReputation().ToPrettyRank();
        playerRankText.text += " (";
        playerRankText.text += string.Format("{0} reputation", Singleton<GameDataController>.instance.GetPlayerReputation());
        playerRankText.text += ")";
        playerCashText.text = string.Format("${0:n0}", Singleton<GameDataController>.instance.gameData.playerData.gold);

        // The pending-cash line is only updated when its Text is assigned and a GameController
        // exists; when the total is zero or less it is hidden, though its text is still written.
        if (playerPotentialCashText != null && Singleton<GameController>.HasInstance())
        {
            int potentialCash = GetPlayerPotentialCash();

            playerPotentialCashText.gameObject.SetActive(potentialCash > 0);
            playerPotentialCashText.text = string.Format("+${0:n0}", potentialCash);
        }

        // The percentage is wrapped in a rich-text color tag, so the Text component must have rich
        // text enabled to hide the tag.
        playerMobilityText.text = string.Format("{0} <color=#E8E8E8FF>{1}%</color>", "Mobility:", Singleton<PlayerStats>.instance.GetPlayerMobility());

        playerStats.ForEach(x => x.UpdateStats());
    }

    /// <summary>
    /// Hide the stat key things.
    /// </summary>
    public void HideStats()
    {
        isShowingStats = false;
        // Resets the toggle state and button icons to match, so the next click on the button shows
        // the window again.
        showStatsButton.transform.FindChild("show").gameObject.SetActive(true);
        showStatsButton.transform.FindChild("hide").gameObject.SetActive(false);
        HideStatHoverPopup();
        statsWindowGo.SetActive(false);
    }

    public void ShowStatHoverPopup(PlayerStatUI playerStatsUi)
    {
        statHoverPopup.SetActive(true);
        statHoverPopup.transform.position = playerStatsUi.transform.position;

        RectTransform bgRt = statHoverPopup.transform.FindChild("Bg").GetComponent<RectTransform>();
        Text descriptionText = statHoverPopup.transform.FindChild("Bg/Text").GetComponent<Text>();

        RectTransform descRt = descriptionText.GetComponent<RectTransform>();
        descriptionText.text = playerStatsUi.descriptionText;

        float heightPerText = 24;

        // Each description line gets 24 units; for example, with a Bg start height of 40 and 3
        // lines, the text becomes 72 tall and the Bg 40 + 2 × 24 = 88.
        descRt.sizeDelta = new Vector2(descRt.sizeDelta.x, playerStatsUi.descriptionLineCount * heightPerText);
        bgRt.sizeDelta = new Vector2(bgRt.sizeDelta.x, hoverPopupBgStartHeight + (playerStatsUi.descriptionLineCount - 1) * heightPerText);
    }

    public void HideStatHoverPopup()
    {
        statHoverPopup.SetActive(false);
    }

    void Awake()
    {
        showStatsButton.onClick.AddListener(OnShowStatsClicked);
        hoverPopupBgStartHeight = statHoverPopup.transform.FindChild("Bg").GetComponent<RectTransform>().sizeDelta.y;
        // Passing true includes inactive children, so stat rows inside a hidden stats window are
        // still found.
        playerStats = base.GetComponentsInChildren<PlayerStatUI>(true).ToList();
        UpdatePlayerStats();
        // Removing before adding keeps a single subscription on the static event even if Awake
        // runs again.
        PlayerStats.OnUpdatedStats -= OnUpdatedStats;
        PlayerStats.OnUpdatedStats += OnUpdatedStats;
    }

    void OnDestroy()
    {
        // The event is static, so without this it would keep calling into a destroyed component.
        PlayerStats.OnUpdatedStats -= OnUpdatedStats;
    }

    void OnUpdatedStats()
    {
        UpdatePlayerStats();
    }

    int GetPlayerPotentialCash()
    {
        var foundCashForClues = 0;

        foreach (var jItem in Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetJournalItems())
        {
            // Each clue's value is its sell value times a rarity multiplier and a mission-type
            // multiplier, rounded down per clue before summing.
            foundCashForClues += Mathf.FloorToInt(jItem.clueMono.ClueStats.SellValue *
                RpgDataConfigs.so.GetClueRarityGoldMulti(jItem.clueMono.clueRarity) *
                RpgDataConfigs.so.GetClueMultiFromMissionType(jItem.clueMono.missionTypeClueIsFrom));
        }

        foreach (var mReward in GameController.Config.missionsRewards)
        {
            if (mReward.rewardType == MissionRewardType.Investigation)
            {
                var journalController = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController;

                // Get the number of decipher points.

                var decipherLevel = 0;

                // Levels 1 to 3 are checked independently; with levels 1 and 2 deciphered and a
                // bonus of 50, this reward adds 100.
                for (int i = 1; i <= 3; i++)
                {
                    if (journalController.HasDecipheredLevel(i))
                        decipherLevel++;
                }

                foundCashForClues += decipherLevel * mReward.bonus;
            }
            else if (mReward.rewardType == MissionRewardType.KillMinion)
            {
                // Adds the bonus once for every killed-enemy group that HazardController reports
                // as a fully killed pack, given that group's kill count.
                foreach (var enemyKilled in Singleton<GameController>.instance.enemiesKilledContainer)
                {
                    var groupId = enemyKilled.Key;
                    var numKilled = enemyKilled.Value;

                    if (Singleton<HazardController>.instance.HasKilledPackOfMinionWithId(groupId, numKilled))
                        foundCashForClues += mReward.bonus;
                }
            }
            else if (mReward.rewardType == MissionRewardType.KillAllMinions)
            {
                if (Singleton<HazardController>.instance.HasKilledAllEnemiesInMission())
                    foundCashForClues += mReward.bonus;
            }
            else if (mReward.rewardType == MissionRewardType.FindAllClues)
            {
                // Works on a copy so RemoveAll does not touch the journal's own list; key items
                // are excluded from the found-clue count before comparing with the total.
                var journalItems = new List<JournalItem>(Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetJournalItems());

                journalItems.RemoveAll(x =>
                {
                    return x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.Key;
                });

                if (journalItems.Count >= Singleton<ClueController>.instance.totalNumOfClues)
                    foundCashForClues += mReward.bonus;
            }
            else if (mReward.rewardType == MissionRewardType.KillBoss)
            {
                if (Singleton<GameController>.instance.didKillBoss)
                    foundCashForClues += mReward.bonus;
            }
        }

        return foundCashForClues;
    }

    void OnShowStatsClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, new Vector3());

        isShowingStats = !isShowingStats;

        // The show icon is visible while the window is closed and the hide icon while it is open.
        showStatsButton.transform.FindChild("show").gameObject.SetActive(!isShowingStats);
        showStatsButton.transform.FindChild("hide").gameObject.SetActive(isShowingStats);

        if (!isShowingStats)
            HideStatHoverPopup();

        statsWindowGo.SetActive(isShowingStats);
    }
}
