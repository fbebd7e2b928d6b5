/*
 * Shows hoverGo while the pointer is over this object and hides it again when the pointer leaves.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class PlayerStatsUIPlayerRankText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject hoverGo;

    public void OnPointerEnter(PointerEventData eventData)
    {
        hoverGo.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hoverGo.SetActive(false);
    }
}
