/*
 * On Start, walks this renderer's materials and creates a copy of each through Object.Instantiate.
 */
using System;
using UnityEngine;

public class MatInstance : MonoBehaviour
{
	private void Start()
	{
		Renderer component = GetComponent<Renderer>();
		for (int i = 0; i < component.materials.Length; i++)
		{
			Material item = component.materials[i];
			item = UnityEngine.Object.Instantiate(item);
		}
	}
}
