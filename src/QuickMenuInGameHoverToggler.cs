/*
 * While in game, polls at updateInterval for whether the mouse is over a UI element named
 * "InGameHoverToggler" and fades the quick menu in when it is and out when it is not. Start finds
 * the tagged canvas raycaster and event system, and Awake caches the quick menu CanvasGroup from
 * the UIController. Each poll stops this instance's previous fade and starts a new one toward the
 * current target, hosted on the SoundController singleton. Because MoveTowards starts from the
 * current alpha, a restarted fade continues from wherever the last one stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuickMenuInGameHoverToggler : MonoBehaviour
{
    public float updateInterval;
    public float fadeDuration;
    private CanvasGroup quickMenuCanvasGroup;
    private GraphicRaycaster graphicRaycaster;
    private PointerEventData pointerEventData;
    private EventSystem eventSystem;
    private float updateTimer;
    private Coroutine showCoroutine;

    private void Start()
    {
        graphicRaycaster = GameObject.FindGameObjectWithTag(Tags.Canvas).GetComponent<GraphicRaycaster>();
        eventSystem      = GameObject.FindGameObjectWithTag(Tags.EventSystem).GetComponent<EventSystem>();
    }

    private void Update()
    {
        // Throttles the raycast; updateTimer starts at 0, so the first frame always polls, and
        // with updateInterval 0.2 at time 5.0 the next poll is at 5.2 or later.
        if(updateTimer < Time.time)
        {
            updateTimer        = Time.time + updateInterval;
            pointerEventData   = new PointerEventData(eventSystem);
            pointerEventData.position = Input.mousePosition;
            var results        = new List<RaycastResult>();
            // Fills results with every UI graphic under the mouse on that canvas, not only the
            // topmost one.
            graphicRaycaster.Raycast(pointerEventData, results);
            bool hitWithinBounds = false;
            foreach (var item in results)
            {
                // Matched by object name, so any hit anywhere in the list counts, even one beneath
                // other UI.
                if(item.gameObject.name == "InGameHoverToggler")
                {
                    hitWithinBounds = true;
                    break;
                }
            }
            // Called on every poll, even when the state has not changed, so the fade is restarted
            // each time.
            ShowMenu(hitWithinBounds);
        }
    }

    private void ShowMenu(bool state)
    {
        if(showCoroutine != null)
        {
            Singleton<SoundController>.instance.StopCoroutine(showCoroutine);
        }
        showCoroutine = Singleton<SoundController>.instance.StartCoroutine(ShowMenuCo(state));
    }

    private IEnumerator ShowMenuCo(bool state)
    {
        float elapsed = 0f;
        float speed = Time.fixedDeltaTime / fadeDuration;
        while (elapsed <= fadeDuration)
        {
            // When no CanvasGroup was found, the loop still runs its timing but changes nothing.
            if(quickMenuCanvasGroup != null) { quickMenuCanvasGroup.alpha = Mathf.MoveTowards(quickMenuCanvasGroup.alpha, state ? 1 : 0, speed); }
                     
            elapsed += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        if (quickMenuCanvasGroup != null) { quickMenuCanvasGroup.alpha = state ? 1 : 0;}
        
    }

    private void Awake()
    {
        quickMenuCanvasGroup = Singleton<UIController>.instance.quickMenuController.screenGo.GetComponent<CanvasGroup>();
    }
}
