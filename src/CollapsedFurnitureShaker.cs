/*
 * Shakes a set of objects each time the component is enabled, then eases them back to the local
 * poses recorded in Awake. The coroutine first jitters each rotation between random targets around
 * its rest rotation while sliding toward rest plus positionOffset, then blends back and snaps
 * exactly to rest. The cached arrays are indexed in step with objectsToShake, so the list must not
 * change after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollapsedFurnitureShaker : MonoBehaviour
{
    public List<GameObject> objectsToShake;
    public float shakeDuration;
    public Vector3 positionOffset;
    public float positionLerpDuration;
    public float endLerpDuration;
    public float shakeRate = 0.07f;
    public float shakeStrength;

    /// <summary>
    /// Rest poses are filled once in Awake, before any OnEnable, and serve as the base for every
    /// random target and the final snap.
    /// </summary>
    private Vector3[] objectsToShakeStartPositions;
    private Quaternion[] objectsToShakeStartRotations;
    private Coroutine shakeCoroutine;

    private void Awake()
    {
        this.objectsToShakeStartPositions = new Vector3[this.objectsToShake.Count];
        this.objectsToShakeStartRotations = new Quaternion[this.objectsToShake.Count];

        for (int i = 0; i < this.objectsToShake.Count; i++)
        {
            this.objectsToShakeStartPositions[i] = this.objectsToShake[i].transform.localPosition;
            this.objectsToShakeStartRotations[i] = this.objectsToShake[i].transform.localRotation;
        }
    }

    private void OnEnable()
    {
        // Stops a shake that is still running, so re-enabling starts a fresh one instead of
        // leaving two coroutines driving the same transforms.
        if (this.shakeCoroutine != null)
        {
            this.StopCoroutine(this.shakeCoroutine);
        }

        this.shakeCoroutine = this.StartCoroutine(this.ShakeCo());
    }

    private IEnumerator ShakeCo()
    {
        var positionElapsedTimer = 0f;

        var duration = this.shakeDuration;
        var shakeTimer = this.shakeRate;

        var objectsToShakeSourceRotations = new Quaternion[this.objectsToShake.Count];
        var objectsToShakeTargetRotations = new Quaternion[this.objectsToShake.Count];

        for (int i = 0; i < this.objectsToShake.Count; i++)
        {
            objectsToShakeTargetRotations[i] = this.objectsToShakeStartRotations[i] * Quaternion.Euler(Random.insideUnitSphere * this.shakeStrength);
        }

        while (duration >= 0f)
        {
            shakeTimer -= Time.deltaTime;

            // When shakeTimer runs out, each object's last target becomes its new source and a
            // fresh random target is drawn, so the motion chains from one random tilt to the next.
            var retarget = shakeTimer <= 0f;
            if (retarget)
            {
                shakeTimer = this.shakeRate;
            }

            for (int i = 0; i < this.objectsToShake.Count; i++)
            {
                if (retarget)
                {
                    objectsToShakeSourceRotations[i] = objectsToShakeTargetRotations[i];
                    objectsToShakeTargetRotations[i] = this.objectsToShakeStartRotations[i] * Quaternion.Euler(Random.insideUnitSphere * this.shakeStrength);
                }

                // Vector3.Lerp clamps its factor, so an object reaches rest plus positionOffset
                // after positionLerpDuration and stays there for the rest of the shake.
                this.objectsToShake[i].transform.localPosition = Vector3.Lerp(this.objectsToShakeStartPositions[i], this.objectsToShakeStartPositions[i] + this.positionOffset, positionElapsedTimer / this.positionLerpDuration);
                // shakeTimer / shakeRate falls from 1 toward 0 between retargets, and because the
                // target is passed first, the rotation moves from source toward target.
                this.objectsToShake[i].transform.localRotation = Quaternion.Lerp(objectsToShakeTargetRotations[i], objectsToShakeSourceRotations[i], shakeTimer / this.shakeRate);
            }

            positionElapsedTimer += Time.fixedDeltaTime;
            duration -= Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        // Captures the poses the shake left behind, so the ease-out starts from them without a
        // jump.
        var positions = new Vector3[this.objectsToShake.Count];
        var rotations = new Quaternion[this.objectsToShake.Count];

        for (int i = 0; i < this.objectsToShake.Count; i++)
        {
            positions[i] = this.objectsToShake[i].transform.localPosition;
            rotations[i] = this.objectsToShake[i].transform.localRotation;
        }

        var elapsed = 0f;

        while (elapsed <= this.endLerpDuration)
        {
            for (int i = 0; i < this.objectsToShake.Count; i++)
            {
                this.objectsToShake[i].transform.localPosition = Vector3.Lerp(positions[i], this.objectsToShakeStartPositions[i], elapsed / this.endLerpDuration);
                this.objectsToShake[i].transform.localRotation = Quaternion.Lerp(rotations[i], this.objectsToShakeStartRotations[i], elapsed / this.endLerpDuration);
            }

            elapsed += Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        // The last ease step can stop short of a factor of 1, so the poses are set exactly to rest
        // here.
        for (int i = 0; i < this.objectsToShake.Count; i++)
        {
            this.objectsToShake[i].transform.localPosition = this.objectsToShakeStartPositions[i];
            this.objectsToShake[i].transform.localRotation = this.objectsToShakeStartRotations[i];
        }
    }
}
