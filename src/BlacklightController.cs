/*
 * Drives a torch's blacklight. It rescales the main blacklight spot whenever range changes, runs
 * random cathode blackouts whose spacing depends on reliabilityNoise, and uses linecasts to keep
 * two point lights from passing through walls. Awake places a marker at the point light's resting
 * position, and Start records two TorchFlicker lights and their intensities. Update finds the main
 * light by name under the player and returns early each frame until it exists. A blackout dims the
 * two lights, disables the main light, notifies the torch controller and raises OnCathodeBlackout;
 * after a shorter timer it reverses all of these.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlacklightController : MonoBehaviour {
    public delegate void OnCathodeBlackoutEvent(bool state);
    /// <summary>
    /// Starts as an empty delegate, so it can be invoked with no null check even when no handler is
    /// attached.
    /// </summary>
    public OnCathodeBlackoutEvent OnCathodeBlackout = delegate(bool a) { };
    public GameObject pointLight;
    public float range = 3.0f;
    /// <summary>
    /// The main light is rescaled only on frames where range differs from this last-applied value.
    /// </summary>
    private float rangeLast = 3.0f;
    private float rangeDefault = 3.0f;
    private string blLightMainName;
    private List<Light> blLights;
    private List<float> blLightsIntensitySrc;
    private GameObject blLightMain;
    private float blLightMainRangeSrc;
    private float blLightMainIntensitySrc;

    [Range(0f, 1f)]
    public float reliabilityNoise;
    public MyAudioEventData reliabilityNoiseAudio;
    private float reliabilityNoisePrev;
    private GameObject player;
    private TorchItemController torchController;
    private bool init;
    private bool reliabilityBlackOut;
    private float reliabilityTimer1;
    private float reliabilityTimer2;
    private bool initTimer;
    private GameObject pointLightStartingPosition;
    private RaycastHit pointLightHitInfo;

    private void Awake() {
        // This marker keeps pointLight's rest position beside it under the same parent, so wall
        // handling can move the light and later return it.
        pointLightStartingPosition = new GameObject("point_light (starting pos)");
        pointLightStartingPosition.transform.SetParent(pointLight.transform.parent);
        pointLightStartingPosition.transform.localPosition = pointLight.transform.localPosition;
    }

	void Start() {
        // Expects this object to sit exactly two levels below the player object.
        player = transform.parent.parent.gameObject;
        blLightMainName = GetComponent<TorchFlicker>().blacklightExtraLight;
        blLights = new List<Light>();
        blLights.Add(GetComponent<TorchFlicker>().lights[0]); // add torch_face point light
        blLights.Add(GetComponent<TorchFlicker>().lights[1]); // add torch_point_light point light
        // The original intensities are kept so a blackout can scale from them and later restore
        // them exactly.
        blLightsIntensitySrc = new List<float>();
        blLightsIntensitySrc.Add(blLights[0].intensity);
        blLightsIntensitySrc.Add(blLights[1].intensity);
        // This can still be null here; Update retries the lookup on every frame.
        torchController = player.GetComponentInChildren<TorchItemController>();
	}
    /// <summary>
    /// Find the main blacklight spot light
    /// </summary>
	void Update() {
        if (torchController == null) torchController = player.GetComponentInChildren<TorchItemController>();

        // Until a transform with this name exists under the player, Update returns here, so no
        // timers or wall handling run. The source range and intensity are captured only on the
        // first find.
        if (blLightMain == null) {
            Transform tempTransform = player.transform.FindByName(blLightMainName);
            if (tempTransform == null) return;
            blLightMain = tempTransform.gameObject;
            if (init == false) {
                blLightMainRangeSrc = blLightMain.GetComponent<Light>().range;
                blLightMainIntensitySrc = blLightMain.GetComponent<Light>().intensity;
                init = true;
            }
        }

        if (range != rangeLast) {
            // Example: with range 6 and rangeDefault 3, multi is 2, so the light reaches twice as
            // far at half the source intensity.
            float multi = range / rangeDefault;
            blLightMain.GetComponent<Light>().range = blLightMainRangeSrc * multi;
            blLightMain.GetComponent<Light>().intensity = blLightMainIntensitySrc / multi;
            rangeLast = range;
        }
        
        // Both values are recomputed every frame. At noise 0 the wait is 6–8 s; at noise 1 it is
        // 0.8–1.5 s. The blackout length (timeMin) runs from 0 to 1.5 s, so noise 0.5 gives 0.75
        // s.
        float timeMax = Mathf.Lerp(UnityEngine.Random.Range(6f, 8f), UnityEngine.Random.Range(.8f, 1.5f), reliabilityNoise);
        float timeMin = Mathf.Lerp(0f, 1.5f, reliabilityNoise);
        // The countdown is seeded once, from the first frame that gets past the light lookup.
        if (!initTimer) {
            reliabilityTimer1 = timeMax;
            initTimer = true;
        }

        // The countdown only runs while no blackout is active and noise is above zero.
        if (!reliabilityBlackOut && reliabilityNoise > 0f) {
            reliabilityTimer1 -= Time.deltaTime;
            if (reliabilityTimer1 <= 0f) {
                // only allow blackout if the torch is off
                if (GetComponent<TorchFlicker>().enabled) { HandleLightsRelativeToWalls(); return; }
                // This point is reached only while TorchFlicker is disabled. Until then the timer
                // stays at or below zero, and the wall handling still runs before the early
                // return each frame.
                MyEventController.PlayAudioEvent(reliabilityNoiseAudio, transform);
                // The torch lights are dimmed to 30% and 25% of their source intensity, not
                // switched off.
                blLights[0].intensity = blLightsIntensitySrc[0] * .3f;
                blLights[1].intensity = blLightsIntensitySrc[1] * .25f;
                blLightMain.GetComponent<Light>().enabled = false;
                torchController.BlacklightCathodeToggle(false);
                reliabilityBlackOut = true;
                reliabilityTimer2 = timeMin;
                OnCathodeBlackout(true);
            }
        }
        // This check also runs in the frame the blackout begins, so a timeMin below one frame's
        // delta ends it right away.
        if (reliabilityBlackOut) {
            reliabilityTimer2 -= Time.deltaTime;
            if (reliabilityTimer2 <= 0f) {
                blLights[0].intensity = blLightsIntensitySrc[0];
                blLights[1].intensity = blLightsIntensitySrc[1];
                blLightMain.GetComponent<Light>().enabled = true;
                torchController.BlacklightCathodeToggle(true);
                // Restoring also re-enables TorchFlicker and rearms the wait with this frame's
                // timeMax.
                GetComponent<TorchFlicker>().enabled = true;
                reliabilityTimer1 = timeMax;
                reliabilityBlackOut = false;
                OnCathodeBlackout(false);
            }
        }

        HandleLightsRelativeToWalls();
	}

    /// <summary>
    /// Each light gets a linecast from above the player to its rest position against walls, doors
    /// and highlight objects. A hit pulls the light to the hit point horizontally. No hit, or a hit
    /// on a highlight object holding ProceduralFurniture, returns the light to rest.
    /// </summary>
    private void HandleLightsRelativeToWalls() {
        // The second light belongs to the torch controller, so neither light is moved until that
        // controller is found.
        if (torchController == null) return;
        // do extra raycasting to get the main blacklight light (first) to not hit the walls
        if (Physics.Linecast(PlayerController.instance.transform.position + Vector3.up * 1.25f, pointLightStartingPosition.transform.position, out pointLightHitInfo, LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Highlight))) {
            // Furniture on the Highlight layer does not pull the light in; the light stays at its
            // rest position instead.
            if(pointLightHitInfo.transform.gameObject.layer == LayerMask.NameToLayer(Layers.Highlight) &&
               pointLightHitInfo.transform.GetComponentInChildren<ProceduralFurniture>()) {
                pointLight.transform.localPosition = pointLightStartingPosition.transform.localPosition;
            } else {
                // Only x and z come from the hit point, so the light keeps its current height.
                pointLight.transform.position = new Vector3(pointLightHitInfo.point.x, pointLight.transform.position.y, pointLightHitInfo.point.z);
            }
        } else {
            pointLight.transform.localPosition = pointLightStartingPosition.transform.localPosition;
        }
        
        // do extra raycasting to get the wall (second) blacklight light to not hit the walls
        if (Physics.Linecast(PlayerController.instance.transform.position + Vector3.up, torchController.blacklightPointLightStartingPosition.transform.position, out pointLightHitInfo, LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Highlight))) {
            if (pointLightHitInfo.transform.gameObject.layer == LayerMask.NameToLayer(Layers.Highlight) &&
               pointLightHitInfo.transform.GetComponentInChildren<ProceduralFurniture>()) {
                torchController.ResetBlacklightPointLightPosition();
            } else {
                torchController.blacklightPointLight.transform.position = new Vector3(pointLightHitInfo.point.x, torchController.blacklightPointLight.transform.position.y, pointLightHitInfo.point.z);
            }
        } else {
            torchController.ResetBlacklightPointLightPosition();
        }
    }

    /// <summary>
    /// This only toggles the torch controller's cathode; the light intensities and
    /// OnCathodeBlackout are left alone.
    /// </summary>
    public void ToggleCathode(bool state) {
        torchController.BlacklightCathodeToggle(state);
    }

    /// <summary>
    /// Returns both lights to rest; it does nothing until the torch controller has been found.
    /// </summary>
    public void ResetBlacklightLightPositions() {
        if (torchController) {
            pointLight.transform.localPosition = pointLightStartingPosition.transform.localPosition;
            torchController.ResetBlacklightPointLightPosition();
        }
    }
}
