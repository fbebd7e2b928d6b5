/*
 * Gives a menu button hover feedback: entering turns its child text black and plays a hover sound,
 * while leaving or clicking restores the text color captured in Awake. All three handlers do
 * nothing when there is no Button or it is not interactable.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class MenuButtonOption : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

    Text text;
    Button button;

    Color textStartColor;

	void Awake() {
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();

        textStartColor = text.color;
	}

    public void OnPointerEnter(PointerEventData eventData) {
        if (button == null || !button.interactable) return;

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.BlackmarketItemHover);
        text.color = Color.black;
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (button == null || !button.interactable) return;

        text.color = textStartColor;
    }


    public void OnPointerClick(PointerEventData eventData) {
        if (button == null || !button.interactable) return;
        // Clicking restores the color as well, so the text does not stay black after a click.
        text.color = textStartColor;
    }

}
