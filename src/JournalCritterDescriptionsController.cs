/*
 * Lists the creature entries the player has unlocked, split into pages that the caller's buttons
 * and page-number text control. Show takes over those controls by replacing their listeners,
 * rebuilds every entry from scratch in PopulateEntries, then displays the first group through
 * ShowCurrentPage. intraPagesController holds the groups, and currentPageIndex selects which one
 * is active. Hide deactivates the object and turns off its canvas group input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One page's group of entry instances.
/// </summary>
public class JournalCritterIntraPagesController
{
    public List<JournalCritterEntryItemController> entries;
}

public class JournalCritterDescriptionsController : MonoBehaviour
{
    /// <summary>
    /// For example, with 3 per page and 7 critters the groups hold 3, 3 and 1. At 0 or below, page
    /// 0 stays empty and each critter gets a page of its own.
    /// </summary>
    public int numEntriesPerPage;
    public Text titleText;
    public Text subTitleText;
    public JournalCritterEntryItemController critterItemPrefab;

    /// <summary>
    /// After PopulateEntries this always holds at least one group, so index 0 is valid even when no
    /// critter is unlocked.
    /// </summary>
    public List<JournalCritterIntraPagesController> intraPagesController = new List<JournalCritterIntraPagesController>();
    private int currentPageIndex;
    private CanvasGroup canvasGroup;
    private Button nextPageButton;
    private Button previousPageButton;
    private Text pageNumberText;

    public void Hide()
    {
        gameObject.SetActive(false);
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void Show(Button nextPageButton, Button previousPageButton, Text pageNumberText)
    {
      
        this.nextPageButton = nextPageButton;
        this.nextPageButton.gameObject.SetActive(true);
        // Clearing first stops repeated Show calls from stacking handlers on the same buttons.
        this.nextPageButton.onClick.RemoveAllListeners();
        this.nextPageButton.onClick.AddListener(OnNextPageClicked);
        this.previousPageButton = previousPageButton;
        this.previousPageButton.gameObject.SetActive(false);
        this.previousPageButton.onClick.RemoveAllListeners();
        this.previousPageButton.onClick.AddListener(OnPreviousPageClicked);
        this.pageNumberText = pageNumberText;
        this.pageNumberText.gameObject.SetActive(true);

        // Activating before touching canvasGroup lets Awake run on an object that was never active
        // (when its parents are active), so the field is set in time.
        this.gameObject.SetActive(true);
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        // Entries are rebuilt before the index resets and the page is shown, because
        // ShowCurrentPage indexes into the new groups.
        this.PopulateEntries();
        this.currentPageIndex = 0;
        this.ShowCurrentPage();
    }

    private void OnNextPageClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, new Vector3());
        // The index stays clamped to the last group, and the page is redrawn either way.
        if (this.currentPageIndex < this.intraPagesController.Count - 1)
        {
            this.currentPageIndex++;
        }

        this.ShowCurrentPage();
    }

    public void OnPreviousPageClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, new Vector3());
        if (this.currentPageIndex > 0)
        {
            this.currentPageIndex--;
        }

        this.ShowCurrentPage();
    }

    private void ShowCurrentPage()
    {
        this.nextPageButton.gameObject.SetActive(this.currentPageIndex < this.intraPagesController.Count - 1);
        this.previousPageButton.gameObject.SetActive(this.currentPageIndex > 0);

        // For example, index 1 gives "XIV 2"; only the first page gets the "(epilogue)" subtitle.
        this.pageNumberText.text = string.Format("XIV {0}", this.currentPageIndex + 1);
        this.subTitleText.text = this.currentPageIndex == 0 ? "(epilogue)" : "(cont)";

        this.intraPagesController.ForEach(x => x.entries.ForEach(entry => entry.gameObject.SetActive(false)));
        this.intraPagesController[this.currentPageIndex].entries.ForEach(entry => entry.gameObject.SetActive(true));
    }

    private void PopulateEntries()
    {
        // Instances from an earlier Show are destroyed before the groups are rebuilt.
        intraPagesController.ForEach(x => x.entries.ForEach(entry => Destroy(entry.gameObject)));
        this.intraPagesController.Clear();
        this.intraPagesController.Add(new JournalCritterIntraPagesController { entries = new List<JournalCritterEntryItemController>() });

        int critterCountInCurrentPage = 0;
        int currentIntraPageIndex = 0;
        // Keeps the configured order, filtered to the entries the saved game data reports.
        List<EnemyMinionType> unlockedEntries = ClueConfigs.so.JournalCritterEntries
            .Where(x =>  Singleton<GameDataController>.instance.HasJournalCritterEntry(x))
            .ToList();
        foreach (EnemyMinionType enemyMinionType in unlockedEntries)
        {
            JournalCritterStats critterStats = ClueConfigs.so.GetJournalEntryForCritter(enemyMinionType);
            // Cloning under the prefab's own parent places the entry in the same layout. The clone
            // copies the prefab's active state, so it is activated explicitly.
            JournalCritterEntryItemController critterItem = Instantiate(critterItemPrefab, critterItemPrefab.transform.parent) as JournalCritterEntryItemController;
            critterItem.gameObject.SetActive(true);
            critterItem.Setup(critterStats);

            // The page-full check runs before adding, so a new group starts only when another
            // critter needs room.
            if (critterCountInCurrentPage >= numEntriesPerPage)
            {
                critterCountInCurrentPage = 0;
                currentIntraPageIndex++;
                this.intraPagesController.Add(new JournalCritterIntraPagesController { entries = new List<JournalCritterEntryItemController>() });
            }

            this.intraPagesController[currentIntraPageIndex].entries.Add(critterItem);

            critterCountInCurrentPage++;
        }
    }

    private void Awake()
    {
        this.canvasGroup = GetComponent<CanvasGroup>();
    }
}
