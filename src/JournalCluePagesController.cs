/*
 * Fills three journal pages with the clue entries of one clue family and lets the player page
 * through them. Initialize wires the next and previous buttons and every bookmark in the parent
 * hierarchy, then opens the Evp family. OnPageClicked rebuilds journalPages in a rotated order
 * that starts at a family-specific page, fills each page's slots from the family's clue stats in
 * sequence, and shows only the first page. The paging handlers share pageIndex and journalPages
 * and keep the two buttons consistent with the ends of the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class JournalCluePagesController : MonoBehaviour
{
    public delegate void OnClickedClueTopTabEvent(ClueFamilyType clueFamilyType);
    /// <summary>
    /// Starts as a no-op so OnPageClicked can invoke it even when nothing has subscribed.
    /// </summary>
    public static OnClickedClueTopTabEvent OnClickedClueTopTab = (a) =>
    {

    };

    private int pageIndex;
    private List<GameObject> journalPages = new List<GameObject>();
    private UnityEngine.UI.Button nextPageButton;
    private UnityEngine.UI.Button previousPageButton;
    private JournalUIPanel journalUIPanel;

    /// <summary>
    /// Must run before any tab or page button is used, because the handlers rely on these button
    /// fields and on journalUIPanel.
    /// </summary>
    public void Initialize(JournalUIPanel journalUIPanel)
    {
    
        this.journalUIPanel = journalUIPanel;

        this.nextPageButton = transform.FindChild("NextPage").GetComponent<UnityEngine.UI.Button>();
        this.nextPageButton.onClick.AddListener(OnNextPageClicked);

        this.previousPageButton = transform.FindChild("PreviousPage").GetComponent<UnityEngine.UI.Button>();
        this.previousPageButton.onClick.AddListener(OnPreviousPageClicked);

        foreach (var x in transform.parent.GetComponentsInChildren<JournalBookmarkCluePage>(true))
        {
            // The family is read here, so each listener keeps the value the bookmark had during
            // Initialize.
            ClueFamilyType clueFamilyType = x.clueFamilyType;
            x.GetComponent<Button>().onClick.AddListener(() => OnPageClicked(clueFamilyType));
        }

        // Opens a default family at once, which also activates this object and builds the pages.
        OnPageClicked(ClueFamilyType.Evp);
    }

    /// <summary>
    /// Gives the zero-based page (Pg1 to Pg3) where a family's entries begin. Unlisted families
    /// start at 0.
    /// </summary>
    private int GetStartingPageIndexFromClueFamilyType(ClueFamilyType clueFamilyType)
    {
        switch (clueFamilyType)
        {
            case ClueFamilyType.Blood:
                return 0;
            case ClueFamilyType.Ectoplasm:
                return 1;
            case ClueFamilyType.Pathology:
                return 2;
            case ClueFamilyType.Structural:
                return 0;
            case ClueFamilyType.Evp:
                return 2;
            case ClueFamilyType.Symbol:
                return 1;
            default:
                return 0;
        }
    }

    

    private void OnPageClicked(ClueFamilyType clueFamilyType)
    {
        // Listeners hear about the tab change before the pages are rebuilt.
        OnClickedClueTopTab(clueFamilyType);
        gameObject.SetActive(true);
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, new Vector3());
        
        journalUIPanel.HideEnemyPages();

        // Clearing the list and resetting the index keeps repeated clicks from piling up pages or
        // leaving the index past the new first page.
        journalPages.Clear();

        pageIndex = 0;
        var clueStats = ConfigData.clueConfig.GetAllClueStats(clueFamilyType);
        int clueStatIndex = 0;

        
        int startingPageIndex = GetStartingPageIndexFromClueFamilyType(clueFamilyType);
        for (int j = 0; j < 3; j++)
        {
            // The post-increment builds the name from the old index. For Evp the start is 2, which
            // gives "Pg3"; the index then wraps from 3 to 0, giving "Pg1" and then "Pg2".
            JournalCluePageController page = transform.FindChild("Pg" + (startingPageIndex++ + 1).ToString()).GetComponent<JournalCluePageController>();

            //as we cycle through the pages, we start include the first all over again once we reach the end
            if (startingPageIndex >= 3)
            {
                startingPageIndex = 0;
            }
            

            // Pages are stored in fill order, so index 0 is always the family's starting page.
            journalPages.Add(page.gameObject);

            // First throws if no description entry exists for this family.
            JournalClueTypeDescriptions clueDescriptionsForCategory = ClueConfigs.so.JournalClueTypeDescriptions.First(x => x.ClueFamilyType == clueFamilyType);

            page.Setup(j, j == 0, clueDescriptionsForCategory.ClueFamilyType.ToPrettyString(), clueDescriptionsForCategory.Description.ToString(), string.Format("{0} cont.", clueFamilyType.ToPrettyString()));

            // Inactive slots are included, so slots hidden for an earlier family can be filled
            // again.
            var clueSelectors = page.transform.GetComponentsInChildren<JournalClueInformation>(true);
            
            // clueStatIndex carries across pages. With four slots per page and six stats, the
            // first page takes stats 0 to 3, the second takes 4 and 5 and hides two slots, and the
            // third hides all of its slots.
            for (int i = 0; i < clueSelectors.Length; i++)
            {
                // Slots past the end of the stats are hidden, so nothing from a previous family
                // stays visible in them.
                if (clueStatIndex < clueStats.Count)
                {
                    JournalClueInformation selector = clueSelectors[i];
                    selector.gameObject.SetActive(true);
                    selector.Setup(clueStats[clueStatIndex++]);
                }
                else
                {
                    clueSelectors[i].gameObject.SetActive(false);
                }
            }
        }

        // Hide every page, then show only the first.
        journalPages.ForEach(page => page.SetActive(false));
        journalPages[pageIndex].SetActive(true);

        // The loop always adds three pages, so the next button is shown here.
        nextPageButton.gameObject.SetActive(journalPages.Count > 1);
        previousPageButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing on the last page, not even the flip sound.
    /// </summary>
    private void OnNextPageClicked()
    {
        if (pageIndex < journalPages.Count - 1)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, new Vector3());
            pageIndex++;
            journalPages.ForEach(page => page.SetActive(false));
            journalPages[pageIndex].SetActive(true);

            // Reaching the last page removes the next button, and any move forward makes going
            // back possible.
            if (pageIndex == journalPages.Count - 1)
            {
                nextPageButton.gameObject.SetActive(false);
            }

            previousPageButton.gameObject.SetActive(true);
        }

    }

    private void OnPreviousPageClicked()
    {
        // Mirrors OnNextPageClicked: ignored on the first page, and it hides previous on arriving
        // there.
        if (pageIndex > 0)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, new Vector3());
            pageIndex--;
            journalPages.ForEach(page => page.SetActive(false));
            journalPages[pageIndex].SetActive(true);
            if (pageIndex == 0)
            {
                previousPageButton.gameObject.SetActive(false);
            }

            nextPageButton.gameObject.SetActive(true);
        }
    }
}
