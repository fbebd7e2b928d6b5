/*
 * Picks one TargetMats set at random. On every renderer under this object, inactive ones included,
 * each material named like sourceMats[i] is replaced with the chosen set's mats[i]. Names are
 * compared after stripping the " (Instance)" suffix of per-renderer copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatSwapperRandom : MonoBehaviour
{
	/// <summary>
	/// Entries pair up by index with sourceMats. mats[i] is read only when a match for
	/// sourceMats[i] is found.
	/// </summary>
	[Serializable]
	public class TargetMats
	{
		public List<Material> mats;
	}

	public List<Material> sourceMats;
	public List<TargetMats> targetMats;

	private TargetMats chosenTargetMats;

	private void Start()
	{
		SwapMaterials();
	}

	private void SwapMaterials()
	{
		if (sourceMats == null || sourceMats.Count == 0 || targetMats == null || targetMats.Count == 0)
		{
			return;
		}
		chosenTargetMats = targetMats.RandomElement();
		// For each source index, the renderers are scanned again and written back, so later
		// sources see the swaps made for earlier ones.
		for (int i = 0; i < sourceMats.Count; i++)
		{
			Renderer[] componentsInChildren = base.transform.GetComponentsInChildren<Renderer>(true);
			foreach (Renderer renderer in componentsInChildren)
			{
				// The array is edited and then assigned back, since Renderer.materials hands out a
				// copy.
				Material[] array = renderer.materials;
				for (int j = 0; j < renderer.materials.Length; j++)
				{
					if (truncateInstance(renderer.materials[j].name).Equals(sourceMats[i].name))
					{
						array[j] = chosenTargetMats.mats[i];
					}
				}
				renderer.materials = array;
			}
		}
	}

	private string truncateInstance(string text)
	{
		if (text.EndsWith("(Instance)"))
		{
			// Example: "Stone (Instance)" becomes "Stone".
			text = text.Substring(0, text.LastIndexOf(" (Instance)"));
		}
		return text;
	}
}
