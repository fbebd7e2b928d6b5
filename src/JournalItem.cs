/*
 * Shows one collected clue as a journal tile that the player can hover. Awake caches the tile's
 * highlight image and canvas group, and Setup fills in its icon and slot background from the clue.
 * Pointer events then link the tile to two shared objects: the journal tree controller, which
 * highlights the slots that could take this item, and the hover popup singleton. Exiting or
 * pressing on the tile undoes the hover state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Awake must run before Fade or ShowHighlight, because both use the cached components.
/// </summary>
public class JournalItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler {

    private Image highlightImage;
    private CanvasGroup canvasGroup;

    public ClueMono clueMono { get; private set; }

    public void Setup(ClueMono clue)
    {
        clueMono = clue;
        // Blood and Symbol clues have a per-clue random rotation, so the icon and its highlight
        // are turned by the same angle and stay aligned.
        if (clue.ClueStats.FamilyType == ClueFamilyType.Blood || clue.ClueStats.FamilyType == ClueFamilyType.Symbol)
        {
            transform.FindChild("Icon").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
            transform.FindChild("Highlight").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
        }
        transform.FindChild("Icon").GetComponent<Image>().sprite = clue.ClueStats.IconSprite;
        // Picks the slot background whose clueType matches this clue; First throws if GameSettings
        // has no entry for that type.
        transform.FindChild("SlotType").GetComponent<Image>().sprite = Singleton<GameSettings>.instance.JournalItemSlotBgSprites.First(x => x.clueType == clue.ClueStats.ClueType).sprite;
    }

    public void Fade(float alpha) {
        canvasGroup.alpha = alpha;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        JournalHoverItemPopup.Instance.Hide();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover effects are skipped while the left mouse button is held.
        if (Input.GetMouseButton(0))
        {
            return;
        }
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalSignMinionBonusesHover, Vector3.zero);
        ShowHighlight(true);
        // Asks the tree controller to mark the slots that could take this item; OnPointerExit
        // clears them with false.
        Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HighlightPotentialSlots(this, true);
        JournalHoverItemPopup.Instance.transform.position = this.transform.position;
        JournalHoverItemPopup.Instance.Show(clueMono);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ShowHighlight(false);
        Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HighlightPotentialSlots(this, false);
        JournalHoverItemPopup.Instance.Hide();
    }

    public void ShowHighlight(bool state)
    {
        highlightImage.gameObject.SetActive(state);
    }

	void Awake ()
    {
        highlightImage = transform.FindChild("Highlight").GetComponent<Image>();
        canvasGroup = GetComponent<CanvasGroup>();
	}
	
}
