/*
 * Makes an object usable as a combat target. Caller-supplied delegates decide the combat action
 * and the selection behaviour, with a fallback to any IHighlightableObject found on the same
 * object at Awake. JammedDoorCollider, for example, adds this component at runtime and subscribes
 * its own handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractableCombatObject : MonoBehaviour
{
    public delegate bool OnCombatActionEvent();
    /// <summary>
    /// Starts as a handler that returns false, so PerformCombatAction reports false until something
    /// is attached. Once handlers are added, the multicast call returns the last handler's result.
    /// </summary>
    public OnCombatActionEvent OnCombatAction = () => false;

    public delegate void OnSelectedEvent();
    public OnSelectedEvent OnSelected = null;

    public delegate void OnUnselectedEvent();
    public OnUnselectedEvent OnUnselected = null;

    [SerializeField] private bool shouldHighlight = false;
    private IHighlightableObject highlightableObject;
    private Vector3 centerPositionOffset;
    /// <summary>
    /// Only stored and reported here; nothing in this class reads it.
    /// </summary>
    private bool isActive = true;
    public Collider Collider { get; private set; }

    public bool PerformCombatAction()
    {
        return OnCombatAction();
    }

    public bool Active()
    {
        return isActive;
    }

    public void Active(bool state)
    {
        isActive = state;
    }

    /// <summary>
    /// A set OnSelected handler replaces the built-in highlight entirely. The highlight only runs
    /// when no handler is set, shouldHighlight is true and a highlightable was found.
    /// </summary>
    public void Selected()
    {
        if (OnSelected != null)
        {
            OnSelected();
        }
        else if (ShouldHighlight())
        {
            highlightableObject.ShowHighlight(true);
        }
    }

    public void Unselected()
    {
        if (OnUnselected != null)
        {
            OnUnselected();
        }
        else if (ShouldHighlight())
        {
            highlightableObject.ShowHighlight(false);
        }
    }

    public void ShouldHighlight(bool state)
    {
        shouldHighlight = state;
    }

    public bool ShouldHighlight()
    {
        return highlightableObject != null && shouldHighlight;
    }

    public Vector3 GetCenterPosition()
    {
        // With no highlightable, the centre is this transform plus the offset from
        // SetCenterPosition, which is zero until that method is called.
        return highlightableObject == null ? transform.position + centerPositionOffset : highlightableObject.GetCenterPosition();
    }

    public void SetCenterPosition(Vector3 offset)
    {
        centerPositionOffset = offset;
    }

    private void Awake()
    {
        highlightableObject = GetComponent<IHighlightableObject>();
        Collider = GetComponent<Collider>();
    }
}
