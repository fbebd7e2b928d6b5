/*
 * Shows a boss's level-2 and level-3 weaknesses on two alternating pages of one panel. Setup fills
 * titles, subtitles and descriptions, destroys the display instances from any earlier call, clones
 * a prefab per weakness, and starts on page 1. NextPage and PreviousPage switch which level's
 * container is active and record the choice in isShowingPage1. Show and Hide change alpha and
 * input through the CanvasGroup, so the object itself stays active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class JournalEnemyPageWeaknesses : MonoBehaviour
{
    /// <summary>
    /// True while the level-2 container is the one shown.
    /// </summary>
    public bool isShowingPage1 { get; private set; }

    [SerializeField]
    private GameObject weaknessesLevel2Go;
    [SerializeField]
    private Text lvl2Title;
    [SerializeField]
    private Text lvl2Description;
    [SerializeField]
    private JournalWeaknessDisplay lvl2WeaknessDisplayPrefab;

    [SerializeField]
    private GameObject weaknessesLevel3Go;
    [SerializeField]
    private Text lvl3Title;
    [SerializeField]
    private Text lvl3Description;
    [SerializeField]
    private JournalWeaknessDisplay lvl3WeaknessDisplayPrefab;

    private CanvasGroup canvasGroup;

    private List<JournalWeaknessDisplay> lvl2Weaknesses = new List<JournalWeaknessDisplay>();
    private List<JournalWeaknessDisplay> lvl3Weaknesses = new List<JournalWeaknessDisplay>();

    public void Hide()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void Show()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void NextPage()
    {
        isShowingPage1 = false;
        weaknessesLevel2Go.SetActive(isShowingPage1);
        weaknessesLevel3Go.SetActive(!isShowingPage1);
    }

    public void PreviousPage()
    {
        isShowingPage1 = true;
        weaknessesLevel2Go.SetActive(isShowingPage1);
        weaknessesLevel3Go.SetActive(!isShowingPage1);
    }

    public void Setup(BossEnemyStats enemyStats, bool isOverworldJournal = false)
    {
        // Setup can run before Awake, for example on an object that has not yet been active, so it
        // fetches the CanvasGroup itself.
        if (canvasGroup == null) { canvasGroup = GetComponent<CanvasGroup>(); }
        
        isShowingPage1 = true;
        weaknessesLevel2Go.SetActive(isShowingPage1);
        weaknessesLevel3Go.SetActive(!isShowingPage1);
        lvl2Title.text = enemyStats.weaknessLvl2Title;
        // The subtitle lives in the title's child named "latin".
        lvl2Title.transform.FindChild("latin").GetComponent<Text>().text = enemyStats.weaknessLvl2SubTitle;
        lvl2Description.text = enemyStats.weaknessLvl2Description;
        foreach (var x in lvl2Weaknesses)
        {
            // Any child named "Highlight(Clone)" is moved onto this object and placed first before
            // its holder is destroyed, so it survives the destruction.
            foreach (Transform child in x.transform)
            {
                if (child.name == "Highlight(Clone)")
                {
                    child.SetParent(transform);
                    child.SetAsFirstSibling();
                }
            }
            Destroy(x.gameObject);
        }
        lvl2Weaknesses.Clear();
        foreach (var weaknessStats in enemyStats.bossWeaknessesLevel2)
        {
            // The clone goes under the template's parent, and its scale is set back to one after
            // reparenting so it matches the layout.
            JournalWeaknessDisplay weaknessDisplayInstance = Instantiate(lvl2WeaknessDisplayPrefab);
            weaknessDisplayInstance.transform.SetParent(lvl2WeaknessDisplayPrefab.transform.parent);
            weaknessDisplayInstance.transform.localScale = Vector3.one;
            weaknessDisplayInstance.gameObject.SetActive(true);
            // Passes the weakness level (2 here, 3 below) and the overworld flag along to the
            // display.
            weaknessDisplayInstance.Setup(enemyStats, weaknessStats, 2, isOverworldJournal);
            lvl2Weaknesses.Add(weaknessDisplayInstance);
        }

        lvl3Title.text = enemyStats.weaknessLvl3Title;
        lvl3Title.transform.FindChild("latin").GetComponent<Text>().text = enemyStats.weaknessLvl3SubTitle;
        lvl3Description.text = enemyStats.weaknessLvl3Description;
        // Same clean-up and rebuild as for level 2, using the level-3 list and prefab.
        foreach (var x in lvl3Weaknesses)
        {
            foreach (Transform child in x.transform)
            {
                if (child.name == "Highlight(Clone)")
                {
                    child.SetParent(transform);
                    child.SetAsFirstSibling();
                }
            }
            Destroy(x.gameObject);
        }
        lvl3Weaknesses.Clear();
        foreach (var weaknessStats in enemyStats.bossWeaknessesLevel3)
        {
            JournalWeaknessDisplay weaknessDisplayInstance = Instantiate(lvl3WeaknessDisplayPrefab);
            weaknessDisplayInstance.transform.SetParent(lvl3WeaknessDisplayPrefab.transform.parent);
            weaknessDisplayInstance.transform.localScale = Vector3.one;
            weaknessDisplayInstance.gameObject.SetActive(true);
            weaknessDisplayInstance.Setup(enemyStats, weaknessStats, 3, isOverworldJournal);
            lvl3Weaknesses.Add(weaknessDisplayInstance);
        }
    }

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }
}
