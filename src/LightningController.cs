/*
 * Starts looping rain audio at Awake, then at random intervals flashes this Light one to three
 * times and plays thunder shortly afterwards. Update schedules each strike, and the flash sequence
 * runs as a coroutine on GameController.
 */
using System.Collections;
using UnityEngine;

public class LightningController : MonoBehaviour
{
    [SerializeField] private MyAudioEventData rainAudioEvent = null;
    [SerializeField] private MyAudioEventData thunderAudioEvent = null;
    private float strikeTimer = 0f;
    private Light myLight = null;

    private void Awake()
    {
        myLight = GetComponent<Light>();
        MyEventController.PlayAudioEventLooped(rainAudioEvent, transform.position);
        // Integer Random.Range excludes the maximum, so each strike comes 6 to 14 whole seconds
        // after the previous one was scheduled.
        strikeTimer = Time.time + Random.Range(6, 15);
    }

    private void Update()
    {
        if (strikeTimer < Time.time)
        {
            strikeTimer = Time.time + Random.Range(6, 15);
            // A full sequence lasts at most about 4.2 s (three flashes of up to 0.4 s each, plus
            // up to 3 s before thunder), which is under the 6 s minimum interval.
            Singleton<GameController>.instance.StartCoroutine(FlickerLightCo());
        }
    }

    private IEnumerator FlickerLightCo()
    {
        Debug.Log("flicker light");
        for (int x = 0; x < Random.Range(1, 4); x++)
        {
            myLight.intensity = Random.Range(3f, 8f);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
            myLight.intensity = 0f;
            yield return new WaitForSeconds(Random.Range(0.025f, 0.1f));
        }
        yield return new WaitForSeconds(Random.Range(0.5f, 3f));
        // Thunder follows the last flash after 0.5 to 3 s, and the light stays at zero intensity.
        MyEventController.PlayAudioEvent(thunderAudioEvent, transform.position);
        myLight.intensity = 0f;
    }
}
