/*
 * Shows cutscenes by type and handles what comes after them. Show instantiates the matching prefab
 * under the screen's Canvas, wires its continue and skip events to OnCutsceneFinished and
 * OnCutsceneSkipped, and adds a one-shot completion handler. Both of those events raise
 * OnCutsceneComplete. The one-shot handler then either loads the first tutorial mission (Intro) or
 * fades the cutscene out and calls Hide. hasGoneToLoading guards against a second completion in
 * the same showing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CutsceneController : Singleton<CutsceneController>
{
  public delegate void OnCutsceneCompleteEvent(CutsceneType cutsceneType);
  public OnCutsceneCompleteEvent OnCutsceneComplete = (a) => { };

  public bool testCutscenes;
  public CutsceneType testCutsceneType;
  public GameObject screenGo;
  public CanvasGroup screenCanvasGroup;
  public List<CutsceneContainer> cutscenes;

  CutsceneType currentCutsceneType;
  /// <summary>
  /// Reset by each Show and set by the first completion handler, so a later completion skips the
  /// loading or fade step.
  /// </summary>
  bool hasGoneToLoading;
  GameObject currentCutsceneGo;

  void Start()
  {
    if (testCutscenes)
    {
      Show(testCutsceneType);
    }
  }

  public bool IsShowingCutscene()
  {
    return screenGo.activeInHierarchy;
  }

  public GameObject Show(CutsceneType cutsceneType)
  {
    AnalyticsController.TrackEvent(
      "cutsceneStarted",
      new Dictionary<string, object>() {
          { "cutsceneType", cutsceneType }
      }
    );

    currentCutsceneType = cutsceneType;
    hasGoneToLoading = false;

    if (cutsceneType == CutsceneType.Intro)
    {
      screenCanvasGroup.alpha = 1f;
      // Intro goes straight in with no loading-screen fade; every other type fades the loading
      // screen in first.
      OnCutsceneComplete += LoadMission1AfterIntroCutscene;
    }
    else
    {
      screenCanvasGroup.alpha = 1f;
      Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(1f);
      OnCutsceneComplete += GenericFadeCutsceneOut;
    }

    Cursor.visible = false;

    if (currentCutsceneGo != null)
    {
      Destroy(currentCutsceneGo);
    }

    // The prefab is the first container whose type matches; Enumerable.First throws
    // InvalidOperationException if none match.
    System.Action loadAction = new System.Action(() =>
    {
      currentCutsceneGo = Instantiate(cutscenes.First(x => x.cutsceneType == cutsceneType).cutscenePrefab, screenGo.GetComponentInChildren<Canvas>().transform);

      var cutscene = currentCutsceneGo.GetComponentInChildren<Cutscene>();
      cutscene.OnContinue += OnCutsceneFinished;
      cutscene.OnSkippedCutscene += OnCutsceneSkipped;
      // The skin setting is copied before UpdatePlayerCharacterVisuals, which reads it to toggle
      // the tinted graphic.
      cutscene.isPlayerDarkSkinned = Singleton<GameDataController>.instance.IsPlayerDarkSkinned();
      cutscene.UpdatePlayerCharacterVisuals();
      screenGo.SetActive(true);
    });

    if (cutsceneType == CutsceneType.Intro)
    {
      loadAction.Invoke();
    }
    else
    {
      // Non-intro cutscenes are built in a deferred action, which first hides the loading screen
      // with a zero fade and then loads.
      this.ExecuteAfter(1, () =>
      {
        Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0f);
        loadAction.Invoke();
      });
    }


    // Returns the screen object right away, even when the cutscene itself is still waiting to be
    // built.
    return screenGo;
  }

  public void Hide()
  {
    screenGo.SetActive(false);
    if (currentCutsceneGo != null)
    {
      Destroy(currentCutsceneGo);
    }

    // The cursor stays hidden while a load is still showing the loading screen.
    if (!Singleton<LoadingScreenController>.instance.IsLoading())
    {
      Cursor.visible = true;
    }
  }

  void OnCutsceneFinished()
  {
    AnalyticsController.TrackEvent(
      "cutsceneFinished",
      new Dictionary<string, object>() {
          { "cutsceneType", currentCutsceneType }
      }
    );

    OnCutsceneComplete(currentCutsceneType);
  }

  void OnCutsceneSkipped()
  {
    AnalyticsController.TrackEvent("cutsceneSkippedPanel");
    OnCutsceneComplete(currentCutsceneType);
  }

  void LoadMission1AfterIntroCutscene(CutsceneType cutsceneType)
  {
    // Unsubscribes first, so this handler runs at most once per Show.
    OnCutsceneComplete -= LoadMission1AfterIntroCutscene;

    if (!hasGoneToLoading)
    {
      hasGoneToLoading = true;
      Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f);

      if (Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio)
      {
        MyEventController.PlayAudioEvent(Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio);
      }

      // Hide and the mission load wait for the JobSelectionController travel delay, giving the
      // loading fade and drive audio time to play.
      this.ExecuteAfter(Singleton<JobSelectionController>.instance.delayBetweenLocations, () =>
      {
        Hide();
        Singleton<MainMenuController>.instance.LoadMission(QuestConfigs.so.tutorial1MissionConfig);
      });
    }
  }

  void GenericFadeCutsceneOut(CutsceneType cutsceneType)
  {
    OnCutsceneComplete -= GenericFadeCutsceneOut;

    if (!hasGoneToLoading)
    {
      hasGoneToLoading = true;

      Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(1f);
      this.ExecuteAfter(.5f, () =>
      {

        // After EndGame the loading screen stays faded in; for any other type it fades back out
        // once the cutscene is hidden.
        if (cutsceneType != CutsceneType.EndGame)
        {
          Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(1f);

        }

        Hide();

      });
    }
  }
}
