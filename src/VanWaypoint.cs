/*
 * Applies one waypoint's side effects when Execute is called: an optional one-shot sound, starting
 * or stopping looped reverse and driving sounds, fading the driving sound, and turning the van's
 * front wheels. The audio sources and wheel coroutine are static, so all waypoints share them and
 * a later waypoint can stop or fade a loop an earlier one started. The wheel turn runs on the
 * GameController singleton, so disabling this waypoint does not stop it.
 */
using System.Collections;
using UnityEngine;

public class VanWaypoint : MonoBehaviour {
    public bool moveTowards;
    public float movespeed;
    public bool slerp;
    public float duration;
    public bool playDrivingSound;
    public MyAudioEventData drivingSound;
    public bool fadeDrivingSoundOut;
    public bool stopDrivingSound;
    public bool playReverseSound;
    public MyAudioEventData reverseSound;
    public bool stopReverseSound;
    public MyAudioEventData randomSound;

    public bool rotateWheels;
    public float wheelTargetAngle;

    /// <summary>
    /// Shared by all waypoints; each holds the latest looping source started by any of them.
    /// </summary>
    private static AudioSource reverseAudio;
    private static AudioSource drivingAudio;

    private static Coroutine wheelRotateCoroutine;

    public void Execute() {
        // Flags run in a fixed order, so a waypoint with both play and stop set for one loop
        // starts it and stops it at once.
        if (randomSound) {
            MyEventController.PlayAudioEvent(randomSound, Vector3.zero);
        }

        if (playReverseSound) {
            // Stops any loop started earlier before storing the new source.
            if (reverseAudio != null) {
                reverseAudio.Stop();
            }
            reverseAudio = MyEventController.PlayAudioEventLooped(reverseSound, Vector3.zero);
        }

        if (stopReverseSound) {
            if (reverseAudio != null) {
                reverseAudio.Stop();
            }
        }

        if (playDrivingSound) {
            if (drivingAudio != null) {
                drivingAudio.Stop();
            }
            drivingAudio = MyEventController.PlayAudioEventLooped(drivingSound, Vector3.zero);
        }

        // Fades the shared driving loop to a volume of 0.15; no effect if none was started.
        if (fadeDrivingSoundOut) {
            if (drivingAudio != null) {
                drivingAudio.Fade(0.5f, drivingAudio.volume, 0.15f);
            }
        }

        if (stopDrivingSound) {
            if (drivingAudio != null) {
                drivingAudio.Stop();
            }
        }

        // A running wheel turn is stopped before a new one starts, so the latest waypoint's target
        // wins.
        if (rotateWheels) {
            if (wheelRotateCoroutine != null) {
                Singleton<GameController>.instance.StopCoroutine(wheelRotateCoroutine);
            }
            wheelRotateCoroutine = Singleton<GameController>.instance.StartCoroutine(MoveFrontWheelCo());
        }
    }

    /// <summary>
    /// Both wheels turn from the right wheel's starting yaw toward wheelTargetAngle over duration
    /// seconds, one fixed step each physics update; e.g. duration 1 with fixedDeltaTime 0.02 takes
    /// about 50 steps. LerpAngle takes the short way round, so 350 to 10 turns 20 degrees.
    /// </summary>
    private IEnumerator MoveFrontWheelCo() {
        var rFrontWheel = Singleton<TrunkInventoryController>.instance.rFrontWheel;
        var lFrontWheel = Singleton<TrunkInventoryController>.instance.lFrontWheel;

        var elapsedTime = 0f;
        var startAngle = rFrontWheel.transform.localEulerAngles.y;
        while (elapsedTime < duration) {
            rFrontWheel.transform.localEulerAngles = new Vector3(rFrontWheel.transform.localEulerAngles.x, Mathf.LerpAngle(startAngle, wheelTargetAngle, elapsedTime / duration), rFrontWheel.transform.localEulerAngles.z);
            lFrontWheel.transform.localEulerAngles = new Vector3(lFrontWheel.transform.localEulerAngles.x, Mathf.LerpAngle(startAngle, wheelTargetAngle, elapsedTime / duration), lFrontWheel.transform.localEulerAngles.z);

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Snaps both wheels to the exact target; this also covers a duration of zero or less,
        // where the loop never runs.
        rFrontWheel.transform.localEulerAngles = new Vector3(rFrontWheel.transform.localEulerAngles.x, wheelTargetAngle, rFrontWheel.transform.localEulerAngles.z);
        lFrontWheel.transform.localEulerAngles = new Vector3(lFrontWheel.transform.localEulerAngles.x, wheelTargetAngle, lFrontWheel.transform.localEulerAngles.z);
    }
}
