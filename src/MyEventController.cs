/*
 * Plays sound events and spawns prefabs for components that derive from this class. The static
 * PlayAudioEvent and PlayAudioEventLooped overloads read a MyAudioEventData, pick a clip at random
 * or by index, and hand it to the SoundController singleton as a 2D or 3D sound. The Transform
 * overloads then start a coroutine on SoundController that keeps the source on a target. Looped
 * sources started during a mission are collected in a shared static list. ExecuteEventData plays
 * an event data's sounds at this object, then instantiates its spawn prefabs, either parented to
 * an attach point or detached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Base to all event controllers.
/// They take in data objects that contain things to play and spawn
/// and then they do those things conveniently.
/// </summary>
public abstract class MyEventController : MonoBehaviour
{
    /// <summary>
    /// Holds all looping sources that were started while in a mission.
    /// </summary>
    public static List<AudioSource> LoopedSourcesInMission = new List<AudioSource>();
    
    /// <summary>
    /// Interface for prefab function to play an event
    /// </summary>
    public abstract void PlayEvent(AnimationEvent animationEvent);

    /// <summary>
    /// Plays the sound at targetTransform's current position, then keeps the source on the target.
    /// targetTransform must not be null, because its position is read before anything plays.
    /// </summary>
    public static AudioSource PlayAudioEvent(MyAudioEventData audioEventData, Transform targetTransform)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        var source = PlayAudioEvent(audioEventData, targetTransform.position);
        
        // The coroutine runs on the SoundController instance, so it keeps running after the
        // caller's object is destroyed; Unity ties a coroutine to the MonoBehaviour that started
        // it.
        Singleton<SoundController>.instance.StartCoroutine(FollowTargetTransformCo(source, targetTransform));
        
        return source;
    }
    
    /// <summary>
    /// Moves the source to the target once per physics step until the target is destroyed, the
    /// source stops, or the source starts playing another clip.
    /// </summary>
    private static IEnumerator FollowTargetTransformCo(AudioSource source, Transform targetTransform)
    {
        // saving the clip here
        var clip = source.clip;
        // Comparing against the clip saved at the start ends the loop if the same AudioSource is
        // given a different clip, so a reused source is not dragged toward this target. Unity's
        // overloaded == makes a destroyed target compare equal to null.
        while (targetTransform != null && source.isPlaying && source.clip == clip)
        {
            source.transform.position = targetTransform.position;
            
            // WaitForFixedUpdate resumes after the next physics step. With a 0.02 s fixed
            // timestep, the position is refreshed 50 times a second.
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// The default position is Vector3.zero, which 2D sounds ignore.
    /// </summary>
    public static AudioSource PlayAudioEvent(MyAudioEventData audioEventData, Vector3 position = default)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        // For 3D data, a position exactly equal to (0,0,0) is treated as not supplied and only
        // logged. The sound still plays there, and a sound really placed at the world origin
        // triggers the same warning.
        if (audioEventData.spatialType == AudioSpatialType.ThreeD)
        {
            if (position.Equals(default(Vector3)))
            {
                Debug.LogWarning("Three D sound " + audioEventData.name + " didn't have positional data, follow debug log functions and put position in the play call");
            }
        }

        AudioSource source = null;

        // GetAudioClips returns the production or the regular array, depending on useProduction.
        // The chosen array must hold at least one clip, or the index below has nothing to point
        // at.
        var audioEventDataClips = audioEventData.GetAudioClips();
        
        if (audioEventData.spatialType == AudioSpatialType.TwoD)
        {
            // Random.Range with int arguments excludes the maximum. With three clips the index is
            // 0, 1 or 2, each equally likely.
            source = Singleton<SoundController>.instance.Play2D(audioEventDataClips[Random.Range(0, audioEventDataClips.Length)], audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType);
        }
        else if (audioEventData.spatialType == AudioSpatialType.ThreeD)
        {
            // The false argument is the loop flag, which the looped overloads set to true.
            // rolloffDistance is passed only for 3D sounds.
            source = Singleton<SoundController>.instance.Play3D(audioEventDataClips[Random.Range(0, audioEventDataClips.Length)], position, audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType, false, audioEventData.rolloffDistance);
        }

        // A spatial type other than TwoD or ThreeD leaves source null, so nothing plays.
        return source;
    }
    
    /// <summary>
    /// Plays the clip at a fixed index instead of a random one. index must lie within
    /// GetAudioClips(), whose length can differ between the production and regular arrays. Unlike
    /// the random overload, this one logs no warning for a missing 3D position.
    /// </summary>
    public static AudioSource PlayAudioEvent(MyAudioEventData audioEventData, int index, Vector3 position = default)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        AudioSource source = null;

        if (audioEventData.spatialType == AudioSpatialType.TwoD)
        {
            source = Singleton<SoundController>.instance.Play2D(audioEventData.GetAudioClips()[index], audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType);
        }
        else if (audioEventData.spatialType == AudioSpatialType.ThreeD)
        {
            source = Singleton<SoundController>.instance.Play3D(audioEventData.GetAudioClips()[index], position, audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType, false, audioEventData.rolloffDistance);
        }

        return source;
    }

    /// <summary>
    /// Works like the random-clip overload, but volume and pitch come from the arguments instead of
    /// the asset. The mixer type and rolloff still come from the asset, and no missing-position
    /// warning is logged.
    /// </summary>
    public static AudioSource PlayAudioEvent(MyAudioEventData audioEventData, float volume, float pitch, Vector3 position = default)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        AudioSource source = null;

        var audioEventDataClips = audioEventData.GetAudioClips();
        
        if (audioEventData.spatialType == AudioSpatialType.TwoD)
        {
            source = Singleton<SoundController>.instance.Play2D(audioEventDataClips[Random.Range(0, audioEventDataClips.Length)], volume, pitch, audioEventData.audioMixerType);
        }
        else if (audioEventData.spatialType == AudioSpatialType.ThreeD)
        {
            source = Singleton<SoundController>.instance.Play3D(audioEventDataClips[Random.Range(0, audioEventDataClips.Length)], position, volume, pitch, audioEventData.audioMixerType, false, audioEventData.rolloffDistance);
        }

        return source;
    }

    /// <summary>
    /// A looped source keeps isPlaying true, so the follow coroutine ends only when the target is
    /// destroyed or the source's clip changes.
    /// </summary>
    public static AudioSource PlayAudioEventLooped(MyAudioEventData audioEventData, Transform targetTransform)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        // The position overload called here adds the source to the mission list, so no tracking is
        // needed in this method.
        var source = PlayAudioEventLooped(audioEventData, targetTransform.position);
        
        Singleton<SoundController>.instance.StartCoroutine(FollowTargetTransformCo(source, targetTransform));
        
        return source;
    }

    /// <summary>
    /// Index variant of the method above; following and mission tracking work the same way.
    /// </summary>
    public static AudioSource PlayAudioEventLooped(MyAudioEventData audioEventData, int index, Transform targetTransform)
    {
        if (audioEventData == null)
        {
            return null;
        }

        var source = PlayAudioEventLooped(audioEventData, index, targetTransform.position);
        
        Singleton<SoundController>.instance.StartCoroutine(FollowTargetTransformCo(source, targetTransform));

        return source;
    }
    
    /// <summary>
    /// Plays audio event looped; while in a mission the source is tracked in LoopedSourcesInMission.
    /// Make sure audio event data is done to loop.
    /// </summary>
    public static AudioSource PlayAudioEventLooped(MyAudioEventData audioEventData, Vector3 position = default)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        AudioSource source = null;

        var audioEventDataClips = audioEventData.GetAudioClips();
        
        if (audioEventData.spatialType == AudioSpatialType.TwoD)
        {
            // The trailing true is the loop flag that the one-shot overloads pass as false or
            // leave out.
            source = Singleton<SoundController>.instance.Play2D(audioEventDataClips[Random.Range(0, audioEventDataClips.Length)], audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType, true);
        }
        else if (audioEventData.spatialType == AudioSpatialType.ThreeD)
        {
            source = Singleton<SoundController>.instance.Play3D(audioEventDataClips[Random.Range(0, audioEventDataClips.Length)], position, audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType, true, audioEventData.rolloffDistance);
        }

        // IsInMission is checked only at start time. A source started before a mission is never
        // added later, and one started during a mission stays listed until other code removes it.
        if (MainMenuController.IsInMission())
        {
            LoopedSourcesInMission.Add(source);
        }
        
        return source;
    }
    /// <summary>
    /// Plays audio event looped; while in a mission the source is tracked in LoopedSourcesInMission.
    /// Make sure audio event data is done to loop.
    /// </summary>
    public static AudioSource PlayAudioEventLooped(MyAudioEventData audioEventData, int index, Vector3 position = default)
    {
        if (audioEventData == null)
        {
            return null;
        }
        
        AudioSource source = null;

        if (audioEventData.spatialType == AudioSpatialType.TwoD)
        {
            source = Singleton<SoundController>.instance.Play2D(audioEventData.GetAudioClips()[index], audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType, true);
        }
        else if (audioEventData.spatialType == AudioSpatialType.ThreeD)
        {
            source = Singleton<SoundController>.instance.Play3D(audioEventData.GetAudioClips()[index], position, audioEventData.volume, audioEventData.pitch, audioEventData.audioMixerType, true, audioEventData.rolloffDistance);
        }

        // Same start-time mission check as the random-clip looped overload.
        if (MainMenuController.IsInMission())
        {
            LoopedSourcesInMission.Add(source);
        }
        
        return source;
    }

    /// <summary>
    /// Empty by default, so a derived class that does not override it ignores MyEvent triggers.
    /// </summary>
    public virtual void PlayEvent(MyEvent ae)
    {
    }

    /// <summary>
    /// Plays each audio event at this object's position as it is now, without following it, and
    /// then spawns each spawn event in list order. A null audio entry is skipped by
    /// PlayAudioEvent's null check.
    /// </summary>
    protected void ExecuteEventData(MyEventData eventData)
    {
        foreach (var audioEvent in eventData.audioEvents)
        {
            PlayAudioEvent(audioEvent, transform.position);
        }

        foreach (var spawnEvent in eventData.spawnEvents)
        {
            CreateSpawningEvent(spawnEvent);
        }
    }

    /// <summary>
    /// Instantiates spawningEvent.prefab at the attach point's position and rotation, then either
    /// parents it there or hands it to LocalSettings.
    /// </summary>
    public void CreateSpawningEvent(MySpawnEventData spawningEvent)
    {
        // An empty attacherName means spawn on this object itself. If the name is not found, the
        // method falls back to this object.
        GameObject toBeAttachedTo = gameObject;
        if (spawningEvent.attacherName.Length > 0)
        {
            var attacher = transform.FindByName(spawningEvent.attacherName);
            toBeAttachedTo = attacher != null ? attacher.gameObject : null;
        }
        if (toBeAttachedTo == null)
        {
            toBeAttachedTo = gameObject;
        }

        var tr = toBeAttachedTo.transform;
        // The clone starts at the attach point's world position and rotation.
        var obj = Instantiate(spawningEvent.prefab, tr.position, tr.rotation);

        if (spawningEvent.detachOnSpawn)
        {
            // Detached spawns are not parented; their transform goes to PutObjectInGarbage
            // instead, so they do not move with the attach point.
            Singleton<LocalSettings>.instance.PutObjectInGarbage(obj.transform);
        }
        else
        {
            // SetParent keeps the world pose by default, so the clone ends up at local position
            // zero with identity rotation under tr, and moves with it from then on.
            obj.transform.SetParent(tr);
        }
    }
}
