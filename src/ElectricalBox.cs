/*
 * Opens the electrical box panel when clicked in normal mode, and moves its own child objects onto
 * the highlight layer while it is highlighted. While the player uses the scanner or blacklight,
 * clicks are ignored and the box reports itself as a clue with the search cursor. Otherwise it
 * reports as environment with the generic cursor. ElectricalBoxController is reached through its
 * singleton and receives this box so it can find the box's door animation.
 */
using UnityEngine;

public class ElectricalBox : MonoBehaviour, IHighlightableObject
{
    /// <summary>
    /// Set only in OnDestroy, so holders of this object through the interface can tell that it is
    /// gone.
    /// </summary>
    private bool hasBeenDestroyed;

    /// <summary>
    /// Root layer captured in Awake; unhighlighting puts every affected child on this one layer,
    /// even a child that began on another.
    /// </summary>
    private int startingLayer;

    public void GotClicked()
    {
        if(!PlayerController.instance.IsUsingScanner() && !PlayerController.instance.IsUsingBlacklight())
        {
        ElectricalBoxController.instance.Show(true, this);
            
        }
    }

    public bool HasBeenDestroyed()
    {
        return hasBeenDestroyed;
    }

    public GameObject myGameObject
    {
        get
        {
            return gameObject;
        }
    }

    public IHighlightableObject ShowHighlight(bool state)
    {
        if (state)
        {
            // Includes inactive children (true) and the root's own Transform. Children tagged
            // IgnoreHighlight and objects with a particle system keep their layer in both
            // branches.
            foreach (var transform in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (transform.CompareTag(Tags.IgnoreHighlight))
                {
                    continue;
                }
                
                if (transform.GetComponent<ParticleSystem>() != null)
                {
                    continue;
                }

                transform.gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
            }
        }
        else
        {
            foreach (var transform in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (transform.CompareTag(Tags.IgnoreHighlight))
                {
                    continue;
                }

                if (transform.GetComponent<ParticleSystem>() != null)
                {
                    continue;
                }

                transform.gameObject.layer = startingLayer;
            }
        }

        // Returns itself so the caller can keep a reference to the highlighted object.
        return this;
    }

    public HighlightableObjectType GetHighlightableObjectType()
    {
        if(PlayerController.instance.IsUsingScanner() || PlayerController.instance.IsUsingBlacklight())
        {
        return HighlightableObjectType.Clue;
    }
        else
        {
            return HighlightableObjectType.Environment;
        }
    }

    public CursorType GetMouseIcon()
    {
        if (PlayerController.instance.IsUsingScanner() || PlayerController.instance.IsUsingBlacklight())
        {
            return CursorType.Search;
        }
        else
        {
            return CursorType.Generic;
        }
    }

    public Vector3 GetCenterPosition()
    {
        return transform.position;
    }

    public bool CanHighlight()
    {
        return true;
    }

    void OnDestroy()
    {
        hasBeenDestroyed = true;
    }

    void Awake()
    {
        this.startingLayer = gameObject.layer;
    }
}
