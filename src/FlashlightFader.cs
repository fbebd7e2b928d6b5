/*
 * Fades a list of lights by running a coroutine on the GameController singleton, one step per
 * fixed update. Awake records each light's intensity; fade-out lerps from that record to the
 * record times a multiplier, while fade-in lerps from each light's current intensity back to the
 * record. Either fade resets elapsed time and stops the running loop, and a delegate fires when
 * the fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashlightFader : MonoBehaviour
{
    public delegate void OnFadeInCompleteEvent();
    public delegate void OnFadeOutCompleteEvent();

    public List<Light> lights;
    public OnFadeInCompleteEvent OnFadeInComplete = () => { };
    public OnFadeOutCompleteEvent OnFadeOutComplete = () => { };

    /// <summary>
    /// Filled once in Awake; entries line up by index with lights.
    /// </summary>
    private List<float> intensityStartValues = new List<float>();
    private List<float> fadeInStartIntensityValues = new List<float>();
    private float fadeTime;
    private float lightIntensityMultiplier;

    private bool isFading;
    private bool isFadingOut;
    private float elapsedTime;

    private Coroutine updateCoroutine;

    public float GetLightStartIntensity(int lightIndex)
    {
        return intensityStartValues[lightIndex];
    }

    public void FadeIn(float fadeTime)
    {
        elapsedTime = 0f;
        this.fadeTime = fadeTime;
        isFading = true;
        isFadingOut = false;
        
        fadeInStartIntensityValues.Clear();
        foreach (Light light in lights)
        {
            // Starting from current intensities lets a fade-in that interrupts a fade-out continue
            // from wherever each light was.
            fadeInStartIntensityValues.Add(light.intensity);
        }

        if (updateCoroutine != null)
        {
            Singleton<GameController>.instance.StopCoroutine(updateCoroutine);
        }
        updateCoroutine = Singleton<GameController>.instance.StartCoroutine(UpdateCo());
    }

    public void FadeOut(float fadeTime, float multiplier)
    {
        elapsedTime = 0f;
        this.fadeTime = fadeTime;
        lightIntensityMultiplier = multiplier;
        isFading = true;
        isFadingOut = true;

        if (updateCoroutine != null)
        {
            Singleton<GameController>.instance.StopCoroutine(updateCoroutine);
        }
        updateCoroutine = Singleton<GameController>.instance.StartCoroutine(UpdateCo());
    }

    private IEnumerator UpdateCo()
    {
        while (isFading)
        {
            if (!isFadingOut)
            {
                // Update light
                for (int i = 0; i < lights.Count; i++)
                {
                    lights[i].intensity = Mathf.Lerp(fadeInStartIntensityValues[i], intensityStartValues[i], elapsedTime / fadeTime);
                }

                // Check for fade in completion
                if (elapsedTime >= fadeTime)
                {
                    // The check follows the intensity update, and Lerp clamps t to 1, so the last
                    // pass sets the exact target before the callback.
                    isFading = false;
                    OnFadeInComplete();
                }


            }
            else
            {
                // Update light
                for (int i = 0; i < lights.Count; i++)
                {
                    // Fade-out always lerps from the recorded start, not the current value: start
                    // 2, multiplier 0.25, halfway gives 2 + (0.5 - 2) * 0.5 = 1.25.
                    lights[i].intensity = Mathf.Lerp(intensityStartValues[i], intensityStartValues[i] * lightIntensityMultiplier, elapsedTime / fadeTime);
                }

                // Check for fade out completion
                if (elapsedTime >= fadeTime)
                {
                    isFading = false;
                    OnFadeOutComplete();
                }
            }

            // Update time
            elapsedTime += Time.fixedDeltaTime;

            // Waiting for the fixed update matches the fixedDeltaTime added to elapsedTime each
            // pass.
            yield return new WaitForFixedUpdate();
        }
    }

    private void Awake()
    {
        foreach (Light light in lights)
        {
            intensityStartValues.Add(light.intensity);
        }
    }
}
