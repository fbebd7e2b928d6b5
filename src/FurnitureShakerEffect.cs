/*
 * Jitters its GameObject's rotation every physics step for a set time, then restores the local
 * rotation saved in Shake and removes only this component. A painting turns about its local
 * forward axis by up to ±strength degrees a step, and any other object gets a random Euler
 * rotation with each axis within ±strength.
 */
using System.Collections;
using UnityEngine;

public class FurnitureShakerEffect : MonoBehaviour
{
    private Vector3 localEulerAngles;

    public void Shake(bool isPainting, float strength, float duration, MyAudioEventData audioSound)
    {
        localEulerAngles = transform.localEulerAngles;
        StartCoroutine(ShakeCo(isPainting, strength, duration, audioSound));
    }


    IEnumerator ShakeCo(bool isPainting, float strength, float duration, MyAudioEventData audioSound)
    {
        if (audioSound != null)
            MyEventController.PlayAudioEvent(audioSound, transform.position);

        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            if (isPainting)
                transform.Rotate(Vector3.forward, Random.Range(-1f, 1f) * strength, Space.Self);
            else
                transform.Rotate(Random.insideUnitSphere * strength, Space.Self);

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        transform.localEulerAngles = localEulerAngles;
        Destroy(this);
    }
}
