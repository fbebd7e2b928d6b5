/*
 * Lets a child area of a journal slot show the hover popup for the clue in that slot. It also
 * forwards enter and exit to the slot's bonus selector button, if there is one, so that button's
 * pulse reacts as if it were hovered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class JournalItemClueSlotHoverTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private JournalItemSlot journalItemSlot;
	
	public void OnPointerEnter(PointerEventData eventData) {
		// Nothing happens over an empty slot or while the left mouse button is held.
		if (journalItemSlot.IsEmpty() || Input.GetMouseButton(0)) {
            return;
        }
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalSignMinionBonusesHover, Vector3.zero);
        JournalHoverItemPopup.Instance.transform.position = this.transform.position;
        JournalHoverItemPopup.Instance.Show(journalItemSlot.clueMono);

		if (journalItemSlot.bonusStatsController != null && journalItemSlot.bonusStatsController.selectorButton != null) {
			journalItemSlot.bonusStatsController.selectorButton.OnPointerEnterFromOther(eventData);
		}
	}
	
	public void OnPointerExit(PointerEventData eventData) {
        JournalHoverItemPopup.Instance.Hide();

		if (journalItemSlot.bonusStatsController != null && journalItemSlot.bonusStatsController.selectorButton != null) {
			journalItemSlot.bonusStatsController.selectorButton.OnPointerExitFromOther(eventData);
		}
	}
	
	void Awake() {
		// The slot is looked up once from the parents; the pointer handlers assume it exists.
		journalItemSlot = GetComponentInParent<JournalItemSlot>();
	}
}
