/*
 * Shows a hover object while the pointer is over the retreat button and hides it when the pointer
 * leaves; ForceHide lets other code hide it without a pointer event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrunkInventoryRetreatButtonHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject hoverGo;

    public void ForceHide()
    {
        hoverGo.SetActive(false);
    }

    #region IPointerEnterHandler

    public void OnPointerEnter(PointerEventData eventData)
    {
        hoverGo.SetActive(true);
    }

    #endregion

    #region IPointerExitHandler

    public void OnPointerExit(PointerEventData eventData)
    {
        hoverGo.SetActive(false);
    }

    #endregion
}
