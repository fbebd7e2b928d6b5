/*
 * Returns one audio clip per call, picked via RandomElement from the production or regular clip
 * set, excluding the index returned by the previous call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Events/Audio/Special Audio Data")]
public class MySpecialAudioEventData : MyAudioEventData {
    public bool useSamePlaybackTime;

    /// <summary>
    /// Starts at -1, which matches no index, so the first call can pick any clip.
    /// </summary>
    private int currentPlayingIndex = -1;
    public override AudioClip[] GetAudioClips() {
        var audioClips = useProduction ? productionAudioClips : this.audioClips;

        var allClips = new List<int>();
        for (int i = 0; i < audioClips.Length; i++) {
            allClips.Add(i);
        }
        // For example, with three clips and index 1 returned last time, only 0 and 2 remain as
        // candidates.
        allClips.RemoveAll(x => x == currentPlayingIndex);
        var index = allClips.RandomElement();
        currentPlayingIndex = index;
        return new AudioClip[] { audioClips[index] };
    }
}
