/*
 * Controls the full-screen overlay used while scenes load: a loading screen and a black screen,
 * both under LoadingGo, each faded through its own CanvasGroup. Fades run in one tracked
 * coroutine, and each new fade or instant show stops the previous one so two never change alpha at
 * once. isLoading is set and the cursor hidden when an overlay comes up; both are restored when it
 * fades out or a wake-up sequence ends. The wake-up methods then hand over to the post-game stats
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenController : Singleton<LoadingScreenController>
{
    public AudioListener audioListener;

    public GameObject LoadingGo;

    public GameObject LoadingScreenGo;
    public CanvasGroup LoadingScreenGoCanvasGroup;

    public GameObject BlackScreenGo;
    public CanvasGroup BlackScreenGoCanvasGroup;

	public SplashScreenController splashScreenController;

	public LoadingTipController loadingTipController;

	public LoadingScreenWasKilledDeathSequence wasKilledDeathSequence;
	public LoadingScreenWasKilledWakeUpSequence wasKilledWakeUpSequence;

	/// <summary>
	/// True from the moment an overlay comes up until a fade-out or wake-up sequence finishes.
	/// </summary>
	private bool isLoading;
	private Coroutine loadingCoroutine;

	public bool IsLoading ()
	{
		return isLoading;
	}

	public void ShowSplashScreens()
	{
		splashScreenController.Show ();
	}
	
	/// <summary>
	/// Skips the fade: the chosen screen appears at full alpha at once.
	/// </summary>
	public void ShowLoadingScreenInstant(bool useBlackScreen = false)
	{
		if (loadingCoroutine != null)
		{
			StopCoroutine(loadingCoroutine);
			loadingCoroutine = null;
		}

		Cursor.visible = false;
		isLoading = true;			
		LoadingGo.SetActive(true);

		GameObject targetScreenGo = !useBlackScreen ? LoadingScreenGo : BlackScreenGo;
		CanvasGroup targetCanvasGroup = !useBlackScreen ? LoadingScreenGoCanvasGroup : BlackScreenGoCanvasGroup;

		targetScreenGo.SetActive(true);
		targetCanvasGroup.alpha = 1;
	}

	public void FadeLoadingScreenIn(float duration, bool useBlackScreen = false)
	{
		if (loadingCoroutine != null)
        {
            StopCoroutine(loadingCoroutine);
        }

        loadingCoroutine = StartCoroutine(FadeInCo(duration, useBlackScreen));

		// Tips start with the fade-in and are stopped before the fade-out begins.
		loadingTipController.ShowTips ();
	}

    public void FadeLoadingScreenOut(float duration, bool useBlackScreen = false)
    {
        if (loadingCoroutine != null)
        {
            StopCoroutine(loadingCoroutine);
        }

		loadingTipController.StopTips ();

        loadingCoroutine = StartCoroutine(FadeOutCo(duration, useBlackScreen));
    }

	/// <summary>
	/// Clears both overlays' alpha so the wake-up sequence is visible. After hideAfterDuration it
	/// hides the sequence, shows the died stats with overrideDiedStrings, restores the cursor and
	/// closes both screens.
	/// </summary>
	public void PlayWasKnockedOutWakeUpSequence(bool showDemonText = true, List<string> overrideDiedStrings = null)
	{
		BlackScreenGoCanvasGroup.alpha = 0f;
		LoadingScreenGoCanvasGroup.alpha = 0f;

		wasKilledWakeUpSequence.PlaySequence(showDemonText);

		this.ExecuteAfter(wasKilledWakeUpSequence.hideAfterDuration, () => 
			{
				wasKilledWakeUpSequence.gameObject.SetActive(false);
				
				Singleton<MainMenuController>.instance.popupController.postGameStatsController.ShowDiedStats(overrideDiedStrings);
				
				Cursor.visible = true;
				isLoading = false;

				BlackScreenGo.SetActive(false);
				LoadingScreenGo.SetActive(false);
			});
	}

	/// <summary>
	/// Same flow as the knocked-out variant, but ends on the mission summary from
	/// GameController.missionSummaryContainer.
	/// </summary>
	public void PlayWasKilledWakeUpSequence(bool showDemonText = true)
	{
		BlackScreenGoCanvasGroup.alpha = 0f;
		LoadingScreenGoCanvasGroup.alpha = 0f;

		wasKilledWakeUpSequence.PlaySequence(showDemonText);

		this.ExecuteAfter(wasKilledWakeUpSequence.hideAfterDuration, () => 
			{
				wasKilledWakeUpSequence.gameObject.SetActive(false);

				Singleton<MainMenuController>.instance.popupController.postGameStatsController.ShowMissionSummary(GameController.missionSummaryContainer);

				Cursor.visible = true;
				isLoading = false;

				BlackScreenGo.SetActive(false);
				LoadingScreenGo.SetActive(false);				
			});
	}

    private IEnumerator FadeInCo(float duration, bool useBlackScreen)
    {
		Cursor.visible = false;
		isLoading = true;			
		LoadingGo.SetActive(true);

        GameObject targetScreenGo = !useBlackScreen ? LoadingScreenGo : BlackScreenGo;
        CanvasGroup targetCanvasGroup = !useBlackScreen ? LoadingScreenGoCanvasGroup : BlackScreenGoCanvasGroup;

        targetScreenGo.SetActive(true);
        targetCanvasGroup.alpha = 0;

		// Waits until the end of the frame before fading, so the screen is first active at alpha
		// 0.
		yield return new WaitForEndOfFrame ();

        // Alpha steps once per fixed update by fixedDeltaTime / duration. With 0.02 and a 0.5
        // second duration, that is 0.04 per step, about 25 steps.
        var speed = Time.fixedDeltaTime / duration;

        while (targetCanvasGroup.alpha < 1)
        {
            targetCanvasGroup.alpha += speed;
			yield return new WaitForFixedUpdate ();
        }

		// Pins alpha to exactly 1 after the last step.
		targetCanvasGroup.alpha = 1;
	}

    private IEnumerator FadeOutCo(float duration, bool useBlackScreen)
    {
        // useBlackScreen picks which group fades, so it should match the one faded in.
        GameObject targetScreenGo = !useBlackScreen ? LoadingScreenGo : BlackScreenGo;
        CanvasGroup targetCanvasGroup = !useBlackScreen ? LoadingScreenGoCanvasGroup : BlackScreenGoCanvasGroup;

        var speed = Time.fixedDeltaTime / duration;
        while (targetCanvasGroup.alpha > 0)
        {
            targetCanvasGroup.alpha -= speed;
            yield return new WaitForFixedUpdate();
        }

        targetCanvasGroup.alpha = 0;

		LoadingGo.SetActive(false);

		// The cursor comes back only when a CutsceneController exists and shows no cutscene.
		if (Singleton<CutsceneController>.HasInstance() && !Singleton<CutsceneController>.instance.IsShowingCutscene ())
		{
			Cursor.visible = true;
		}

		isLoading = false;
	}
}
