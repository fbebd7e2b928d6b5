/*
 * Runs a lamp and a fluorescent LampFlicker on separate random timers, each counting down only
 * while its flicker is idle. When one starts and the other is due within forcedInterval.min, the
 * other is pushed back past the first's flicker duration. This keeps the two apart. It also tints
 * an overlay Image from the swinging lamp's z angle, using a swing range that Start reads from
 * lampSine.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationSafehouseController : MonoBehaviour
{
	public LampFlicker lampFlicker;
	public LampFlicker fluorescentFlicker;

	public Image lampDim;
	public float lampDimMin = 0.8f;
	public TransformSine lampSine;
	private FloatRange lampSwingRange;

	public FloatRange lampFlickerDelay;
	private float lampFlickerTimer;

	public FloatRange fluorescentFlickerDelay;
	private float fluorescentFlickerTimer;

	public FloatRange forcedInterval;

	private void Start()
	{
		lampFlickerTimer = UnityEngine.Random.Range(0f, lampFlickerDelay.max);
		fluorescentFlickerTimer = UnityEngine.Random.Range(fluorescentFlickerDelay.min, fluorescentFlickerDelay.max);
		lampSwingRange = new FloatRange(0f, 1f);
		// The swing range is the z rotation, in degrees, of lampSine's fadeRotation endpoints.
		lampSwingRange.min = lampSine.fadeRotation.min.z;
		lampSwingRange.max = lampSine.fadeRotation.max.z;
	}

	private void Update()
	{
		if (!lampFlicker.enabled)
		{
			lampFlickerTimer -= Time.deltaTime;
		}
		if (!fluorescentFlicker.enabled)
		{
			fluorescentFlickerTimer -= Time.deltaTime;
		}
		if (lampFlickerTimer <= 0f)
		{
			lampFlickerTimer = UnityEngine.Random.Range(lampFlickerDelay.min, lampFlickerDelay.max);
			lampFlicker.enabled = true;
			if (fluorescentFlickerTimer <= forcedInterval.min)
			{
				// Example: GetDuration 0.64 with forcedInterval 1..2 sets the fluorescent timer to
				// between 1.64 and 2.64 seconds.
				fluorescentFlickerTimer = lampFlicker.GetDuration() + UnityEngine.Random.Range(forcedInterval.min, forcedInterval.max);
			}
		}
		if (fluorescentFlickerTimer <= 0f)
		{
			fluorescentFlickerTimer = UnityEngine.Random.Range(fluorescentFlickerDelay.min, fluorescentFlickerDelay.max);
			fluorescentFlicker.enabled = true;
			if (lampFlickerTimer <= forcedInterval.min)
			{
				lampFlickerTimer = fluorescentFlicker.GetDuration() + UnityEngine.Random.Range(forcedInterval.min, forcedInterval.max);
			}
		}
		Color color = Color.white;
		// localEulerAngles reports 0..360. Angles above 180 become negative to fit a swing around
		// zero, so 350 becomes -10.
		float num = lampSine.transform.localEulerAngles.z;
		if (num > 180f)
		{
			num -= 360f;
		}
		// t is 0 at the swing min and 1 at the max. With range -10..10 and angle 5, t is 0.75, and
		// with lampDimMin 0.8 alpha is 0.15. t is not clamped.
		float t = (num - lampSwingRange.min) / (lampSwingRange.max - lampSwingRange.min);
		color.a = t * (1f - lampDimMin);
		lampDim.color = color;
	}
}
