/*
 * One clickable switch on a storage shelf: pointer enter and exit toggle a hover overlay labelled
 * with the item's name, and Select toggles the chosen marker, playing a sound when one is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StorageBoxSwitch : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public GameObject selectedGo;
    public ItemStats itemStats;
    public MyAudioEventData selectedAudio;
    public MyAudioEventData hoverAudio;

    private GameObject mouseOverGo;

    public void OnPointerEnter(PointerEventData eventData) {
        ShowHotspot(true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        ShowHotspot(false);
    }

    private void ShowHotspot(bool state) {
        mouseOverGo.SetActive(state);
        // The bool conversion skips the sound when no hover audio is set.
        if (state && (bool)hoverAudio) {
            MyEventController.PlayAudioEvent(hoverAudio, Vector3.zero);
        }
    }

    public void Select(bool state) {
        selectedGo.SetActive(state);
        if (state && (bool)selectedAudio) {
            MyEventController.PlayAudioEvent(selectedAudio, Vector3.zero);
        }
    }

    private void Awake() {
        // Requires a child named MouseOver with a Text child named Text; the hover handlers rely
        // on this lookup having run.
        mouseOverGo = transform.Find("MouseOver").gameObject;
        mouseOverGo.transform.Find("Text").GetComponent<Text>().text = itemStats.myName;
    }

}
