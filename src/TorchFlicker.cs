using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the torch lights flicker for duration seconds once enabled, then puts them back to their
/// normal intensity and turns itself off. Disabling and enabling it again restarts the flicker.
/// </summary>
public class TorchFlicker : MonoBehaviour
{
	/// <summary>
	/// The flickering lights; the blacklight reads the first two (torch face and point light).
	/// </summary>
	public List<Light> lights = new List<Light>();
	/// <summary>
	/// Name of the blacklight's main spot light, looked up under the player.
	/// </summary>
	public string blacklightExtraLight;
	public float duration = 1f;
	/// <summary>
	/// Seconds between two flicker steps.
	/// </summary>
	private const float FlickerInterval = 0.05f;

	private List<float> intensityStartValues;
	private float timer;
	private float flickerTimer;

	private void Awake()
	{
		CaptureStartIntensities();
	}

	private void OnEnable()
	{
		if (intensityStartValues == null)
		{
			CaptureStartIntensities();
		}
		timer = duration;
		flickerTimer = 0f;
	}

	private void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			Disable(true);
			return;
		}

		flickerTimer -= Time.deltaTime;
		if (flickerTimer > 0f)
		{
			return;
		}
		flickerTimer = FlickerInterval;

		// Mostly bright with short dips, so the torch reads as failing rather than strobing.
		float multiplier = UnityEngine.Random.value < 0.3f ? UnityEngine.Random.Range(0f, 0.3f) : UnityEngine.Random.Range(0.7f, 1f);
		for (int i = 0; i < lights.Count && i < intensityStartValues.Count; i++)
		{
			if (lights[i] != null)
			{
				lights[i].intensity = intensityStartValues[i] * multiplier;
			}
		}
	}

	/// <summary>
	/// Stops the flicker. With restoreLights the lights go back to their normal intensity; without
	/// it they stay as the last flicker step left them, for a fader that takes over.
	/// </summary>
	public void Disable(bool restoreLights = false)
	{
		if (restoreLights && intensityStartValues != null)
		{
			for (int i = 0; i < lights.Count && i < intensityStartValues.Count; i++)
			{
				if (lights[i] != null)
				{
					lights[i].intensity = intensityStartValues[i];
				}
			}
		}
		enabled = false;
	}

	private void CaptureStartIntensities()
	{
		intensityStartValues = new List<float>();
		foreach (Light light in lights)
		{
			intensityStartValues.Add(light != null ? light.intensity : 0f);
		}
	}
}
