/*
 * Drives a shift glitch and a digital-noise glitch from the ArtFader opacity, with intensity
 * scaling the noise maximum. Awake records the authored fade-in, remain and fade-out times and
 * sets duration to their sum. Each OnEnable rescales all three phases in proportion so they add up
 * to whatever duration holds then.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using VideoGlitches;

public class CameraGlitch : ArtFader {
    [HideInInspector]
    public float duration = 0.8f;
    public float intensity = 1f;
    public FloatFade shift;
    public FloatFade noiseDigital;

    private VideoGlitchShift shiftEffect;
    private VideoGlitchNoiseDigital noiseDigitalEffect;
    private float fadeInTimeSrc;
    private float fadeRemainTimeSrc;
    private float fadeOutTimeSrc;

    public override void Awake() {
        fadeInTimeSrc = fadeInTime;
        fadeRemainTimeSrc = fadeRemainTime;
        fadeOutTimeSrc = fadeOutTime;
        // Because duration starts equal to the authored sum, leaving it unchanged keeps the phases
        // as authored.
        duration = fadeInTime + fadeRemainTime + fadeOutTime;

        shiftEffect = GetComponent<VideoGlitchShift>();
        noiseDigitalEffect = GetComponent<VideoGlitchNoiseDigital>();
        base.Awake();
    }

    public override void OnEnable() {
        // Example: authored 0.2 + 0.4 + 0.2 = 0.8; with duration 1.6, multi is 2, so the phases
        // become 0.4, 0.8 and 0.4.
        float differenceMulti = duration / (fadeInTimeSrc + fadeRemainTimeSrc + fadeOutTimeSrc);
        fadeInTime = fadeInTimeSrc * differenceMulti;
        fadeRemainTime = fadeRemainTimeSrc * differenceMulti;
        fadeOutTime = fadeOutTimeSrc * differenceMulti;
        base.OnEnable();
    }

    public override void ProcessAllFades(float inputTime) {
        float opacity = GetOpacity(inputTime);
        
        shiftEffect.amount = Mathf.Lerp(shift.min, shift.max, opacity);
        // intensity scales only the upper end of the noise range, so the value at opacity 0 is
        // unaffected.
        noiseDigitalEffect.maxOffset = Mathf.Lerp(noiseDigital.min, noiseDigital.max * intensity, opacity);
    }
}
