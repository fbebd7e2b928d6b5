/*
 * Runs the thermal scanner's overlay. Each frame it sets the noise image's alpha from opacity plus
 * a slow pulse, and while the view follows the mouse it recomputes opacity from how far the aim
 * point is from the screen centre, relative to the gadget's range, and from how fast the mouse
 * moves. Changes to reliabilityNoise are passed to ThermalCamera. TakePicture pauses mouse
 * following and locks the camera mask while a record indicator shows. DidEquip starts or stops a
 * looped static sound whose volume follows opacity; SetThermalStats must be called before movement
 * handling runs, since range is read from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiGadgetThermal : MonoBehaviour {
	public Image noise;
	[Range(0f, 1f)]
	public float opacity = 1f;
	private float opacityPrev;
	[Range(0f, 1f)]
	public float reliabilityNoise;
	private float reliabilityNoisePrev;
	private float noiseTimer;
	private float waitTimer;
	private int mode;
	private GameObject recordIndicator;
	private GameObject recordFlash;
	private UiFollowMouse mouseFollow;
	private Vector2 mouseDelta;
	private Vector2 lastMousePosition;
	private float movementNoise;
	private ThermalCamera thermalCamera;
	private AudioSource snowStaticAudio;
	private ThermalStats thermalStats;
	
	public void TakePicture(bool isCorrectClue) {
		StartCoroutine(TakePictureCo(isCorrectClue));
	}
	
	IEnumerator TakePictureCo(bool isCorrectClue) {
		// Pausing mouse following also pauses HandleNoiseFromMovement in Update for the length of
		// the recording.
		mouseFollow.enabled = false;
		
		CameraController.instance.LockThermalVisionCameraMask(true);
		
		recordIndicator.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(GameSettings.instance.ThermalScannerRecordingDuration);
		
		recordIndicator.gameObject.SetActive(false);
		
		if (isCorrectClue) {
			MyEventController.PlayAudioEvent(AudioEventData.instance.ThermalScannerFlash, new Vector3());
			// recordFlash is only activated here; nothing in this class turns it off.
			recordFlash.SetActive(true);
		}
		
		mouseFollow.enabled = true;
		
		CameraController.instance.LockThermalVisionCameraMask(false);
	}

	public void SetThermalStats(ThermalStats thermalStats) {
		this.thermalStats = thermalStats;
	}

	void Start () {
		recordIndicator = transform.FindChild("RecordIndicator").gameObject;
		recordFlash = transform.FindChild("RecordFlash").gameObject;
		mouseFollow = GetComponent<UiFollowMouse>();
		thermalCamera = CameraController.instance.thermalCamera.GetComponent<ThermalCamera>();
	}

	void Update () {
		// Forwards only changes, so ThermalCamera is not updated every frame.
		if (reliabilityNoise != reliabilityNoisePrev) {
			reliabilityNoisePrev = reliabilityNoise;
			thermalCamera.SetReliabilityNoise(reliabilityNoise);
		}

		if (mouseFollow.enabled) {
			HandleNoiseFromMovement();
		}

		float frequency = 0.3f;
		frequency *= 2 * Mathf.PI;
		float sineWave = Mathf.Sin(Time.time * frequency);
		// Remaps the 0.3 Hz sine to 0..1 and scales it by up to 0.3, at full strength from opacity
		// 0.5; for example, opacity 0.25 gives a pulse of 0..0.15 and an alpha of 0.25..0.4.
		sineWave = (sineWave + 1)/2;
		sineWave *= Mathf.Lerp(0f, 0.3f, Mathf.Clamp01(opacity*2));
		float alpha = Mathf.Clamp01(opacity + sineWave);

		noise.color = new Color(1f, 1f, 1f, alpha);
	}

	void OnEnable() {
		movementNoise = 0f;
		mouseDelta = Vector2.zero;
		Vector3 mouseViewportPos = CameraController.instance.GetCamera().ScreenToViewportPoint(Input.mousePosition);
		// Resets the accumulated noise and measures later movement from where the cursor is at
		// enable time.
		lastMousePosition = mouseViewportPos;
	}

	public void DidEquip(bool state) {
		if (state) {
			// Only one looped source is kept, so equipping again while it exists starts no second
			// one.
			if (snowStaticAudio == null) snowStaticAudio = MyEventController.PlayAudioEventLooped(AudioEventData.instance.ThermalSnowStatic, new Vector3());	
		} else if (snowStaticAudio != null) {
			snowStaticAudio.Stop();
			snowStaticAudio = null;
		}
	}

	void HandleNoiseFromMovement() {
		// The effective range is the stats range times the player's thermal range bonus, and the
		// distance thresholds below scale with it.
		float range = (thermalStats.range * PlayerStats.instance.GetGadgetRangeBonus(GadgetType.Thermal));
		float aspectRatio = (float)Screen.width/(float)Screen.height;
		float yScale = 1f;
		// x is scaled by the aspect ratio and ThermalScannerWidthFactor; at 16:9 with factor 1, x
		// spans -1.78..1.78 while y spans -1..1.
		float xScale = yScale * aspectRatio * GameSettings.instance.ThermalScannerWidthFactor;

		// viewport location
		Vector3 mouseViewportPos = CameraController.instance.GetCamera().ScreenToViewportPoint(Input.mousePosition);
		mouseViewportPos += (Vector3)GameSettings.instance.ThermalScannerViewportOffset;
		// Maps viewport 0..1 to -scale..scale, so a point at viewport (0.5, 0.5) after the offset
		// becomes (0, 0).
		Vector2 vLocation = new Vector2(Mathf.Lerp(-xScale, xScale, mouseViewportPos.x), Mathf.Lerp(-yScale, yScale, mouseViewportPos.y));

		// depends on distance
		float mag = vLocation.magnitude;
		float distanceNoise = 0f;
		// Distance noise is 0 inside min*range, 1 beyond max*range and linear between; with min
		// 0.5, max 1, range 1 and mag 0.75 it is 0.5.
		if (mag > GameSettings.instance.ThermalScannerNoiseDistance.max * range) {
			distanceNoise = 1f;
		} else if (mag > GameSettings.instance.ThermalScannerNoiseDistance.min * range) {
			float scale = (GameSettings.instance.ThermalScannerNoiseDistance.max * range) - (GameSettings.instance.ThermalScannerNoiseDistance.min * range);
			distanceNoise = Mathf.Clamp01((mag - (GameSettings.instance.ThermalScannerNoiseDistance.min * range))/scale);
		}

		// moving fast - depends on velocity
		mouseDelta = lastMousePosition - (Vector2)mouseViewportPos;
		if (mouseDelta.magnitude > GameSettings.instance.ThermalScannerNoiseMovementMin) {
			// Movement above the threshold adds noise in proportion to speed and frame time;
			// slower movement lets it decay at the damping rate, and the result is kept within
			// 0..1.
			movementNoise += mouseDelta.magnitude * GameSettings.instance.ThermalScannerNoiseMovementSensitivity * Time.deltaTime;
		}
		else {
			movementNoise -= GameSettings.instance.ThermalScannerNoiseMovementDamping * Time.deltaTime;
		}
		movementNoise = Mathf.Clamp01(movementNoise);

		// add the noise
		opacity = movementNoise + distanceNoise;
		
		lastMousePosition = mouseViewportPos;

		// opacity can reach 2 here, but Mathf.Lerp clamps its t, so the static volume stays within
		// 0..0.1.
		if (snowStaticAudio != null) snowStaticAudio.volume = Mathf.Lerp(0f, 0.1f, opacity);
	}
}
