/*
 * Exposes the start and end of a UI drag as two delegate fields that other code can subscribe to.
 * Awake adds two entries to the object's EventTrigger, and each entry forwards the event with this
 * component as the argument.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiDraggable : MonoBehaviour 
{
    //-------------------- DELEGATES & EVENTS --------------------

    public delegate void OnBeginDragEvent(UiDraggable uiDraggable);
    public delegate void OnEndDragEvent(UiDraggable uiDraggable);

    //------------------- PUBLIC PROPERTIES ----------------------

    public OnBeginDragEvent OnBeginDrag = (UiDraggable uiDraggable) =>
    {
    };


    public OnEndDragEvent OnEndDrag = (UiDraggable uiDraggable) =>
    {
    };

    //--------------------- UNITY CALLBACKS ----------------------
    void Awake()
    {
        //Setup event triggers for UI dragging.
        EventTrigger et = gameObject.GetOrAddComponent<EventTrigger>();

        EventTrigger.Entry beginDrag = new EventTrigger.Entry();
        beginDrag.eventID = EventTriggerType.BeginDrag;
        // The event data is ignored; listeners receive only the component that was dragged.
        beginDrag.callback.AddListener((data) => 
            { 
            OnBeginDrag(this); });
        et.triggers.Add(beginDrag);

        EventTrigger.Entry endDrag = new EventTrigger.Entry();
        endDrag.eventID = EventTriggerType.EndDrag;
        endDrag.callback.AddListener((data) => 
            { 
            OnEndDrag(this); });
        et.triggers.Add(endDrag);

    }
}
