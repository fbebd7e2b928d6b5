/*
 * Asset holding one sound event's clips and playback settings, which the MyEventController play
 * methods read.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Events/Audio/Audio Data")]
public class MyAudioEventData : ScriptableObject
{
    public AudioClip[] audioClips;
    public AudioClip[] productionAudioClips;
    public bool useProduction;
    public AudioSpatialType spatialType;
    public float volume;
    public float pitch;
    public float rolloffDistance;
    public AudioMixerType audioMixerType = AudioMixerType.Sfx;

    public virtual AudioClip[] GetAudioClips()
    {
        // useProduction switches the whole clip set and never mixes the two arrays.
        return useProduction ? productionAudioClips : audioClips;
    }
}
