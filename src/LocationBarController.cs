/*
 * Re-triggers an arrow LampFlicker at random intervals. The countdown runs only while the flicker
 * is idle. At zero it draws a new delay from arrowFlickerDelay and enables the flicker.
 */
using UnityEngine;

public class LocationBarController : MonoBehaviour
{
	public LampFlicker arrowFlicker;
	public FloatRange arrowFlickerDelay;

	private float arrowFlickerTimer;

	private void Start()
	{
		// The first wait is drawn from 3 seconds up to arrowFlickerDelay.max, not from the range
		// minimum.
		arrowFlickerTimer = UnityEngine.Random.Range(3f, arrowFlickerDelay.max);
	}

	private void Update()
	{
		if (!arrowFlicker.enabled)
		{
			arrowFlickerTimer -= Time.deltaTime;
		}
		if (arrowFlickerTimer <= 0f)
		{
			arrowFlickerTimer = UnityEngine.Random.Range(arrowFlickerDelay.min, arrowFlickerDelay.max);
			arrowFlicker.enabled = true;
		}
	}
}
