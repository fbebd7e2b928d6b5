/*
 * Shows the journal's all-clue bonus stats popup while the pointer is over this UI element and
 * hides it when the pointer leaves, looking the popup up on the journal panel at each event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JournalAllClueBonusStatsHoverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The popup reference on the panel is optional; when it is unassigned, hovering does
        // nothing.
        if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalAllClueBonusStatsPopup != null)
        {
            Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalAllClueBonusStatsPopup.Show();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalAllClueBonusStatsPopup != null)
        {
            Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalAllClueBonusStatsPopup.Hide();
        }
    }
}
