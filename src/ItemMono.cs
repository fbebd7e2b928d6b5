using UnityEngine;

public class ItemMono : MonoBehaviour, IHighlightableObject
{
	/// <summary>
	/// Shared counter across all items; each Awake takes the next value, so Ids are unique per
	/// session but not stable across runs.
	/// </summary>
	private static int ID;

	public int Id { get; private set; }
	public BaseItem item { get; protected set; }

	[SerializeField] private bool useDefaultLayer;
	[SerializeField] private SingleUnityLayer defaultLayer;

	private bool hasBeenDestroyed;

	public virtual void Setup(BaseItem item)
	{
		this.item = item;

		if (GetComponent<Collider>())
		{
			//now that the item has been instantiated, turn off isTrigger, which was exposed to make setup easier in the Unity editor
			GetComponent<Collider>().isTrigger = false;
		}
	}

	public virtual void DestroyItem()
	{
		item.DestroyItem(this);
	}

	public virtual void PickupItem()
	{
		item.PickupItem(this);
	}

	public bool HasBeenDestroyed()
	{
		return hasBeenDestroyed;
	}

	#region Interfaces

	// ///IHighlightableObject/inter
	public GameObject myGameObject { get { return gameObject; } }

	public IHighlightableObject ShowHighlight(bool state)
	{
		// Objects with a ParticleSystem and without the IgnoreHighlight tag are never re-layered,
		// but this is still returned so callers treat them as handled.
		if (!transform.CompareTag(Tags.IgnoreHighlight) && gameObject.GetComponent<ParticleSystem>() != null)
			return this;
		
		if (state)
		{
			//it's important to not use SetTargetSilhouetteObject here, because we don't want to set the object's mouse icon, we want to keep whatever mouse icon it has now
			gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
		}
		else
		{
			// Restores the layer captured in Awake (or the serialized one), so Awake must run
			// before any highlight is shown.
			gameObject.layer = defaultLayer.LayerIndex;
		}

		return this;
	}

	public CursorType GetMouseIcon()
	{
		return CursorType.Pickup;
	}
	// ///\inter

	#endregion

	private void OnDestroy()
	{
		hasBeenDestroyed = true;
	}

	#region Abstract/Virtual & Monos

	// ///Monos

	protected virtual void Awake()
	{
		Id = ID++;

		// When useDefaultLayer is off, the current layer is recorded as the one to return to after
		// highlighting.
		if (!useDefaultLayer)
			defaultLayer.Set(gameObject.layer);
	}

	// ///\Monos
	#endregion

	// ///IHighlightableObject/inter
	public Vector3 GetCenterPosition()
	{
		return transform.position;
	}

	public HighlightableObjectType GetHighlightableObjectType()
	{
		return HighlightableObjectType.Environment;
	}

	public bool CanHighlight() { return true; }
	// ///\inter
}
