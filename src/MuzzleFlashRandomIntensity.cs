/*
 * Varies each muzzle flash. Awake stores the light intensity and flare brightness. Each time the
 * object is disabled, both are set to their stored values times one random multiplier from
 * multiRange, which applies at the next showing.
 */
using System;
using UnityEngine;

public class MuzzleFlashRandomIntensity : MonoBehaviour
{
	public FloatRange multiRange;

	private Light muzzleLight;

	private LensFlare flare;

	private float lightSrc;

	private float flareSrc;

	private void Awake()
	{
		muzzleLight = GetComponent<Light>();
		flare = GetComponent<LensFlare>();
		lightSrc = muzzleLight.intensity;
		flareSrc = flare.brightness;
	}

	private void OnDisable()
	{
		float num = UnityEngine.Random.Range(multiRange.min, multiRange.max);
		muzzleLight.intensity = lightSrc * num;
		flare.brightness = flareSrc * num;
	}
}
