/*
 * Serializable footstep data: surface info stats plus audio events, spawn events and a
 * looped-audio flag.
 */
using UnityEngine;

[System.Serializable]
public class MyFootstepEventData {
    public SurfaceInfoStats surfaceInfoStats;
    public bool loopedAudio;
    public System.Collections.Generic.List<MyAudioEventData> audioEvents;
    public System.Collections.Generic.List<MySpawnEventData> spawnEvents;
}
