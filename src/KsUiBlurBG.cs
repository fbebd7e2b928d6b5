/*
 * Drives the blur camera from this UI's CanvasGroup alpha, so the background blurs as the panel
 * fades in. Disabling turns the blur off.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using  UnityEngine.UI;

public class KsUiBlurBG : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private Camera blurCamera;
    BlurOptimized blurEffect;

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Find only returns active objects, so "Camera Blur" must be active when Start runs.
        blurCamera = GameObject.Find("Camera Blur").GetComponent<Camera>();
        blurEffect = blurCamera.GetComponent<BlurOptimized>();
    }

    void OnDisable()
    {
        blurCamera.enabled = false;
        blurEffect.blurSize = 0;
    }

    void Update()
    {
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();

        float alpha = canvasGroup.alpha;
        // Doubling and clamping reaches full blur at alpha 0.5: alpha 0.25 gives 0.5, and blurSize
        // is 1.5.
        alpha = Mathf.Clamp01(alpha * 2);

        // The camera is switched off at zero alpha so a zero blur does not keep rendering.
        blurCamera.enabled = alpha > 0;
        blurEffect.blurSize = alpha * 3;
    }
}
