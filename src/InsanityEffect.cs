/*
 * Turns a single 0–1 amount into motion blur and a swinging vortex on this camera, every frame.
 */
using UnityEngine;
using TOZ.ImageEffects;
using UnityStandardAssets.ImageEffects;

public class InsanityEffect : MonoBehaviour {
    [Range(0f, 1f)]
    public float amount;
    public float mblurMax = 0.7f;
    public float vortexMax = 30f;
    public float vortexFreq = 0.5f;

    private UnityStandardAssets.ImageEffects.MotionBlur mblurEffect;
    private UnityStandardAssets.ImageEffects.Vortex vortexEffect;

    private void Awake() {
        mblurEffect = GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
        vortexEffect = GetComponent<UnityStandardAssets.ImageEffects.Vortex>();
    }

    private void Update() {
        // The blur reaches the full mblurMax at amount 0.6 and stays there above it.
        float mblurAmount = Mathf.Clamp01(amount / 0.6f);
        mblurEffect.blurAmount = mblurMax * mblurAmount;

        float vortexSineWave = Mathf.Sin(Time.time * vortexFreq);
        // The power of 2.5 keeps the vortex weak at low amounts: amount 0.5 gives about 0.18 of
        // vortexMax at the sine peak.
        float vortexPower = Mathf.Pow(amount, 2.5f);
        vortexEffect.angle = vortexMax * vortexSineWave * vortexPower;
    }
}
