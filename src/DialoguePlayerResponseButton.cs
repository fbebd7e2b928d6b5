/*
 * Gives a dialogue reply button its hover and click feedback: entering plays selectedAudio and
 * switches the text to selectedTextColor, leaving restores unselectedTextColor, and a click plays
 * the shared menu click sound. Awake caches the first child Text and hooks the click, so the
 * Button and Text must exist on this object or its children.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DialoguePlayerResponseButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  public MyAudioEventData selectedAudio;
  public Color unselectedTextColor;
  public Color selectedTextColor;

  Text text;

  void Awake()
  {
    text = GetComponentInChildren<Text>();
    GetComponent<Button>().onClick.AddListener(OnButtonClicked);
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    MyEventController.PlayAudioEvent(selectedAudio);
    text.color = selectedTextColor;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    text.color = unselectedTextColor;
  }

  void OnButtonClicked()
  {
    MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
  }
}
