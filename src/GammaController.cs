/*
 * Maps a 0–10 gamma slider onto the Gamma effect every frame, with 5 as the neutral value of 1.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
public class GammaController : MonoBehaviour {
    private Gamma gammaFx;

    [Range(0f, 10f)]
    public float gamma = 5f;
    public FloatRange gammaRange = new FloatRange(.5f, 1.5f);
    
    void OnEnable() {
        gammaFx = GetComponent<Gamma>();
    }

    void Update() {
        if (gammaFx == null) return;

        float newGamma = 1f;
        // The mapping is piecewise: 0 gives gammaRange.min, 5 gives 1 and 10 gives gammaRange.max;
        // for example, 7.5 with the default max of 1.5 gives 1.25.
        if(gamma >= 5) {
            newGamma = Mathf.Lerp(1f, gammaRange.max, (gamma - 5) / 5);
        } else {
            newGamma = Mathf.Lerp(gammaRange.min, 1f, gamma / 5);
        }
        gammaFx.gamma = newGamma;
    }
}
