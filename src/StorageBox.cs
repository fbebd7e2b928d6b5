/*
 * A world object that opens the storage box panel when clicked, unless the scanner or blacklight
 * is in use. It implements the highlight interface by moving child objects onto the highlight
 * layer and back to the root's layer.
 */
using UnityEngine;

public class StorageBox : MonoBehaviour, IHighlightableObject 
{
	private bool hasBeenDestroyed = false;
	/// <summary>
	/// Read from the root object in Awake. Un-highlighting puts every affected child on this one
	/// layer.
	/// </summary>
	private int startingLayer;

	public void GotClicked()
	{
		if(!Singleton<PlayerController>.instance.IsUsingScanner() && !Singleton<PlayerController>.instance.IsUsingBlacklight())
		{
			Singleton<StorageBoxController>.instance.Show(true);
		}
	}

	public bool HasBeenDestroyed()
	{
		return this.hasBeenDestroyed;
	}

	public GameObject myGameObject
	{
		get { return this.gameObject; }
	}

	public IHighlightableObject ShowHighlight(bool state)
	{
		if(state)
		{
			foreach(Transform tform in this.gameObject.GetComponentsInChildren<Transform>(true))
			{
				// Unlike the gas box, this filter has no Default-layer check. Every child except
				// those tagged IgnoreHighlight or holding a ParticleSystem is moved, including
				// children on Default.
				if(   !tform.CompareTag(Tags.IgnoreHighlight)
					  && tform.GetComponent<ParticleSystem>() == null)
				{
					tform.gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
				}
			}
		}
		else
		{
			foreach(Transform tform in this.gameObject.GetComponentsInChildren<Transform>(true))
			{
				if(   !tform.CompareTag(Tags.IgnoreHighlight)
					  && tform.GetComponent<ParticleSystem>() == null)
				{
					tform.gameObject.layer = this.startingLayer;
				}
			}
		}
		return this;
	}

	public HighlightableObjectType GetHighlightableObjectType()
	{
		// The object counts as a Clue with the Search cursor only while the scanner or blacklight
		// is active.
		if(Singleton<PlayerController>.instance.IsUsingScanner() || Singleton<PlayerController>.instance.IsUsingBlacklight())
		{
			return HighlightableObjectType.Clue;
		}
		return HighlightableObjectType.Environment;
	}

	public CursorType GetMouseIcon()
	{
		if(Singleton<PlayerController>.instance.IsUsingScanner() || Singleton<PlayerController>.instance.IsUsingBlacklight())
		{
			return CursorType.Search;
		}

		return CursorType.Generic;
	}

	public Vector3 GetCenterPosition()
	{
		return this.transform.position;
	}

	public bool CanHighlight()
	{
		return true;
	}

	/// <summary>
	/// Lets holders of the interface reference tell when the object has been destroyed.
	/// </summary>
	private void OnDestroy()
	{
		this.hasBeenDestroyed = true;
	}

	private void Awake()
	{
		this.startingLayer = this.gameObject.layer;
	}
}
