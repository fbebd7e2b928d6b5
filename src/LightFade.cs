/*
 * Drives the intensity of this object's Light through the ArtFader timing. It lerps between
 * lightIntensity.min and max by the opacity GetOpacity returns.
 */
using UnityEngine;

public class LightFade : ArtFader
{
	public FloatFade lightIntensity;

	private Light lgt;

	public override void Awake()
	{
		lgt = base.GetComponent<Light>();
	}

	/// <summary>
	/// The enable and disable hooks are emptied, so the base OnEnable runs only from Update.
	/// </summary>
	public override void OnEnable()
	{
	}

	public override void OnDisable()
	{
	}

	public override void Update()
	{
		// While the Light is disabled, the fade is evaluated at time zero and the base OnEnable
		// runs every frame. The base Update only runs while the light is on.
		if (!lgt.enabled)
		{
			ProcessAllFades(0f);
			base.OnEnable();
		}
		else
		{
			base.Update();
		}
	}

	public override void ProcessAllFades(float inputTime)
	{
		float opacity = GetOpacity(inputTime);
		ApplyFade(lightIntensity, opacity);
	}

	public void ApplyFade(FloatFade f, float fadeOpacity)
	{
		lgt.intensity = Mathf.Lerp(f.min, f.max, fadeOpacity);
	}
}
