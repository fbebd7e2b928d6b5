/*
 * Holds one clue tile placed into the journal tree and shows glow states while items are hovered,
 * dragged or placed. Setup must run first: it caches the child images and options panel and wires
 * the button click. Placing stores the ClueMono and shows its icon. Removing hands the item back
 * to the tree controller and raises onClueRemovedFromSlot. A click on a filled, selectable slot
 * raises onClueSelected and may trigger the slot's bonus button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class JournalItemSlot : MonoBehaviour
{

    public ClueType ClueType;
    public JournalItemDeductionType DeductionType;
    public List<Sprite> slotSprites;

    protected GameObject options;
    private Image glowImage;
    private Image icon;

    
    public delegate void OnClueStatSelectedEvent(ClueMono clueMono);
    public OnClueStatSelectedEvent onClueSelected = new OnClueStatSelectedEvent((ClueMono a) => { });

    public delegate void OnClueRemovedFromSlotEvent(ClueType clueType);
    public OnClueRemovedFromSlotEvent onClueRemovedFromSlot = new OnClueRemovedFromSlotEvent((ClueType a) => { });

    //Clue
    public ClueMono clueMono { get; private set; }

    public JournalItemSlotBonusStatsController bonusStatsController { get; private set; }

    public void ShowPotentialGlow()
    {
        // The three glow methods differ only in the colour they take from the tree controller.
        glowImage.color = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.slotHoveringItemColor;
        glowImage.gameObject.SetActive(true);
    }

    public void ShowDraggingGlow()
    {
        glowImage.color = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.slotDraggingItemColor;
        glowImage.gameObject.SetActive(true);
    }

    public void ShowPlacingGlow() {
        glowImage.color = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.slotPlacingItemColor;
        glowImage.gameObject.SetActive(true);
    }

    public void HideGlow()
    {
        glowImage.gameObject.SetActive(false);
    }

    public bool IsEmpty()
    {
        return clueMono == null;
    }

    /// <summary>
    /// Once DisableSelection is called, no code here sets this back to true.
    /// </summary>
    private bool canSelect = true;
    public void DisableSelection()
    {
        canSelect = false;
    }

    public virtual void PlacedItem(ClueMono clueMono)
    {
        this.clueMono = clueMono;
        icon.gameObject.SetActive(true);
        // Rotation applies only to Blood or Symbol clues whose ClueType is Clue; other clues keep
        // the icon's current angle.
        if (clueMono.ClueStats.ClueType == ClueType.Clue)
        {
            if (clueMono.ClueStats.FamilyType == ClueFamilyType.Blood || clueMono.ClueStats.FamilyType == ClueFamilyType.Symbol)
            {
                icon.transform.localEulerAngles = new Vector3(0, 0, clueMono.ClueStats.RandomRotation);
            }
        }
        icon.sprite = clueMono.ClueStats.IconSprite;
        HideGlow();
	}

    public virtual void RemoveClueItem()
    {
        // The item goes back to the tree controller first. The clue type is captured before
        // clueMono is cleared, so the event still gets the type. A slot must hold a clue here,
        // because clueMono is read.
        Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.AddJournalItem(clueMono);
        ClueType clueType = clueMono.ClueStats.ClueType;
        clueMono = null;
        onClueRemovedFromSlot(clueType);
        icon.gameObject.SetActive(false);
        options.SetActive(false);        
    }

    protected virtual void SelectedClueItem()
    {
        if (canSelect)
        {
            onClueSelected(clueMono);
        // Without the true argument, only an active bonus button is found. Its click runs only if
        // no bonus was already selected.
        JournalItemSlotBonusStatsButton bonusButton = GetComponentInChildren<JournalItemSlotBonusStatsButton>();
        if (bonusButton != null && !bonusButton.hasSelectedBonus)
        {
            bonusButton.ClickedBonusThroughJournalItem();
        }
        }
    }

	// Use this for initialization
    public virtual void Setup()
    {
        // The background is the first sprite whose name contains the lower-cased ClueType name;
        // for ClueType Clue, that is any sprite name containing "clue".
        transform.FindChild("Image").GetComponent<Image>().sprite = slotSprites.First(sprite => sprite.name.Contains(ClueType.ToString().ToLower()));
        glowImage = transform.FindChild("GlowImage").GetComponent<Image>();
        icon = transform.FindChild("Icon").GetComponent<Image>();
        options = transform.FindChild("Options").gameObject;

        GetComponent<Button>().onClick.AddListener(OnClickedSlot);
        // Inactive children are included, so a hidden bonus controller is still found.
        bonusStatsController = GetComponentInChildren<JournalItemSlotBonusStatsController>(true);
    }

    private void OnClickedSlot()
    {
        if (clueMono == null)
        {
            return;
        }
        SelectedClueItem();
    }
}
