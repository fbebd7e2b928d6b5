/*
 * Fades the main camera's lookup colour correction in from 0 to full each time the object is
 * enabled, and each frame swaps between the main and night-vision cameras to follow
 * nightvisionCamera.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraFXTypeShadowroom : CameraFXType
{
    public GameObject cameraMain;
    public GameObject cameraNightvision;

    private ColorCorrectionLookupOpacity cclo;

    public float colorCorrectionFadeDuration = 1f;
    private float timer;

    public bool nightvision;
    public GameObject nightvisionCamera;

    public void Awake()
    {
        cclo = cameraMain.GetComponent<ColorCorrectionLookupOpacity>();

        cclo.opacity = 0f;
    }

    public void OnEnable()
    {
        // Resetting the timer on every enable replays the fade.
        timer = colorCorrectionFadeDuration;
        cclo.opacity = 0f;
    }

    public void Update()
    {
        if (timer > 0f)
        {
            timer -= Time.deltaTime;
            // With a duration of 1, after 0.25 s the timer is 0.75 and the opacity 0.25. The clamp
            // holds the final overshoot at 1.
            var value = timer / colorCorrectionFadeDuration;
            cclo.opacity = Mathf.Clamp01(1f - value);
        }

        cameraMain.SetActive(!nightvision);
        cameraNightvision.SetActive(nightvision);

        // Read after the swap above, so the cameras follow night vision one frame late.
        nightvision = nightvisionCamera.activeSelf;
    }
}
