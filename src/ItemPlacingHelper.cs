/*
 * Tracks whether a placement volume is clear from trigger contacts, tinting its main and cone
 * renderers red when blocked and white otherwise.
 */
using UnityEngine;

public class ItemPlacingHelper : MonoBehaviour
{
	public bool PlaceOnGroundLevel;
	public float PlaceColliderHeightThreshold;

	private bool canPlace;

	private Renderer mainRend;
	private Renderer coneRend;

	public bool CanPlace()
	{
		return canPlace;
	}

	private void OnTriggerStay(Collider coll)
	{
		// Walls always block. A highlightable object blocks only when its collider height reaches
		// the threshold, and any other collider keeps the previous value.
		if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Walls))
		{
			canPlace = false;
		}
		else if (coll.gameObject.GetHighlightableObject() != null)
		{
			canPlace = coll.gameObject.GetHighlightableObject().myGameObject.GetCollider().bounds.size.y < PlaceColliderHeightThreshold;
		}
		
		// The neutral zone overrides every contact result.
		if (Singleton<PlayerController>.instance.IsPlayerInNeutralZone())
		{
			canPlace = false;
		}

		mainRend.material.color = !canPlace ? Color.red : Color.white;
		coneRend.material.SetColor("_Tint", !canPlace ? Color.red : Color.white);
	}

	private void OnTriggerExit(Collider coll)
	{
		// Any exit clears the block even if other colliders remain; the next stay recomputes it.
		canPlace = true;

		mainRend.material.color = !canPlace ? Color.red : Color.white;
		coneRend.material.SetColor("_Tint", !canPlace ? Color.red : Color.white);
	}

	private void Awake()
	{
		mainRend = GetComponent<Renderer>();
		// Requires a child named cone_aoe with a Renderer.
		coneRend = transform.FindChild("cone_aoe").GetComponent<Renderer>();
	}
}
