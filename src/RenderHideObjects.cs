using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a camera: hides the renderers whose object name contains one of objectNames from this
/// camera only. They are switched off just before the camera renders and back on after it.
/// Refresh collects them again, for objects created later (e.g. a new muzzle flash).
/// </summary>
public class RenderHideObjects : MonoBehaviour
{
	public List<string> objectNames = new List<string>();

	private List<Renderer> hiddenRenderers = new List<Renderer>();
	private List<Renderer> switchedOff = new List<Renderer>();

	private void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		hiddenRenderers.Clear();
		foreach (Renderer renderer in FindObjectsOfType<Renderer>())
		{
			foreach (string objectName in objectNames)
			{
				if (!string.IsNullOrEmpty(objectName) && renderer.name.Contains(objectName))
				{
					hiddenRenderers.Add(renderer);
					break;
				}
			}
		}
	}

	private void OnPreRender()
	{
		switchedOff.Clear();
		foreach (Renderer renderer in hiddenRenderers)
		{
			if (renderer != null && renderer.enabled)
			{
				renderer.enabled = false;
				switchedOff.Add(renderer);
			}
		}
	}

	private void OnPostRender()
	{
		foreach (Renderer renderer in switchedOff)
		{
			if (renderer != null)
			{
				renderer.enabled = true;
			}
		}
		switchedOff.Clear();
	}
}
