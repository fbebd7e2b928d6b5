/*
 * Drives one ambient insect's sound loop from a Start coroutine that never ends on its own. Each
 * pass waits a random noiseDelay, makes noise according to insectType, then hops to another spawn
 * point. Crickets play repeated chirps, and cicadas play one clip faded in and out. While the
 * player is inside, nothing plays but the same waits still pass, so the rhythm continues. Setup
 * must supply the spawn list before the loop first reaches the hop, which comes after at least one
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AmbientSoundInsectSpawner : MonoBehaviour {

    [System.Serializable]
    public enum AmbientSoundInsectType {
        Cricket, 
        Cicada
    }

    public AmbientSoundInsectType insectType;

    public FloatRange noiseDelay;
    public IntRange repeatRate;
    public MyAudioEventData noiseAudio;

    public float maxMoveDistance;

    private List<Vector3> spawnPositions;

    public void Setup(List<Vector3> spawnPositions) {
        this.spawnPositions = spawnPositions;
    }

    IEnumerator Start() {
        while(true) {

            yield return new WaitForSeconds(noiseDelay.GetRandom());

            if(insectType == AmbientSoundInsectType.Cricket) {
                int repeatCount = repeatRate.GetRandom();
                for(int i=0; i<repeatCount; ++i) {
                    if(!PlayerController.instance.IsPlayerInside()) {
                        AudioSource src = MyEventController.PlayAudioEvent(noiseAudio, transform.position);
                        // Each chirp waits its clip length plus between -0.25 and 0.5 s, so chirps
                        // can slightly overlap or leave a short gap.
                        yield return new WaitForSeconds(src.clip.length + Random.Range(-0.25f, 0.5f));
                    } else {
                        // Times the silent chirp by the first clip's length; First throws if
                        // noiseAudio has no clips.
                        yield return new WaitForSeconds(noiseAudio.GetAudioClips().First().length + Random.Range(-0.25f, 0.5f));
                    }
                }
            } else if(insectType == AmbientSoundInsectType.Cicada) {
                if(!PlayerController.instance.IsPlayerInside()) {
                    AudioSource src = MyEventController.PlayAudioEvent(noiseAudio, 0f, noiseAudio.pitch, transform.position);
                    src.Fade(0.5f, 0f, noiseAudio.volume);
                    // Holds the cicada until 5 to 1 s before its clip ends. A 12 s clip waits 7 to
                    // 11 s, and a 3 s clip waits 0 to 2 s because of the Max.
                    yield return new WaitForSeconds(Random.Range(Mathf.Max(0f, src.clip.length - 5f), src.clip.length - 1f));
                    src.Fade(0.5f, noiseAudio.volume, 0f);
                } else {
                    yield return new WaitForSeconds(Random.Range(Mathf.Max(0f, noiseAudio.GetAudioClips().First().length - 5f), noiseAudio.GetAudioClips().First().length - 1f));
                }
            }

            // Hops only to points strictly closer than maxMoveDistance, which can include the
            // current point; with none, the insect stays put.
            List<Vector3> positions = new List<Vector3>(spawnPositions);
            positions = positions.Where(x => Vector3.Distance(transform.position, x) < maxMoveDistance).ToList();
            if(positions.Count > 0) {
                transform.position = positions.RandomElement();
            }
        }
    }
}
