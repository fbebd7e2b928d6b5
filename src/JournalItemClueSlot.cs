/*
 * Extends the generic journal slot with a decipher panel for the clue placed in it.
 * ShowItemOptions shows the icon variant that fits the clue's type and family. It then hands out
 * the clue's journal options to the JournalClueSelector children under Options/Words. Clicking a
 * selector records the chosen ClueStats in ChosenClueStatsOption, closes the panel and raises
 * onClueStatChosen. Removing the clue clears that choice again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class JournalItemClueSlot : JournalItemSlot
{
    public delegate void OnClueStatChosenEvent(ClueMono clueMono);
    /// <summary>
    /// Starts with an empty handler, so the delegate can be invoked with no subscribers without a
    /// null reference.
    /// </summary>
    public OnClueStatChosenEvent onClueStatChosen = new OnClueStatChosenEvent((ClueMono a) => { });

    public ClueStats ChosenClueStatsOption {get; private set;}
    
	public override void PlacedItem (ClueMono clueMono)
	{
        base.PlacedItem(clueMono);
	}

    public override void RemoveClueItem()
    {
        base.RemoveClueItem();
        // Cleared after the base class has returned the item, so a later clue starts with no
        // chosen option.
        ChosenClueStatsOption = null;
    }

    protected override void SelectedClueItem()
    {
        base.SelectedClueItem();
    }

    public void ShowItemOptions(ClueMono clueMono)
    {
        Singleton<JournalWeaknessExploitationPopup>.instance.HideAllPopups();
        options.SetActive(true);
        // All five icon variants are hidden first, so only the one chosen by the branches below
        // ends up visible.
        transform.FindChild("Options/clue_icon").gameObject.SetActive(false);
        transform.FindChild("Options/clue_icon_blood").gameObject.SetActive(false);
        transform.FindChild("Options/clue_icon_symbol").gameObject.SetActive(false);
        transform.FindChild("Options/clue_composite_evp").gameObject.SetActive(false);
        transform.FindChild("Options/clue_composite_ectoplasm").gameObject.SetActive(false);
        // The EVP and ectoplasm composites are used only when ClueType is Clue, and EVP shows the
        // sketch sprite three times. Blood and Symbol are tested next whatever their ClueType; any
        // other clue falls to the plain icon.
        if (clueMono.ClueStats.ClueType == ClueType.Clue && clueMono.ClueStats.FamilyType == ClueFamilyType.Evp)
        {
            transform.FindChild("Options/clue_composite_evp").gameObject.SetActive(true);
            transform.FindChild("Options/clue_composite_evp/evp_icon (1)").GetComponent<Image>().sprite = clueMono.ClueStats.SketchSprite;
            transform.FindChild("Options/clue_composite_evp/evp_icon (2)").GetComponent<Image>().sprite = clueMono.ClueStats.SketchSprite;
            transform.FindChild("Options/clue_composite_evp/evp_icon (3)").GetComponent<Image>().sprite = clueMono.ClueStats.SketchSprite;
        }
        else if (clueMono.ClueStats.ClueType == ClueType.Clue && clueMono.ClueStats.FamilyType == ClueFamilyType.Ectoplasm)
        {
            transform.FindChild("Options/clue_composite_ectoplasm").gameObject.SetActive(true);
            transform.FindChild("Options/clue_composite_ectoplasm/ectoplasm_icon").GetComponent<Image>().sprite = clueMono.ClueStats.SketchSprite;
        }
        else if (clueMono.ClueStats.FamilyType == ClueFamilyType.Blood || clueMono.ClueStats.FamilyType == ClueFamilyType.Symbol)
        {
            if (clueMono.ClueStats.FamilyType == ClueFamilyType.Blood)
            {
                transform.FindChild("Options/clue_icon_blood").gameObject.SetActive(true);
                transform.FindChild("Options/clue_icon_blood").GetComponent<Image>().sprite = clueMono.ClueStats.PickupSprite;
                transform.FindChild("Options/clue_icon_blood").localEulerAngles = new Vector3(0, 0, clueMono.ClueStats.RandomRotation);
            }
            else if (clueMono.ClueStats.FamilyType == ClueFamilyType.Symbol)
            {
                transform.FindChild("Options/clue_icon_symbol").gameObject.SetActive(true);
                transform.FindChild("Options/clue_icon_symbol").GetComponent<Image>().sprite = clueMono.ClueStats.PickupSprite;
                transform.FindChild("Options/clue_icon_symbol").localEulerAngles = new Vector3(0, 0, clueMono.ClueStats.RandomRotation);
            }
        }
        else
        {
            transform.FindChild("Options/clue_icon").gameObject.SetActive(true);
            transform.FindChild("Options/clue_icon").GetComponent<Image>().sprite = clueMono.ClueStats.PickupSprite;
            // The plain icon's rotation is set to zero explicitly, unlike the Blood and Symbol
            // icons, which take the clue's random angle.
            transform.FindChild("Options/clue_icon").localEulerAngles = new Vector3(0, 0, 0);
        }
        // The family enum name becomes the title; a Blood clue gives "Decipher Blood".
        transform.FindChild("Options/title").GetComponent<Text>().text = string.Format("Decipher {0}", clueMono.ClueStats.FamilyType.ToString());
        // Passing true includes inactive selectors, so hidden ones are also found and reset.
        var clueSelectors = transform.FindChild("Options/Words").GetComponentsInChildren<JournalClueSelector>(true).ToList();

        //Reset
        clueSelectors.ForEach(sel => {
            sel.Reset();
        });

        // give clue options
        foreach (ClueStats clue in clueMono.ClueOptionsInJournal)
        {
            // Each option takes the first selector not yet set up. There must be at least as many
            // selectors as options, or First throws.
            JournalClueSelector selector = clueSelectors.First(sel => !sel.IsSetup);
            selector.Setup(clue);
            // Removing before adding keeps one subscription per selector when the panel is opened
            // more than once.
            selector.onClick -= OnClueSelectorClicked;
            selector.onClick += OnClueSelectorClicked;
        }
    }

    private void OnClueSelectorClicked(JournalClueSelector clueSelector) {
        var clueSelectors = transform.FindChild("Options/Words").GetComponentsInChildren<JournalClueSelector>(true).ToList();
        clueSelectors.ForEach(sel => {
            // Only the clicked selector keeps its Selected marker.
            sel.transform.FindChild("Selected").gameObject.SetActive(false);
        });
        clueSelector.transform.FindChild("Selected").gameObject.SetActive(true);
        options.SetActive(false);
        
        ChosenClueStatsOption = clueSelector.ClueStats;
        // The event carries the slot's placed ClueMono; the chosen stats are read from
        // ChosenClueStatsOption.
        onClueStatChosen(clueMono);
    }
}
