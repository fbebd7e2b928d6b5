/*
 * Starts, fades and stops looping engine and reverse sounds, keeping each loop's AudioSource so a
 * later call can stop or fade it; one-shot sounds go straight to MyEventController.
 */
using UnityEngine;

public class VanAnimationEvents : MonoBehaviour {
    public MyAudioEventData engineSound;
    public MyAudioEventData engineSwitchOffSound;
    public MyAudioEventData reverseSound;
    private AudioSource reverseAudio;
    private AudioSource drivingAudio;

    /// <summary>
    /// Stops any running engine loop first so repeated calls never leave two loops from this
    /// component playing.
    /// </summary>
    public void PlayDrivingSound() {
        if (drivingAudio != null) {
            drivingAudio.Stop();
        }

        drivingAudio = MyEventController.PlayAudioEventLooped(engineSound, Vector3.zero);
    }

    /// <summary>
    /// Fades from the current volume to the given one; does nothing before PlayDrivingSound has
    /// run.
    /// </summary>
    public void FadeDrivingSoundOut(float volume) {
        if (drivingAudio != null) {
            drivingAudio.Fade(0.5f, drivingAudio.volume, volume);
        }
    }

    public void StopDrivingSound() {
        if (drivingAudio != null) {
            drivingAudio.Stop();
        }

        // The switch-off sound plays even when no engine loop was running.
        MyEventController.PlayAudioEvent(engineSwitchOffSound, Vector3.zero);
    }

    public void PlayReverseSound() {
        if (reverseAudio != null) {
            reverseAudio.Stop();
        }

        reverseAudio = MyEventController.PlayAudioEventLooped(reverseSound, Vector3.zero);
    }

    public void StopReverseSound() {
        if (reverseAudio != null) {
            reverseAudio.Stop();
        }
    }

    public void PlaySound(MyAudioEventData audioEvent) {
        MyEventController.PlayAudioEvent(audioEvent, Vector3.zero);
    }
}
