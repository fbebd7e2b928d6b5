/*
 * Drives a gauge needle's Z rotation from opacity, mapping 0..1 to 50..-50 degrees, with normal
 * readings capped at baseMax 0.8. During disruption the needle swings between the disruptionRange
 * values on a rectified sine. Otherwise, while opacity holds or rises, it jumps up by a random
 * amount at intervals that shorten as opacity grows and sinks back toward the base reading between
 * jumps; when opacity falls, the needle snaps to the base reading.
 */
using UnityEngine;

public class UiGadgetGauge : MonoBehaviour {
	public RectTransform needle;

	public float stabilizeMin = 0.1f;
	public float stabilizeMax = 0.3f;
	[Range(0f, 1f)]
	public float opacity = 1f;

	private float rotMin = 50f;
	private float rotMax = -50f;
	private float baseMax = 0.8f;
	
	private float jumpTimer;
	private float jumpTimerMin = 1f;
	private float jumpTimerMax = 0.03f;
	private float jumpMin = 0.03f;
	private float jumpMax = 0.2f;
	private float opacityPrev;

	public float midpoint = 0.4f;
	public bool disruption;
	public float disruptionInterval = 1f; // seconds per needle swing during disruption
	public Vector2 disruptionRange = new Vector2(0.8f, 1f); // between 0f and 1f, the opacity values the gauge needle will cycle between during disruption
	private float disruptionTimer;

	void Start() {

	}

	void Update() {
		float opacity = baseMax;
		opacity = Mathf.Lerp(0f, baseMax, this.opacity);

		if (disruption) {
			float disruptionCurve = Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI / disruptionInterval));
			opacity = Mathf.Lerp(disruptionRange.x, disruptionRange.y, disruptionCurve);
		}
		else if (this.opacity >= opacityPrev) { // pitch wobbles, ticks up randomly after a semi-random time interval based on opacity value
			jumpTimer -= Time.deltaTime;
			if (jumpTimer <= 0f) {
				float jumpMax = Mathf.Lerp(this.jumpMin, this.jumpMax, this.opacity);
				opacity += Random.Range(0f, jumpMax);
				// The wait runs from 1 s at opacity 0 down to 0.03 s at opacity 1.
				jumpTimer = Mathf.Lerp(jumpTimerMin, jumpTimerMax, this.opacity);
			} else { // stabilize
				float currOpacity = needle.localEulerAngles.z;
				if (currOpacity > 180) currOpacity -= 360;
				// Turns the needle's angle back into a reading: Unity reports 0..360, so 310
				// becomes -50, which gives |-50 - 50| / 100 = 1.
				currOpacity = Mathf.Abs(currOpacity - rotMin) / Mathf.Abs(rotMin - rotMax);
				float stabilizeAmount = Mathf.Lerp(stabilizeMin, stabilizeMax, this.opacity);
				currOpacity -= stabilizeAmount * Time.deltaTime;
				// The needle never sinks below the base reading for the current opacity.
				opacity = Mathf.Max(currOpacity, opacity);
			}
		}

		float rotation = Mathf.Lerp(rotMin, rotMax, opacity);
		needle.localEulerAngles = Vector3.forward * rotation;
		// opacityPrev is frozen during disruption, so afterwards the current opacity is compared
		// against the value from before it began.
		if (!disruption) opacityPrev = this.opacity;
	}
}
