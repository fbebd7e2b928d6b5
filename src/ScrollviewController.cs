/*
 * Adds hold-to-scroll arrow buttons to a ScrollRect on the same GameObject. Awake attaches
 * EventTrigger entries to each arrow image. PointerDown sets a pressed flag and scrolls one step,
 * Update repeats that step every frame, and PointerUp clears the flag. A step only moves while the
 * pointer is over its arrow, so dragging off an arrow pauses scrolling without ending the press.
 * OnDisable clears both pressed flags.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;


public class ScrollviewController : MonoBehaviour
{
	/// <summary>
	/// Taken from this GameObject in Awake, so the component must sit beside a ScrollRect.
	/// </summary>
	ScrollRect scrollRect;

	public Image upArrowImage;
	public Image downArrowImage;

	/// <summary>
	/// Normalized scroll units per second, scaled by frame time.
	/// </summary>
	public float arrowScrollSpeed;

	/// <summary>
	/// Hover flags from PointerEnter and PointerExit that gate each scroll step.
	/// </summary>
	bool mouseOverUpArrow = false;
	bool mouseOverDownArrow = false;

	/// <summary>
	/// Pressed flags that drive the per-frame repeat in Update.
	/// </summary>
	bool upArrowPressed = false;
	bool downArrowPressed = false;

    /// <summary>
    /// Runs on PointerDown and then every frame while the arrow stays pressed; each call moves one step of arrowScrollSpeed *
    /// deltaTime in normalized units; at speed 1 and 60 fps that is about 0.017.
    /// </summary>
    public virtual void OnUpArrowPointerDown(PointerEventData data)
    {
        if (mouseOverUpArrow)
        {
            scrollRect.verticalNormalizedPosition = scrollRect.verticalNormalizedPosition + (arrowScrollSpeed * Time.deltaTime);
            // The clamp keeps the position in 0..1. For example, 0.99 + 0.017 gives 1.007, which
            // is stored as 1.
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition);
        }
    }

    public virtual void OnUpArrowPointerEnter(PointerEventData data)
    {
        mouseOverUpArrow = true;
    }

    public virtual void OnUpArrowPointerExit(PointerEventData data)
    {
        mouseOverUpArrow = false;
    }

    public virtual void OnDownArrowPointerDown(PointerEventData data)
    {
        if (mouseOverDownArrow)
        {
            // Lower normalized values are further down in a ScrollRect, so the down arrow
            // subtracts.
            scrollRect.verticalNormalizedPosition = scrollRect.verticalNormalizedPosition - (arrowScrollSpeed * Time.deltaTime);
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition);
        }
    }

    public virtual void OnDownArrowPointerEnter(PointerEventData data)
    {
        mouseOverDownArrow = true;
    }

    public virtual void OnDownArrowPointerExit(PointerEventData data)
    {
        mouseOverDownArrow = false;
    }

	void Update()
	{
		// Passes null because the handlers never read the event data.
		if (upArrowPressed)
			OnUpArrowPointerDown(null);
		if (downArrowPressed)
			OnDownArrowPointerDown(null);
	}

	void OnDisable()
	{
		// Clears the held state so that a press interrupted by disabling does not keep scrolling
		// when the object is re-enabled.
		upArrowPressed = false;
		downArrowPressed = false;
	}

	void Awake()
	{
		scrollRect = GetComponent<ScrollRect> ();

        // Each arrow is optional; without its image, that direction gets no input wiring.
        if (upArrowImage)
        {
            var triggerUp = upArrowImage.gameObject.GetOrAddComponent<EventTrigger>();
            // On Up Pointer Down
            var enterUp = new EventTrigger.Entry();
            enterUp.eventID = EventTriggerType.PointerDown;
            // The press both starts the Update repeat and scrolls at once, so a single tap still
            // moves.
            enterUp.callback.AddListener((data) => { upArrowPressed = true; OnUpArrowPointerDown((PointerEventData)data); });
            triggerUp.triggers.Add(enterUp);

            // On Up Pointer Up
            var releaseUp = new EventTrigger.Entry();
            releaseUp.eventID = EventTriggerType.PointerUp;
            // Releasing ends the repeat, even if the pointer has left the arrow.
            releaseUp.callback.AddListener((data) => { upArrowPressed = false; });
            triggerUp.triggers.Add(releaseUp);


            // On Up Pointer Enter
            var enterUp2 = new EventTrigger.Entry();
            enterUp2.eventID = EventTriggerType.PointerEnter;
            enterUp2.callback.AddListener((data) => { OnUpArrowPointerEnter((PointerEventData)data); });
            triggerUp.triggers.Add(enterUp2);

            
            // On Up Pointer Exit
            var exitUp = new EventTrigger.Entry();
            exitUp.eventID = EventTriggerType.PointerExit;
            exitUp.callback.AddListener((data) => { OnUpArrowPointerExit((PointerEventData)data); });
            triggerUp.triggers.Add(exitUp);            
        }

        // Mirrors the up-arrow wiring with the down handlers and flags.
        if (downArrowImage)
        {
            var triggerDown = downArrowImage.gameObject.GetOrAddComponent<EventTrigger>();

            // On Down pointer down
            var enterDown = new EventTrigger.Entry();
            enterDown.eventID = EventTriggerType.PointerDown;
            enterDown.callback.AddListener((data) => { downArrowPressed = true; OnDownArrowPointerDown((PointerEventData)data); });
            triggerDown.triggers.Add(enterDown);

            // On Down Pointer Up
            var releaseDown = new EventTrigger.Entry();
            releaseDown.eventID = EventTriggerType.PointerUp;
            releaseDown.callback.AddListener((data) => { downArrowPressed = false; });
            triggerDown.triggers.Add(releaseDown);

            // On Down Pointer Enter
            var enterDown2 = new EventTrigger.Entry();
            enterDown2.eventID = EventTriggerType.PointerEnter;
            enterDown2.callback.AddListener((data) => { OnDownArrowPointerEnter((PointerEventData)data); });
            triggerDown.triggers.Add(enterDown2);

            // On Down Pointer Exit
            var exitDown = new EventTrigger.Entry();
            exitDown.eventID = EventTriggerType.PointerExit;
            exitDown.callback.AddListener((data) => { OnDownArrowPointerExit((PointerEventData)data); });
            triggerDown.triggers.Add(exitDown);
        }
	}
}
