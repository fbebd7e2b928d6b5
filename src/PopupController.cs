/*
 * Runs a modal popup with a title, a body and buttons built for each action, and holds references
 * to the game's more specific popup controllers. Each Show destroys the buttons from the previous
 * Show and clones the buttonItem template once per action. Quest and unlock events reach the quest
 * popup only after RegisterDataCallbacks has been called; OnDestroy removes those subscriptions.
 * Clicking the overlay closes the window only when it has a No button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The action starts as an empty delegate, so a button that is given no action can still be invoked
/// without a null check.
/// </summary>
public class PopupWindowAction
{
    public string buttonText;
    public Action action;

    public PopupWindowAction(string buttonText)
    {
        this.buttonText = buttonText;
        this.action = delegate { };
    }
}

public class PopupController : MonoBehaviour
{
    public PostGameStatsController postGameStatsController;
    public RewardPopupController rewardPopupController;
    public PauseMenuController pauseMenuController;
    public QuestPopupController questPopupController;
    public RecycleSkillPopupController recycleSkillPopupController;
    public SettingsMenuController settingsController;
    public FinishedEAMessageController finishedEAMessageController;
    public GameObject windowGo;
    public Text titleText;
    public Text bodyText;
    public Button overlayButton;
    public Button buttonItem;
    private readonly List<Button> buttons = new List<Button>();
    private bool didRemoveDefaultNoOption;

    public void RegisterDataCallbacks()
    {
        QuestData.onQuestBegin += OnQuestBegin;
        QuestData.onQuestCompleted += OnQuestCompleted;
        PlayerData.onGotFakeItem += OnGotFakeItem;
    }

    private void OnDestroy()
    {
        QuestData.onQuestBegin -= OnQuestBegin;
        QuestData.onQuestCompleted -= OnQuestCompleted;
        PlayerData.onGotFakeItem -= OnGotFakeItem;
    }

    public bool IsShowing()
    {
        return windowGo.activeSelf;
    }

    /// <summary>
    /// This overload calls the other Show without removeDefaultNoOption, so the window shows a No
    /// button and then an Okay button.
    /// </summary>
    public void Show(string title, string body)
    {
        didRemoveDefaultNoOption = false;
        var list = new List<PopupWindowAction>();
        var popupWindowAction = new PopupWindowAction("Okay");
        list.Add(popupWindowAction);
        Show(title, body, list);
    }

    public void Show(string title, string body, List<PopupWindowAction> popupWindowActions, bool removeDefaultNoOption = false)
    {
        // The flag is kept so OnOverlayButtonClicked knows whether the popup may be closed without
        // choosing a button.
        didRemoveDefaultNoOption = removeDefaultNoOption;
        windowGo.SetActive(true);
        if (!removeDefaultNoOption)
        {
            var popupWindowAction = new PopupWindowAction("No");
            popupWindowAction.action = delegate
            {
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
            };
            // No is inserted at index 0 of the caller's own list, so it becomes the first button.
            popupWindowActions.Insert(0, popupWindowAction);
        }

        // Only the clones are tracked in buttons; the buttonItem template is never added, so it is
        // never destroyed.
        buttons.ForEach(delegate(Button x)
        {
            Object.Destroy(x.gameObject);
        });
        buttons.Clear();
        titleText.text = title;
        bodyText.text = body;
        using (var enumerator = popupWindowActions.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // current is a new variable on each pass, so each button's listener captures its
                // own action.
                var current = enumerator.Current;
                var button = Object.Instantiate(buttonItem, buttonItem.transform.parent);
                // Each clone is switched on regardless of whether the template itself is active.
                button.gameObject.SetActive(true);
                button.transform.FindChild("Text").GetComponent<Text>().text = current.buttonText;
                // Hide runs before the action, so an action that opens another popup keeps the
                // window it reactivates.
                button.onClick.AddListener(delegate
                {
                    MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
                    Hide();
                    current.action();
                });
                buttons.Add(button);
            }
        }
    }

    private void Hide()
    {
        windowGo.SetActive(false);
    }

    /// <summary>
    /// With removeDefaultNoOption set, clicking the overlay does nothing, and the user has to pick
    /// one of the buttons.
    /// </summary>
    private void OnOverlayButtonClicked()
    {
        if (!didRemoveDefaultNoOption)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
            Hide();
        }
    }

    private void OnQuestBegin(QuestStats questStats)
    {
        questPopupController.NewQuest(questStats);
    }

    private void OnQuestCompleted(QuestStats questStats)
    {
        questPopupController.CompletedQuest(questStats);
    }

    private void OnGotFakeItem(FakeItemType fakeItemType)
    {
        // Only these five unlock types open the quest popup; any other fake item is ignored here.
        if (fakeItemType == FakeItemType.ScoutingJobsUnlock ||
            fakeItemType == FakeItemType.InfestationJobsUnlock ||
            fakeItemType == FakeItemType.HuntingJobsUnlock ||
            fakeItemType == FakeItemType.BlackmarketStoreUnlock1 ||
            fakeItemType == FakeItemType.ShadyMerchantStoreUnlock1)
            questPopupController.UnlockedFakeItem(fakeItemType);
    }

    private void Awake()
    {
        overlayButton.onClick.AddListener(OnOverlayButtonClicked);
    }
}
