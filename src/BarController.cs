/*
 * Runs the bar location screen. Show activates it, starts the bar music and a looped chatter
 * sound, sets which NPC hotspots are visible from game data and may open a dialogue by itself;
 * Hide fades the chatter and deactivates the screen. Each NPC click starts that NPC's dialogue
 * tree, and clicks on the shady dealer and the hunter first raise events that other code can
 * subscribe to. The back button returns to job selection, either at once or behind a
 * loading-screen fade.
 */
using NodeCanvas.DialogueTrees;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BarController : Singleton<BarController>
{
    public delegate void OnTalkedToShadyDealerEvent();

    public delegate void OnTalkedToHunterEvent();

    // Inspector Variables
    public Button backButton;
    public DialogueTreeController bartenderDialogue;
    public DialogueTreeController shadyBlueprintGuyDialogue;
    public DialogueTreeController questGiverDialogue;
    public DialogueTreeController hunterDialogue;
    public DialogueTreeController bouncerDialogue;
    public DialogueTreeController gamblingHunterDialogue;
    public DialogueTreeController helixDialogue;
    public BarHotspot hotspotBartender;
    public BarHotspot hotspotHunter;
    public BarHotspot hotspotResearcher;
    public BarHotspot hotspotShadyDealer;
    public BarHotspot hotspotBouncer;
    public BarHotspot hotspotGamblingHunter;
    public BlueprintShopController blueprintShopController;
    public BarBlackjackController blackjackController;
    public MyAudioEventData barChatterAudio;

    // Member Variables
    private GameObject screen;
    private AudioSource barChatterAudioSource;

    /// <summary>
    /// Both events start as empty lambdas, so ClickedShadyBlueprintGuy and ClickedHunter can invoke
    /// them with no subscribers and no null check.
    /// </summary>
    public OnTalkedToShadyDealerEvent OnTalkedToShadyDealer = () => { };
    public OnTalkedToHunterEvent OnTalkedToHunter = () => { };

    public void RegisterDataCallbacks()
    {
        blueprintShopController.RegisterDataCallbacks();
    }

    // Show & Hide
    public GameObject Show()
    {
        MainMenuController.instance.currentMainMenuLocation = MainMenuLocationType.Bar;
        SoundController.instance.CrossFadeMusic(AudioEventData.instance.BarMusic, MainMenuController.instance.CrossfadeMusicTimeBetweenLocations, MainMenuController.instance.CrossfadeMusicIdleTimeBetweenLocations, 0.0f);
        screen.SetActive(true);
        MainMenuController.instance.quickMenuController.Show(true);

        // Stops any chatter source left from an earlier Show before starting a new loop, so
        // repeated visits don't stack looping sounds.
        if (barChatterAudioSource != null)
        {
            barChatterAudioSource.Stop();
        }
        barChatterAudioSource = MyEventController.PlayAudioEventLooped(barChatterAudio, Vector3.zero);
        // Fades the new loop in over one second, up to the source's own volume;
        // FadeOutBarChatterAudio passes the same two values the other way round to fade it out.
        barChatterAudioSource.Fade(1.0f, 0.0f, barChatterAudioSource.volume, null);

        // NPC visibility is refreshed before the automated check, because that check can start a
        // dialogue right away.
        UpdateVisibleNpcs();
        CheckForAutomatedDialogue();
 
        return screen;
    }

    /// <summary>
    /// Starts at most one dialogue on entry. It picks the hunter's once the tutorial quest can be
    /// handed in, or else Helix's after the boss quest is done. Neither branch sets its dialogue
    /// flag here, so the dialogue starts on each Show until that flag is set somewhere else.
    /// </summary>
    private void CheckForAutomatedDialogue()
    {
        if (GameDataController.instance.IsQuestInProgress(QuestConfigs.so.tutorial3bQuest) && GameDataController.instance.IsAbleToCompleteQuest(QuestConfigs.so.tutorial3bQuest) && !GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasBanjoExplainedShadowRoomDeath))
        {
            // Going through ClickedHunter also raises OnTalkedToHunter, as a real click would.
            BarController.instance.ClickedHunter();
        }
        else if (GameDataController.instance.HasCompletedQuest(QuestConfigs.so.killBossForEctoplasmQuest10) && !GameDataController.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasHelixExplainedEndOfEA))
        {
            BarController.instance.ClickedHelix();
        }
    }

    public void FadeOutBarChatterAudio()
    {
        if (barChatterAudioSource != null)
        {
            barChatterAudioSource.Fade(1.0f, barChatterAudioSource.volume, 0.0f, null);
        }
    }

    public void Hide()
    {
        FadeOutBarChatterAudio();

        screen.SetActive(false);
    }
 
    // Button Clicks
    public void ClickedBartender()
    {
        bartenderDialogue.StartDialogue();
    }

    public void ClickedShadyBlueprintGuy()
    {
        OnTalkedToShadyDealer();
        shadyBlueprintGuyDialogue.StartDialogue();
    }

    public void ClickedQuestGiver()
    {
        questGiverDialogue.StartDialogue();
    }

    public void ClickedHunter()
    {
        OnTalkedToHunter();
        hunterDialogue.StartDialogue();
    }

    public void ClickedHelix()
    {
        helixDialogue.StartDialogue();
    }

    public void ClickedBouncer()
    {
        bouncerDialogue.StartDialogue();
    }

    public void ClickedGamblingHunter()
    {
        gamblingHunterDialogue.StartDialogue();
    }

    // Back Click
    public void OnBackClicked()
    {
        MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked, Vector3.zero);

        // With the driving effect on, the loading screen fades in over 0.5 s, the swap to job
        // selection waits delayBetweenLocations, and the loading screen then fades out over 0.5 s;
        // otherwise the swap is immediate.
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

    // Lifecycle

    protected override void Awake()
    {
        base.Awake();

        // Show and Hide toggle this child, so Awake must run first and the child must be named
        // exactly "Screen"; otherwise FindChild returns null and the .gameObject access throws.
        screen = transform.FindChild("Screen").gameObject;

        backButton.onClick.AddListener(OnBackClicked);
    }

	/// <summary>
	/// Each hotspot is shown only when game data puts its NPC in the bar, with two exceptions: the
	/// shady dealer also appears while clearHouseQuest6 is in progress, and the gambling hunter
	/// also appears once parabolicQuest5 is complete. The researcher hotspot is keyed by
	/// BarHotspotType.QuestGiver.
	/// </summary>
	public void UpdateVisibleNpcs()
	{
        UpdateVisibleNpc(hotspotBartender, GameDataController.instance.IsNpcCurrentlyInBar(BarHotspotType.Bartender));
        UpdateVisibleNpc(hotspotHunter, GameDataController.instance.IsNpcCurrentlyInBar(BarHotspotType.Hunter));
        UpdateVisibleNpc(hotspotResearcher, GameDataController.instance.IsNpcCurrentlyInBar(BarHotspotType.QuestGiver));
        UpdateVisibleNpc(hotspotShadyDealer, GameDataController.instance.IsNpcCurrentlyInBar(BarHotspotType.ShadyBlueprintGuy) || GameDataController.instance.IsQuestInProgress(QuestConfigs.so.clearHouseQuest6));
        UpdateVisibleNpc(hotspotBouncer, GameDataController.instance.IsNpcCurrentlyInBar(BarHotspotType.Bouncer));
        UpdateVisibleNpc(hotspotGamblingHunter, GameDataController.instance.IsNpcCurrentlyInBar(BarHotspotType.GamblingHunter) || GameDataController.instance.HasCompletedQuest(QuestConfigs.so.parabolicQuest5));
	}

    /// <summary>
    /// Toggles the hotspot's linked graphics together with the hotspot itself, so none of them stay
    /// visible while the NPC is away.
    /// </summary>
    private void UpdateVisibleNpc(BarHotspot hotspot, bool state)
    {
        hotspot.hotspotLinkedGraphic.ForEach(x => x.gameObject.SetActive(state));
        hotspot.gameObject.SetActive(state);
    }
}
