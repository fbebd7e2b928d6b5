/*
 * Fades the blur size of the BlurOptimized_AutoRes effect on this object, lerping between
 * blurSize.min and blurSize.max by the ArtFader opacity at each fade step.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurFade : ArtFader {
    public FloatFade blurSize;

    private BlurOptimized_AutoRes blurFx;

    public override void Awake() {
        blurFx = GetComponent<BlurOptimized_AutoRes>();
    }

    public override void Update() {
        base.Update();
    }

    public override void ProcessAllFades(float inputTime) {
        float opacity = GetOpacity(inputTime);

        ApplyFade(blurSize, opacity);
    }

    public void ApplyFade(FloatFade f, float fadeOpacity) {
        blurFx.blurSize = Mathf.Lerp(f.min, f.max, fadeOpacity);
    }
}
