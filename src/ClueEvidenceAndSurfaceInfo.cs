/*
 * Serializable data for a surface event: the audio to play and the prefabs to spawn with their
 * placement flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PrefabSpawnData
{
	public GameObject prefab;
	public bool attachToColliderObj;
	public bool zeroOutXZ;
	public bool useDirection;
}

[Serializable]
public class SurfaceInfoEventData
{
	public SurfaceInfoEvents surfaceInfoEvent;
	public List<MyAudioEventData> audioEvents;
	public List<PrefabSpawnData> spawnData;

	public void PlayAudioEvents(Vector3 position, float volumeMulti = 1f)
	{
		if (audioEvents != null)
		{
			foreach (MyAudioEventData audioEvent in audioEvents)
			{
				// Each event keeps its own pitch, and its volume is scaled by volumeMulti; for
				// example, 0.8 with 0.5 plays at 0.4.
				MyEventController.PlayAudioEvent(audioEvent, audioEvent.volume * volumeMulti, audioEvent.pitch, position);
			}
		}
	}
}
