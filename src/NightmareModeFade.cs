/*
 * One fade value drives four effects together: fog blend, color-correction opacity, insanity
 * amount and wiggle amplitude. Higher resistance lowers the wiggle ceiling. While the fade is at
 * or before its remain phase, a timer fires every concussionRate seconds. Each firing activates a
 * blur object and plays a sound: gasmask blur and sound when resistance is above zero, otherwise
 * concussion blur and a cough.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using TOZ.ImageEffects;

public class NightmareModeFade : ArtFader {
    [Range(0f, 1f)]
    public float resistance;
    public FloatRange wiggleRange = new FloatRange(.02f, .06f);
    public float concussionRate = 5f;
    public CameraBlend fogBlend;
    public ColorCorrectionLookupOpacity colorCorrection;
    public InsanityEffect insanityEffect;
    public GameObject concussionBlur;
    public GameObject gasmaskBlur;
    public MyAudioEventData coughSound;
    public MyAudioEventData gasmaskSound;
    public PP_Wiggle ppWiggle;

    private float concussionTimer;
    private float ppWiggleSrc;

    public FloatFade fog;

    public override void Awake() {
        base.Awake();
    }

    public override void OnEnable() {
        FadeIn(false);
        base.OnEnable();
    }

    public override void Update() {
        // With the default range, resistance 0 gives a wiggle scale of 0.06 and resistance 1 gives
        // 0.02.
        ppWiggleSrc = Mathf.Lerp(wiggleRange.max, wiggleRange.min, resistance);

        // Depends on the order of FadeState: every state up to FadeRemain counts as active.
        if(GetFadeState() <= FadeState.FadeRemain) {
            concussionTimer -= Time.deltaTime;
            if(concussionTimer <= 0f) {
                // The timer starts at zero and is not reset on enable, so the first trigger fires
                // on the first qualifying frame.
                concussionTimer = concussionRate;
                if (resistance > 0f) {
                    gasmaskBlur.SetActive(true);
                    MyEventController.PlayAudioEvent(gasmaskSound, transform);
                } else {
                    concussionBlur.SetActive(true);
                    MyEventController.PlayAudioEvent(coughSound, transform);
                }
            }
        }
        
        base.Update();
    }

    public override void ProcessAllFades(float inputTime) {
        float opacity = GetOpacity(inputTime);

        ApplyFade(fog, opacity);
    }

    public void ApplyFade(FloatFade f, float fadeOpacity) {
        float mix = Mathf.Lerp(f.min, f.max, fadeOpacity);
        fogBlend.blendAmount = mix;
        colorCorrection.opacity = mix;
        insanityEffect.amount = mix;
        // The wiggle is scaled by the resistance-based ceiling computed in Update.
        ppWiggle.amplitude = mix * ppWiggleSrc;
    }
}
