/*
 * Drives the black market screen, where each hotspot opens a set of store tabs beside a
 * player-items tab. ShowTab picks the hotspot's tab data, rebuilds one clickable title per tab
 * from a template and selects the first tab. Selecting a tab shows only that tab, marks its title
 * and points the player tab at the same item types. currentSelectedHotspotData, set by ShowTab, is
 * what HideTabs, DeselectAllItems and OnTabSelected walk through, so ShowTab must run before them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using NodeCanvas.DialogueTrees;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Pairs one store tab with the label on its title button; tabTitle is filled at runtime by
/// CreateTabTitles and replaced each time the titles are rebuilt.
/// </summary>
[Serializable]
public class BlackMarketTabData
{
    public string name;
    public BlackMarketTab tab;
    [HideInInspector]
    public GameObject tabTitle;
}

/// <summary>
/// Lists the tabs opened by one hotspot type; ShowTab takes the first entry whose hotspotType
/// matches.
/// </summary>
[Serializable]
public class BlackMarketHotspotData
{
    public BlackMarketHotspotType hotspotType;
    public List<BlackMarketTabData> tabsData;
}

public class BlackMarketController : Singleton<BlackMarketController>
{
    public MyAudioEventData enterAudio;
    public MyAudioEventData exitAudio;
    public Button backButton;
    public GameObject tabTitlePrefab;
    public BlackMarketItemStatsWindow itemStatsWindow;
    public BlackMarketPlayerTab playerTab;
    public DialogueTreeController shopKeeperDialogue;
    public List<BlackMarketHotspotData> hotspotData;

    private GameObject screen;
    private BlackMarketHotspotData currentSelectedHotspotData;
    /// <summary>
    /// Holds the title clones from the last CreateTabTitles, kept so they can be destroyed on a
    /// rebuild or in HideTabs.
    /// </summary>
    private List<GameObject> tabTitleGos = new List<GameObject>();

    public void RegisterDataCallbacks()
    {
        playerTab.RegisterDataCallbacks();
        itemStatsWindow.RegisterDataCallbacks();
    }

    public void ShowShopKeeperDialogue()
    {
        shopKeeperDialogue.StartDialogue();
    }

    public void ShowTab(BlackMarketHotspotType hotspotType)
    {
        // FirstOrDefault returns null when no entry has this hotspotType, so every hotspot type
        // passed here needs an entry in hotspotData.
        var selectedTabData = hotspotData.FirstOrDefault(x => x.hotspotType == hotspotType);
        currentSelectedHotspotData = selectedTabData;
        CreateTabTitles(selectedTabData);
    }

    /// <summary>
    /// Whether the player tab is showing stands in for whether a hotspot's tabs are open.
    /// </summary>
    public bool IsShowingTabs()
    {
        return playerTab.IsShowing();
    }

    public void HideTabs()
    {
        if (exitAudio)
        {
            MyEventController.PlayAudioEvent(exitAudio, Vector3.zero);
        }

        playerTab.Show(false, null);
        itemStatsWindow.Show(false, false);

        // Only the current hotspot's tabs are hidden here, whereas Show hides the tabs of every
        // hotspot.
        foreach (var tab in currentSelectedHotspotData.tabsData)
        {
            tab.tab.Show(false);
        }

        tabTitleGos.ForEach(x => Destroy(x));
        tabTitleGos.Clear();
    }

    public bool ForceSelectLastItemInPlayerItemsTab()
    {
        return playerTab.ForceSelectLastItem();
    }

    public void ShowItemStats(BlackMarketItem blackMarketItem, bool isPlayerItem)
    {
        itemStatsWindow.Show(true, isPlayerItem);
        itemStatsWindow.Populate(blackMarketItem, isPlayerItem);
    }

    public void HideItemStats()
    {
        itemStatsWindow.Show(false, false);
    }

    public void DeselectAllItems()
    {
        itemStatsWindow.ClearLastSoldItemDataUid();

        foreach (var tab in currentSelectedHotspotData.tabsData)
        {
            tab.tab.DeselectCurrentSelectedItem();
        }

        playerTab.DeselectCurrentSelectedItem();
    }

    /// <summary>
    /// Old titles are destroyed first, so switching hotspots never leaves titles from the previous
    /// one.
    /// </summary>
    private void CreateTabTitles(BlackMarketHotspotData data)
    {
        tabTitleGos.ForEach(x => Destroy(x));
        tabTitleGos.Clear();

        foreach (var tabData in data.tabsData)
        {
            // Each clone sits beside the template under the template's parent and is activated on
            // its own; the template itself is left as it was.
            var tabTitleGo = Instantiate(tabTitlePrefab, tabTitlePrefab.transform.parent);
            tabTitleGo.SetActive(true);
            tabData.tabTitle = tabTitleGo;
            tabTitleGos.Add(tabTitleGo);

            tabTitleGo.transform.FindChild("Name").GetComponent<Text>().text = tabData.name;
            // A foreach gives each iteration its own tabData variable, so each button's lambda
            // selects its own tab rather than the last one.
            tabTitleGo.GetComponent<Button>().onClick.AddListener(() => OnTabSelected(tabData));
        }

        // Selects the first tab by index, so tabsData must hold at least one entry.
        OnTabSelected(data.tabsData[0]);
    }

    private void OnTabSelected(BlackMarketTabData tabData)
    {
        // Clicking the tab that is already showing does nothing. For a hotspot with tabs A and B
        // where A is open, clicking B hides the stats window, hides A and B, clears both Selected
        // markers, then shows B and marks its title.
        if (!tabData.tab.IsShowing())
        {
            HideItemStats();
            currentSelectedHotspotData.tabsData.ForEach(x => x.tab.Show(false));

            currentSelectedHotspotData.tabsData.ForEach(x => x.tabTitle.transform.FindChild("Selected").gameObject.SetActive(false));

            tabData.tab.Show(true);
            tabData.tabTitle.transform.FindChild("Selected").gameObject.SetActive(true);

            // The player tab is matched to the selected tab's scroll rect and shown again with
            // only that tab's itemTypes.
            playerTab.UpdateScrollrectToMatchItemType(tabData.tab.GetItemsScrollrect());
            playerTab.Show(true, tabData.tab.itemTypes);
        }
    }

    public GameObject Show()
    {
        MyEventController.PlayAudioEvent(enterAudio, Vector3.zero);

        MainMenuController.instance.currentMainMenuLocation = MainMenuLocationType.BlackMarket;
        screen.SetActive(true);
        itemStatsWindow.Show(false, false);

        // Every tab of every hotspot starts hidden and no titles are built; titles appear only
        // once ShowTab is called.
        foreach (var hotspotData in hotspotData)
        {
            foreach (var tab in hotspotData.tabsData)
            {
                tab.tab.Show(false);
            }
        }

        MainMenuController.instance.quickMenuController.Show(true);
        CheckForAutomatedDialogue();
        return screen;
    }

    /// <summary>
    /// The else-if chain plays at most one shopkeeper dialogue per entry, and each branch sets its
    /// flag at once so each prompt plays a single time. The intro comes first, then the docks-job
    /// prompt after the infestation unlock, then the docks-job-done prompt once the midgame
    /// cutscene has played and the docks job was paid.
    /// </summary>
    private void CheckForAutomatedDialogue()
    {
        if (!GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasNoahSaidIntroDialogue))
        {
            ShowShopKeeperDialogue();
            GameDataController.instance.gameData.dialogueData.SetBoolFromEnum(DialogueDataBoolsEnum.hasNoahSaidIntroDialogue, true);
        }
        else if (GameDataController.instance.HasFakeItem(FakeItemType.InfestationJobsUnlock) && !GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJob))
        {
            ShowShopKeeperDialogue();
            GameDataController.instance.gameData.dialogueData.SetBoolFromEnum(DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJob, true);
        }
        else if (GameDataController.instance.HasFakeItem(FakeItemType.InfestationJobsUnlock) && GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasMidgameCutscenePlayed)
            && GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.didPayNoahForDockJob) && !GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJobDone))
        {
            ShowShopKeeperDialogue();
            GameDataController.instance.gameData.dialogueData.SetBoolFromEnum(DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJobDone, true);
        }
    }

    public void Hide()
    {
        // Leaving with a hotspot's tabs open closes them as Escape would, so their titles and the
        // player tab (which keeps the hotspots from being clicked) don't stay for the next visit.
        if (IsShowingTabs())
        {
            HideTabs();
        }
        screen.SetActive(false);
        // This flag is set on every exit, with no check of didPayNoahForDockJob here.
        GameDataController.instance.gameData.dialogueData.SetBoolFromEnum(DialogueDataBoolsEnum.hasLeftStoreAfterGivingNoahMoneyForDocks, true);
    }

    public void OnBackClicked()
    {
        MyEventController.PlayAudioEvent(exitAudio, Vector3.zero);

        MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked, Vector3.zero);

        // The transition matches the bar's back button: the loading screen fades in over 0.5 s,
        // the swap happens after delayBetweenLocations, and the loading screen fades out over 0.5
        // s.
        if (JobSelectionController.instance.useDrivingEffectBetweenLocations)
        {
            LoadingScreenController.instance.FadeLoadingScreenIn(0.5f, true);

            if (JobSelectionController.instance.driveBetweenLocationsAudio)
            {
                MyEventController.PlayAudioEvent(JobSelectionController.instance.driveBetweenLocationsAudio, Vector3.zero);
            }

            this.ExecuteAfter(JobSelectionController.instance.delayBetweenLocations, () =>
            {
                Hide();
                JobSelectionController.instance.Show();
                LoadingScreenController.instance.FadeLoadingScreenOut(0.5f, true);
            });
        }
        else
        {
            MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked, Vector3.zero);

            Hide();
            JobSelectionController.instance.Show();
        }
    }

	protected override void Awake ()
	{
		base.Awake();

        // Show and Hide toggle the cached "Screen" child, so Awake must run before either of them.
        screen = transform.FindChild("Screen").gameObject;

        backButton.onClick.AddListener(OnBackClicked);
    }
}
