/*
 * Pulses named float properties on all child materials with a sine wave. Start gathers the
 * materials. OnEnable holds the effect off for startDelay. Update then lerps each channel between
 * its min and max by the absolute sine of time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatSine : MonoBehaviour
{
	[Serializable]
	public class MatFloat
	{
		public string name;
		public float min;
		public float max = 1f;
	}

	/// <summary>
	/// Each channel names a material float and defaults to a 0..1 range.
	/// </summary>
	public MatFloat[] channels = new MatFloat[0];

	public float startDelay;

	public float repeatInterval;
	private bool isActive;

	private List<Material> materials;

	private void Start()
	{
		GetMaterials();
	}

	private void OnEnable()
	{
		isActive = false;
		// Every enable clears isActive and schedules it again, so each re-enable waits out
		// startDelay before pulsing.
		this.ExecuteAfter(startDelay, delegate
		{
			isActive = true;
		});
	}

	private void Update()
	{
		if (isActive)
		{
			// The absolute sine has period repeatInterval. With 2, the wave is 0 at time 0, 1 at
			// time 1 and 0 at time 2. Time.time ties the phase to the game clock, not to the
			// enable moment.
			float wave = Mathf.Abs(Mathf.Sin(Time.time * 3.14159274f / repeatInterval));
			MatFloat[] matFloats = channels;
			foreach (MatFloat matFloat in matFloats)
			{
				float value = Mathf.Lerp(matFloat.min, matFloat.max, wave);
				foreach (Material material in materials)
				{
					material.SetFloat(matFloat.name, value);
				}
			}
		}
	}

	private void GetMaterials()
	{
		List<Renderer> list = new List<Renderer>();
		foreach (Renderer item in GetComponentsInChildren<Renderer>())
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
			Material[] materials = item2.materials;
			foreach (Material item3 in materials)
			{
				this.materials.Add(item3);
			}
		}
	}
}
