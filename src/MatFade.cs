/*
 * ArtFader that drives named float and colour properties on every material of this object and its
 * children, inactive ones included. Awake gathers the materials first. ProcessAllFades turns the
 * fade time into one opacity and lerps every FloatFade and ColorFade between its min and max. Both
 * ApplyFade overloads gather materials on demand if none are held yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatFade : ArtFader
{
	public List<FloatFade> floats;

	public List<ColorFade> colors;

	private List<Material> materials;

	public override void Awake()
	{
		GetMaterials();
		base.Awake();
	}

	public override void ProcessAllFades(float inputTime)
	{
		float opacity = GetOpacity(inputTime);
		foreach (FloatFade item in floats)
		{
			ApplyFade(item, opacity);
		}
		foreach (ColorFade item2 in colors)
		{
			ApplyFade(item2, opacity);
		}
	}

	public void ApplyFade(FloatFade f, float fadeOpacity)
	{
		// Gathering lazily covers a call that arrives before Awake has run.
		if (materials == null)
		{
			GetMaterials();
		}
		if (materials != null)
		{
			foreach (Material item in materials)
			{
				// Example: min 0 and max 2 at opacity 0.25 set the property to 0.5.
				item.SetFloat(f.name, Mathf.Lerp(f.min, f.max, fadeOpacity));
			}
		}
	}

	public void ApplyFade(ColorFade f, float fadeOpacity)
	{
		if (materials == null)
		{
			GetMaterials();
		}
		if (materials != null)
		{
			foreach (Material item in materials)
			{
				item.SetColor(f.name, Color.Lerp(f.min, f.max, fadeOpacity));
			}
		}
	}

	private void GetMaterials()
	{
		List<Renderer> list = new List<Renderer>();
		// Passing true includes inactive children, so objects switched on later are already
		// tracked.
		foreach (Renderer item in GetComponentsInChildren<Renderer>(true))
		{
			list.Add(item);
		}
		materials = new List<Material>();
		foreach (Renderer item2 in list)
		{
			if (item2.materials.Length <= 0)
			{
				continue;
			}
			// This local array shadows the field, which is why the list is reached through
			// this.materials.
			Material[] materials = item2.materials;
			foreach (Material item3 in materials)
			{
				this.materials.Add(item3);
			}
		}
	}
}
