/*
 * Shows the assigned text object while the pointer is over this UI element and hides it when the
 * pointer leaves, using the EventSystem pointer handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VersionHoverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text text;

    public void OnPointerEnter( PointerEventData eventData )
    {
        text.gameObject.SetActive( true );
    }

    public void OnPointerExit( PointerEventData eventData )
    {
        text.gameObject.SetActive( false );
    }
}
