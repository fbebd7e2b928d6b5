/*
 * Fades the main-menu quick menu in or out when the pointer enters this object, then hides this
 * object and switches two lists of other objects on or off. The fade is a coroutine hosted on the
 * SoundController singleton, so it keeps running after this object deactivates itself. Its handle
 * is static and shared by every toggler, so any new fade or Reset stops the one already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuickMenuHoverToggler : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// Shared by all instances: whichever toggler fades last owns this handle, and starting a fade
    /// first stops the previous one so two fades never fight over the same alpha.
    /// </summary>
    public static Coroutine showCoroutine;
    public bool willShow;
    public bool startActiveState;
    public List<GameObject> onEnterToggleOn;
    public List<GameObject> onEnterToggleOff;
    public float fadeDuration;
    private CanvasGroup quickMenuCanvasGroup;

    public void Reset()
    {
        gameObject.SetActive(startActiveState);
        if (showCoroutine != null)
        {
            Singleton<SoundController>.instance.StopCoroutine(showCoroutine);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowMenu(willShow);
        // Deactivating here does not stop the fade, because the coroutine belongs to the
        // SoundController and not to this object.
        gameObject.SetActive(false);
        onEnterToggleOn.ForEach(x => x.SetActive(true));
        onEnterToggleOff.ForEach(x => x.SetActive(false));
    }

    private void ShowMenu(bool state)
    {
        if (showCoroutine != null)
        {
            Singleton<SoundController>.instance.StopCoroutine(showCoroutine);
        }
        showCoroutine = Singleton<SoundController>.instance.StartCoroutine(ShowMenuCo(state));
    }

    private IEnumerator ShowMenuCo(bool state)
    {
        float elapsed = 0f;
        // Per-step alpha change sized to finish in fadeDuration; e.g. fixedDeltaTime 0.02 and
        // fadeDuration 0.5 give 0.04 per step, so 0 to 1 takes 25 fixed steps.
        float speed = Time.fixedDeltaTime / fadeDuration;
        while (elapsed <= fadeDuration)
        {
            quickMenuCanvasGroup.alpha = Mathf.MoveTowards(quickMenuCanvasGroup.alpha, state ? 1 : 0, speed);
            elapsed += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // Snaps to the exact target in case the loop ended a little short of it.
        quickMenuCanvasGroup.alpha = state ? 1 : 0;
    }

    private void Awake()
    {
        // Cached once; the MainMenuController's quick menu screen must already carry a CanvasGroup
        // when this Awake runs.
        quickMenuCanvasGroup = Singleton<MainMenuController>.instance.quickMenuController.screenGo.GetComponent<CanvasGroup>();
    }
}
