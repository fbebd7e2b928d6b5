/*
 * Fades halo materials on all child renderers with one opacity value. Start records each
 * material's own _Opacity and _Power, then applies them at once. Update then lerps opacity from
 * zero to the recorded value, and power from fadePower to the recorded value. Opacity 1 restores
 * the source look, and 0 gives zero opacity at fadePower.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class LampHaloController : MonoBehaviour
{

	/// <summary>
	/// Pairs a material with the _Opacity and _Power it had when collected. These values serve as
	/// the opacity-1 endpoint.
	/// </summary>
	[Serializable]
	public class HaloMat
	{
		public Material mat;
		public float srcOpacity;
		public float srcPower;
	}

	public float opacity;
	public float fadePower;

	private List<HaloMat> haloMats;

	// Use this for initialization
	private void Start()
	{

		GetMaterials();
		// Applying right after collection puts the materials at the current opacity straight away.
		Update();
	}

	// Update is called once per frame
	private void Update()
	{
		foreach (HaloMat item in haloMats)
		{

			// Example: srcOpacity 0.8 with opacity 0.5 gives 0.4. Mathf.Lerp clamps opacity to
			// 0..1.
			float opVal = Mathf.Lerp(0, item.srcOpacity, opacity);
			float powerVal = Mathf.Lerp(fadePower, item.srcPower, opacity);
			item.mat.SetFloat("_Opacity", opVal);
			item.mat.SetFloat("_Power", powerVal);

		}
	}

	private void GetMaterials()
	{
		List<Renderer> renderers = new List<Renderer>();
		foreach (Renderer item in GetComponentsInChildren<Renderer>())
		{
			renderers.Add(item);
		}
		haloMats = new List<HaloMat>();
		foreach (Renderer item in renderers)
		{

			// Renderer.materials returns per-renderer instances, so these edits affect only these
			// renderers.
			if (item.materials.Length > 0)
			{
				foreach (Material material in item.materials)
				{

					HaloMat newHaloMat = new HaloMat();
					newHaloMat.mat = material;
					newHaloMat.srcOpacity = material.GetFloat("_Opacity");
					newHaloMat.srcPower = material.GetFloat("_Power");
					haloMats.Add(newHaloMat);


				}
			}
		}
	}
}
