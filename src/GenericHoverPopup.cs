/*
 * Shows a tooltip while the pointer is over this UI element. It either toggles a fixed override
 * object, or creates one popup from the prefab under the same parent on first hover. Later hovers
 * reuse that popup, which is moved, filled and shown, and hidden on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GenericHoverPopup : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public bool overrideHover;

    public GameObject overrideHoverGo;
    public string body;
    public Vector3 offset;
    
    private GameObject currentPopupGo;

    public void OnPointerEnter(PointerEventData eventData) {
        Show();
    }

    public void OnPointerExit(PointerEventData eventData) {
        Hide();
    }

    private void Show() {
        if(overrideHover) {
            overrideHoverGo.SetActive(true);
            return;
        }
        if(currentPopupGo == null) {
            currentPopupGo = Instantiate(Singleton<Prefabs>.instance.GenericHoverPopup, transform.parent);
            // As the last sibling, the popup draws above the other children of that parent.
            currentPopupGo.transform.SetAsLastSibling();
        }
        currentPopupGo.transform.position = transform.position + offset;
        // The search includes inactive children because the reused popup is still inactive at this
        // point.
        currentPopupGo.GetComponentInChildren<Text>(true).text = body;
        currentPopupGo.SetActive(true);
    }

    public void Hide() {
        if(overrideHover) {
            overrideHoverGo.SetActive(false);
            return;
        }
        if(currentPopupGo != null) {
            currentPopupGo.SetActive(false);
        }
    }
}
