/*
 * Moves the object to the Highlight layer while the mouse is over its collider and to the Doors
 * layer when the mouse leaves, whatever layer it had before.
 */
using UnityEngine;

public class KsHighlightDoor : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	void OnMouseEnter ()
    {
        gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
	}

    void OnMouseExit()
    {
        gameObject.layer = LayerMask.NameToLayer(Layers.Doors);
    }
}
