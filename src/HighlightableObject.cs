/*
 * Highlights an object by moving it and its descendants onto the Highlight layer, then moving them
 * back to the layer the root had at Awake. Awake also sets the default type to Environment, which
 * SetHighlightableObjectType can change later.
 */
using UnityEngine;
using UnityEngine.Events;

public class HighlightableObject : MonoBehaviour, IHighlightableObject
{
    public CursorType cursorType = CursorType.Generic;
    private int oldLayer;
    private bool hasBeenDestroyed = false;
    private HighlightableObjectType highlightableObjectType;

    public bool HasBeenDestroyed()
    {
        // True once OnDestroy has run, or when Unity's null check reports the object gone.
        return hasBeenDestroyed || gameObject == null;
    }

    public GameObject myGameObject { get { return gameObject; }}

    public IHighlightableObject ShowHighlight(bool state)
    {
        if (state)
        {
            // Passing true includes the root itself and inactive descendants. Objects tagged
            // IgnoreHighlight, or that carry a ParticleSystem, keep their layer.
            foreach (Transform trans in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (!trans.CompareTag(Tags.IgnoreHighlight) && trans.GetComponent<ParticleSystem>() == null)
                {
                    trans.gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
                }
            }
        }
        else
        {
            foreach (Transform trans in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (!trans.CompareTag(Tags.IgnoreHighlight) && trans.GetComponent<ParticleSystem>() == null)
                {
                    // Every restored object gets the root's Awake-time layer, not whatever layer
                    // it had before highlighting.
                    trans.gameObject.layer = oldLayer;
                }
            }
        }
        return this;
    }

    public CursorType GetMouseIcon() {
        return cursorType;
    }

    public Vector3 GetCenterPosition()
    {
        return transform.position;
    }

    public HighlightableObjectType GetHighlightableObjectType()
    {
        return highlightableObjectType;
    }

    public void SetHighlightableObjectType(HighlightableObjectType type)
    {
        highlightableObjectType = type;
    }

    public bool CanHighlight()
    {
        return true;
    }

    private void OnDestroy()
    {
        hasBeenDestroyed = true;
    }

    private void Awake()
    {
        oldLayer = gameObject.layer;
        highlightableObjectType = HighlightableObjectType.Environment;
    }
}
