/*
 * Shows a message screen through Show; the close button plays closeAudio and deactivates the
 * screen, with the listener attached once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishedEAMessageController : MonoBehaviour
{
  public Button closeButton;
  public GameObject screenGo;
  public MyAudioEventData closeAudio;

  void Awake()
  {
    closeButton.onClick.AddListener(OnCloseClicked);
  }

  public void Show()
  {
    screenGo.SetActive(true);
  }

  void Hide()
  {
    MyEventController.PlayAudioEvent(closeAudio);
    screenGo.SetActive(false);
  }

  void OnCloseClicked()
  {
    Hide();
  }
}
