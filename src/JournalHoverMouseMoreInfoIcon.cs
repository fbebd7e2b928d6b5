/*
 * Registers this icon with the event system as a pointer enter and exit target, taking no action
 * on either event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JournalHoverMouseMoreInfoIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public void OnPointerEnter(PointerEventData eventData)
    {
                
    }
     
    public void OnPointerExit(PointerEventData eventData)
    {
        
    }
}
