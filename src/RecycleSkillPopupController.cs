/*
 * Shows a recycle popup: activates it, plays the optional show sound, and runs a fade that goes in
 * at 4 alpha per second, holds for 2 seconds, goes out at 1 alpha per second and then deactivates
 * the popup. The fade runs on this object, so deactivating it ends the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RecycleSkillPopupController : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public MyAudioEventData showAudio;
    public void Show(List<CraftingRecipeItemSlotData> recycledItemSlots)
    {
        gameObject.SetActive(true);
        if (showAudio) { MyEventController.PlayAudioEvent(showAudio); }
        StartCoroutine(FadeCanvasGroupCo());
    }

    private IEnumerator FadeCanvasGroupCo()
    {
        while (canvasGroup.alpha < 1f)
        {
            // With fixedDeltaTime 0.02 each step adds 0.08, so a fade from 0 reaches 1 in 13
            // steps, about a quarter second; the fade out takes about one second.
            canvasGroup.alpha += Time.fixedDeltaTime * 4f;
            yield return new WaitForFixedUpdate();
        }
        canvasGroup.alpha = 1f;
        yield return new WaitForSeconds(2f);
        while (canvasGroup.alpha > 0f)
        {
            canvasGroup.alpha -= Time.fixedDeltaTime * 1f;
            yield return new WaitForFixedUpdate();
        }
        canvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }
}
