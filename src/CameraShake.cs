/*
 * Shakes this object's local x and y. Each axis moves at speed toward a random target, then
 * reverses toward a new target on the other side, scaled by amplitude. After length seconds the
 * motion fades linearly to zero over fadeTime, while the component stays enabled. ActivateShake
 * restarts the shake with new parameters by toggling enabled, unless a higher-priority shake is
 * still running.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    public float xRange = 1f;
    public float yRange = 1f;
    public float amplitudeMulti;
    public float speed = 10f;
    public float amplitude = 1f;
    public float length = 2f;
    public float fadeTime = 1f;

    public float x;
    public float xTarget;
    private float xOffset;
    public float y;
    public float yTarget;
    private float yOffset;
    private float timeLapsed;

    [HideInInspector]
    public int priority; // 0 is lowest

    private void OnEnable() {
        timeLapsed = 0f;
        amplitudeMulti = 1f;
        // Non-positive amplitude or speed falls back to defaults, so both axes always start moving
        // in the positive direction.
        if (amplitude <= 0) amplitude = 1;
        if (speed <= 0) speed = 10;
        xOffset = speed;
        yOffset = speed;
        // Only y gets a fresh target here; x picks its next target when it first passes its old
        // xTarget.
        RandomY();
    }

    void Update () {
        timeLapsed += Time.deltaTime;
        if (timeLapsed > length) {
            // Example: with length 2 and fadeTime 1, the multiplier is 0.5 at 2.5 s and stays 0
            // from 3 s on.
            amplitudeMulti = (timeLapsed - length) / fadeTime;
            amplitudeMulti = 1f - Mathf.Clamp01(amplitudeMulti);
        }
        
        x += xOffset * Time.deltaTime;
        // On overshoot the axis snaps to the target, reverses, and picks a new target on the other
        // side.
        if((xOffset > 0f && x > xTarget) || (xOffset < 0f && x < xTarget)) {
            x = xTarget;
            xOffset *= -1;
            RandomX();
        }

        y += yOffset * Time.deltaTime;
        if ((yOffset > 0f && y > yTarget) || (yOffset < 0f && y < yTarget)) {
            y = yTarget;
            yOffset *= -1;
            RandomY();
        }

        Vector3 v = transform.localPosition;
        // x and y are overwritten outright rather than added, while z keeps its current value.
        v.x = x * amplitude * amplitudeMulti;
        v.y = y * amplitude * amplitudeMulti;
        transform.localPosition = v;
    }

    public void ActivateShake(float cameraShakeLength, float cameraShakeLengthFade, float cameraShakeAmplitude, float cameraShakeSpeed, int cameraShakePriority) {
        // The call is ignored only while a shake with a higher priority number is enabled and
        // still within length + fadeTime; equal or lower priority is replaced.
        if (enabled && priority > cameraShakePriority && timeLapsed < length + fadeTime) return;
                
        priority = cameraShakePriority;
        // Disabling and re-enabling forces OnEnable to reset the elapsed time and the multiplier
        // for the new shake.
        enabled = false;

        length = cameraShakeLength;
        fadeTime = cameraShakeLengthFade;
        amplitude = cameraShakeAmplitude;
        speed = cameraShakeSpeed;

        enabled = true;
    }

    /// <summary>
    /// Starts the fade now by cutting length to the elapsed time; it has no effect once the fade
    /// has already begun.
    /// </summary>
    public void ImmediateFade(float fadeDuration) {
        if (timeLapsed >= length) return;
        length = timeLapsed;
        fadeTime = fadeDuration;
    }

    void RandomX() {
        // The target is picked between 10% and 100% of the range. The sign is read after reversal,
        // so the target lies in the new direction of travel.
        xTarget = UnityEngine.Random.Range(xRange * .1f, xRange) * Mathf.Sign(xOffset);
    }

    void RandomY() {
        yTarget = UnityEngine.Random.Range(yRange * .1f, yRange) * Mathf.Sign(yOffset);
    }
}
