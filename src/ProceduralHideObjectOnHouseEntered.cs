/*
 * Keeps every instance in a static list from Awake on, so other code can show or hide them all
 * together. Toggle either turns the whole object on or off, or, when shadowsOnly is set, keeps it
 * active and switches its child renderers between shadows-only and normal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class ProceduralHideObjectOnHouseEntered : MonoBehaviour
{
	public static List<ProceduralHideObjectOnHouseEntered> ObjectsToHide = new List<ProceduralHideObjectOnHouseEntered>();

	[Tooltip("If you check this, it will turn renderer to shadows only instead of hiding the object")]
	public bool shadowsOnly;

	private void Awake()
	{
		ProceduralHideObjectOnHouseEntered.ObjectsToHide.Add(this);
	}

	public void Toggle(bool state)
	{
		// Entries stay in the static list after their object is destroyed, and Unity's null check
		// is true for a destroyed object, so such entries do nothing here.
		if (this == null)
		{
			return;
		}
		if (this.shadowsOnly)
		{
			foreach (Renderer renderer in this.gameObject.GetComponentsInChildren<Renderer>())
			{
				renderer.shadowCastingMode = ((!state) ? UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly : UnityEngine.Rendering.ShadowCastingMode.On);
			}
		}
		else
		{
			this.gameObject.SetActive(state);
		}
	}
}
