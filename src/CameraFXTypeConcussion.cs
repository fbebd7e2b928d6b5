/*
 * Each time the object is enabled, turns resistance (0 to 1) into concussion strength, blur, hold
 * and fade times, sound volume and mixer levels, pushes them onto components, and then activates
 * concussionCam. Each value is Lerp(range.max, range.min, resistance), so no resistance gives the
 * max and full resistance gives the min.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
public class CameraFXTypeConcussion : CameraFXType
{
    public GameObject concussionCam;
    private Concussion concussionFx;
    private SonicConcussionFade concussionFade;
    private BlurFade blurFade;
    public MyAudioEventData audio;
    public TriggerAudioMixerFade mixerFadeSfx;

    private float intensity = 2f;
    public FloatRange intensityRange = new FloatRange(1f, 2f);

    public FloatRange blurRange = new FloatRange(0.3f, 3f);

    private float duration = 3f;
    public FloatRange durationRange = new FloatRange(0.5f, 3f);

    private float fadeDuration = 2f;
    public FloatRange fadeDurationRange = new FloatRange(1f, 2f);

    private AudioSource audioSource;
    public FloatRange audioVolumeRange = new FloatRange(0.05f, 0.1f);

    public FloatRange mixerVolumeRange = new FloatRange(-25f, -40f);

    [Range(0f, 1f)]
    public float resistance;

    private void Awake()
    {
        // Cached here; OnEnable relies on these references.
        concussionFx = concussionCam.GetComponent<Concussion>();
        concussionFade = concussionCam.GetComponent<SonicConcussionFade>();
        blurFade = concussionCam.GetComponent<BlurFade>();
    }

    private void OnEnable()
    {
        // For example, resistance 0.5 gives a duration of 1.75 and a fadeDuration of 1.5.
        duration = Mathf.Lerp(durationRange.max, durationRange.min, resistance);
        fadeDuration = Mathf.Lerp(fadeDurationRange.max, fadeDurationRange.min, resistance);

        concussionFade.fadeRemainTime = duration;
        concussionFade.fadeOutTime = fadeDuration;

        // Blur fades across the whole hold plus fade: 3.25 seconds in the example above.
        blurFade.fadeOutTime = duration + fadeDuration;

        concussionCam.GetComponent<BlurFade>().blurSize.max = Mathf.Lerp(blurRange.max, blurRange.min, resistance);

        intensity = Mathf.Lerp(intensityRange.max, intensityRange.min, resistance);
        concussionFx.intensity = intensity;

        concussionCam.SetActive(true);

        // Stops the previous sound so that re-enabling does not stack two concussion sounds.
        if (audioSource != null && audioSource.isPlaying)
            audioSource.Stop();
        audioSource = MyEventController.PlayAudioEvent(audio, transform.position);
        // Scales the event's own volume rather than replacing it: by 0.1 at resistance 0 and 0.05
        // at 1.
        audioSource.volume *= Mathf.Lerp(audioVolumeRange.max, audioVolumeRange.min, resistance);

        // Only with some resistance does the sound fade out early. With a total of 3.25, the fade
        // starts at about 1.6 seconds and runs for 3.25 seconds.
        if (resistance > 0f)
        {
            var totalDuration = fadeDuration + duration;
            this.ExecuteAfter(totalDuration * 0.5f, () =>
            {
                audioSource.Fade(totalDuration, audioSource.volume, 0f);
            });
        }

        // Only mixerFadeSfx gets the target level, but every TriggerAudioMixerFade on this object
        // gets the fade-out time.
        mixerFadeSfx.fadeRange.max = Mathf.Lerp(mixerVolumeRange.max, mixerVolumeRange.min, resistance);
        foreach (var mixerFade in GetComponents<TriggerAudioMixerFade>())
        {
            mixerFade.fadeOutTime = duration + fadeDuration;
        }
    }
}
