/*
 * Fades the Concussion effect's opacity between concussionOpacity.min and concussionOpacity.max,
 * using the ArtFader opacity for the current fade time.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class SonicConcussionFade : ArtFader {
    public FloatFade concussionOpacity;

    private Concussion concussionFx;
    
    public override void Awake() {
        concussionFx = GetComponent<Concussion>();
    }

    public override void Update() {
        base.Update();
    }

    public override void ProcessAllFades(float inputTime) {
        float opacity = GetOpacity(inputTime);

        ApplyFade(concussionOpacity, opacity);
    }

    public void ApplyFade(FloatFade f, float fadeOpacity) {
        concussionFx.opacity = Mathf.Lerp(f.min, f.max, fadeOpacity);
    }
}
