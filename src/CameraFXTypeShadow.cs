/*
 * Sets the shadow cameras' blend amounts each frame from showInLightsOnly, or from fixed
 * night-vision values while nightvision, set by CameraController.EnableNightVision, is on.
 * ExecuteFade animates the two mask values over time, and Update applies them.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using TOZ.ImageEffects;
using System.Collections;

[ExecuteInEditMode]
public class CameraFXTypeShadow : CameraFXType
{
    public GameObject shadowCamera;
    public GameObject shadowOnly;

    public float nightvisionLightMask;
    [Range(0f, 1f)]
    public float showInLightsOnly;

    public bool nightvision;

    private CameraBlend shadowCameraBlend;
    private CameraBlend shadowOnlyBlend;
    public Vector2 camMultiplyRange = new Vector2(0f, 2f);

    private TOZ_Displacement2Mask tozDisplacement;

    public float nightvisionMulti = 1f;
    public float nightvisionDisplacement = 0.1f;
    private float regularDisplacement = 0.04f;

    private Coroutine fadeCoroutine;

    private void OnEnable()
    {
        CameraBlend[] cameraBlends = shadowOnly.GetComponents<CameraBlend>();
        // Requires at least two CameraBlend components on shadowOnly and uses the second one.
        shadowOnlyBlend = cameraBlends[1];
        shadowCameraBlend = shadowCamera.GetComponent<CameraBlend>();
        tozDisplacement = shadowOnly.GetComponent<TOZ.ImageEffects.TOZ_Displacement2Mask>();
        // The authored displacement is captured only outside night vision, so the night-vision
        // amount is never saved as the regular one.
        if (!nightvision)
            regularDisplacement = tozDisplacement.amount;
    }

    private void Update()
    {
        shadowOnlyBlend.blendAmount = showInLightsOnly;
        // With camMultiplyRange (0,2) and showInLightsOnly 0.25, the camera blend is 0.5. Night
        // vision overrides both values below.
        shadowCameraBlend.blendAmount = Mathf.Lerp(camMultiplyRange.x, camMultiplyRange.y, showInLightsOnly);

        if (nightvision)
        {
            shadowOnlyBlend.blendAmount = nightvisionLightMask;
            shadowCameraBlend.blendAmount = nightvisionMulti;
            tozDisplacement.amount = nightvisionDisplacement;
        }
        else
        {
            tozDisplacement.amount = regularDisplacement;
        }
    }

    /// <summary>
    /// Stops any running fade so two coroutines don't write the same fields. The new fade starts
    /// from the given "from" values.
    /// </summary>
    public void ExecuteFade(float torchFrom, float torchTo, float nightVisionFrom, float nightVisionTo, float duration)
    {
        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(FadeCo(torchFrom, torchTo, nightVisionFrom, nightVisionTo, duration));
    }

    private IEnumerator FadeCo(float torchFrom, float torchTo, float nightVisionFrom, float nightVisionTo, float duration)
    {
        float maxTime = duration;

        while (duration > 0f)
        {
            // remaining/maxTime falls from 1 to 0, so the value moves from "from" to "to". For
            // example, with duration 2, after 0.5 s the weight is 0.75. A duration of 0 or less
            // skips the loop entirely.
            nightvisionLightMask = Mathf.Lerp(nightVisionTo, nightVisionFrom, duration / maxTime);
            showInLightsOnly = Mathf.Lerp(torchTo, torchFrom, duration / maxTime);
            duration -= Time.deltaTime;
            yield return null;
        }
        // Snaps to the exact end values, since the last frame stops short of them.
        nightvisionLightMask = nightVisionTo;
        showInLightsOnly = torchTo;
        fadeCoroutine = null;
    }
}
