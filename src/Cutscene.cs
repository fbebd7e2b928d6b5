/*
 * Runs one cutscene: holding Escape for holdTimeForSkip seconds raises OnSkippedCutscene, and a
 * left click while continueGo is active raises OnContinue. Both paths play cutsceneEndedAudio and
 * then remove this component. Both callbacks default to empty delegates, so they can be invoked
 * with no subscribers.
 */
using UnityEngine;

public class Cutscene : MonoBehaviour
{
  public delegate void OnSkippedCutsceneEvent();
  public OnSkippedCutsceneEvent OnSkippedCutscene = () => { };

  public delegate void OnContinueEvent();
  public OnContinueEvent OnContinue = () => { };

  public CutsceneType cutsceneType;
  public bool isPlayerDarkSkinned;

  public float holdTimeForSkip;
  public GameObject tintMaleBlackGo;
  public GameObject skipButtonGo;
  public GameObject continueGo;
  public MyAudioEventData cutsceneEndedAudio;

  private float skipTimer;

  public void UpdatePlayerCharacterVisuals()
  {
    if (tintMaleBlackGo != null)
    {
      tintMaleBlackGo.gameObject.SetActive(isPlayerDarkSkinned);
    }
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      // Each new press of Escape restarts the hold count from zero, so the hold has to be
      // unbroken; releasing only hides the skip button.
      skipTimer = 0f;
      skipButtonGo.SetActive(true);
    }
    else if (Input.GetKeyUp(KeyCode.Escape))
    {
      skipButtonGo.SetActive(false);
    }

    if (Input.GetKey(KeyCode.Escape))
    {
      skipTimer += Time.deltaTime;
    }

    if (Input.GetMouseButtonDown(0) && continueGo.activeSelf)
    {
      OnContinue();
      MyEventController.PlayAudioEvent(cutsceneEndedAudio);
      // Destroys only this component, not its GameObject, so Update stops and neither callback
      // fires again.
      Destroy(this);
    }

    // With holdTimeForSkip 2, Escape must be held about 2 seconds; a value of 0 or less skips on
    // the first frame.
    if (skipTimer >= holdTimeForSkip)
    {
      OnSkippedCutscene();
      MyEventController.PlayAudioEvent(cutsceneEndedAudio);
      Destroy(this);
    }
  }
}

/// <summary>
/// Pairs a cutscene type with the prefab that CutsceneController instantiates for it.
/// </summary>
[System.Serializable]
public class CutsceneContainer
{
  public CutsceneType cutsceneType;
  public GameObject cutscenePrefab;
}
