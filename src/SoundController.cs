/*
 * Drives the audio mixer and plays clips through pooled AudioSources. Mixer parameters are
 * addressed by an exposed name built from an AudioMixerType name plus a suffix, on the mixer of
 * the group listed for that type. Sounds reuse idle sources from per-clip pools that grow on
 * demand and never shrink. Music runs through a single current source: CrossFadeMusic starts a
 * coroutine that fades it out, remembers its position per clip name and fades in the new event,
 * while Update restarts or swaps special music events shortly before their clip ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Inspector pairing of a mixer type with its group; every type passed to the methods below needs
/// an entry, because a missing one leaves the lookup null.
/// </summary>
[Serializable]
public class AudioMixerGroupType
{
    public AudioMixerType audioMixerType;
    public AudioMixerGroup audioMixerGroup;
}

public class SoundController : Singleton<SoundController>
{
    [SerializeField] private List<AudioMixerGroupType> audioMixerGroupTypes;
    /// <summary>
    /// Default maximum distance for new 3D sources, and for Play3D when rolloffDistance is 0.
    /// </summary>
    [SerializeField] private float maxDistance;
    /// <summary>
    /// Custom rolloff curve given to every 3D source this controller creates.
    /// </summary>
    [SerializeField] private AnimationCurve audioRolloffCurve;

    /// <summary>
    /// Keyed by clip name for 2D sources and by clip name plus " (3D)" for 3D sources; each list
    /// holds every source ever created for that key.
    /// </summary>
    private Dictionary<string, List<AudioSource>> pool = new Dictionary<string, List<AudioSource>>();
    private AudioSource currentMusicSource;
    private MyAudioEventData currentMusicAudioEventData;
    /// <summary>
    /// Last position per clip name, recorded when a fade leaves that clip, so returning to it
    /// resumes there.
    /// </summary>
    private Dictionary<string, float> musicPlaybackTime = new Dictionary<string, float>();

    /// <summary>
    /// The single running crossfade; starting a new one stops this one first.
    /// </summary>
    private Coroutine fadingMusicCoroutine = null;

    /// <summary>
    /// Time.time before which Update will not act again on the current special music.
    /// </summary>
    private float specialAudioClipChangeTrackTimer = 0f;

    /// <summary>
    /// Writes the exposed parameter named after the type plus "Volume", such as
    /// "MasterMusicVolume"; the value passes straight through, so callers supply mixer units.
    /// </summary>
    public void SetAudioMixerVolume(AudioMixerType audioMixerType, float volume)
    {
        var audioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
        audioMixerGroup.audioMixer.SetFloat(audioMixerType.ToString() + "Volume", volume);

    }

    /// <summary>
    /// Maps a 0 to 1 setting linearly onto -80 to 0, with Lerp clamping outside that range: volume
    /// 0.5 gives -40, and a switched-off channel gives -80.
    /// </summary>
    public void SetMixerVolumesFromSettings()
    {
        SetAudioMixerVolume(AudioMixerType.MasterMusic,
            Mathf.Lerp(-80, 0, Singleton<LocalSettings>.instance.localSettingsData.musicOn ?
            Singleton<LocalSettings>.instance.localSettingsData.musicVolume : 0));

        SetAudioMixerVolume(AudioMixerType.MasterSfx,
            Mathf.Lerp(-80, 0, Singleton<LocalSettings>.instance.localSettingsData.soundOn ?
            Singleton<LocalSettings>.instance.localSettingsData.soundVolume : 0));
    }

    /// <summary>
    /// Reads the same "&lt;type&gt;Volume" parameter that SetAudioMixerVolume writes.
    /// </summary>
    public float GetAudioMixerVolume(AudioMixerType audioMixerType)
    {
        var audioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
        var volume = 0f;
        audioMixerGroup.audioMixer.GetFloat(audioMixerType.ToString() + "Volume", out volume);
        return volume;
    }

    /// <summary>
    /// ItemType.Gun uses the GunAttachment group and every other item type the LongGunAttachment
    /// group; a suppressor sets that group's "Compressor" parameter to -30, any other barrel to 0.
    /// </summary>
    public void SetGunAttachmentMixerEffects(ItemType gunItemType, GunBarrelType gunBarrelType)
    {
        var audioMixerType = gunItemType == ItemType.Gun ? AudioMixerType.GunAttachment : AudioMixerType.LongGunAttachment;
        var audioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;

        if (gunBarrelType == GunBarrelType.Suppressor)
        {
            audioMixerGroup.audioMixer.SetFloat(audioMixerType.ToString() + "Compressor", -30);
        }
        else
        {
            audioMixerGroup.audioMixer.SetFloat(audioMixerType.ToString() + "Compressor", 0);
        }
    }

    /// <summary>
    /// Only the Sfx type is listed, so this writes "SfxSFXReverb": the indoor reverb level from
    /// GameSettings when inside, -10000 otherwise.
    /// </summary>
    public void SetGunTailMixerEffects(bool isInside)
    {
        var audioMixerTypes = new List<AudioMixerType> { AudioMixerType.Sfx };

        foreach (var audioMixerType in audioMixerTypes)
        {
            var audioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            audioMixerGroup.audioMixer.SetFloat(audioMixerType.ToString() + "SFXReverb", isInside ? Singleton<GameSettings>.instance.GunIndoorReverbRoomLevel : -10000f);
        }
    }

    /// <summary>
    /// Returns the first matching entry, or null when the type has none.
    /// </summary>
    private AudioMixerGroupType GetAudioMixerGroupType(AudioMixerType audioMixerType)
    {
        return audioMixerGroupTypes.FirstOrDefault(x => x.audioMixerType == audioMixerType);
    }

    /// <summary>
    /// The running fade is stopped wherever it is before the new one starts.
    /// </summary>
    public void CrossFadeMusic(MyAudioEventData audioEventData, float duration, float middleDuration = 0f, float forcedPlaybackPosition = 0f)
    {
        // Return if we want to cross fade to the same  music event
        if (currentMusicSource != null &&
            currentMusicAudioEventData == audioEventData)
        {
            return;
        }

        if (fadingMusicCoroutine != null)
        {
            StopCoroutine(fadingMusicCoroutine);
        }

        fadingMusicCoroutine = StartCoroutine(CrossFadeMusicCo(audioEventData, duration, middleDuration, false, forcedPlaybackPosition));
    }

    /// <summary>
    /// With a current source, it saves that source's position, fades it out over duration, waits
    /// middleDuration, then starts the new event at volume 0 and fades it up to the event's volume
    /// over duration. With duration 2 and middleDuration 1, the two tracks overlap for one second.
    /// Without a current source the new event starts at once with no fade.
    /// </summary>
    private IEnumerator CrossFadeMusicCo(MyAudioEventData audioEventData, float duration, float middleDuration, bool ignoreLastPlaybackTime = false, float forcedPlaybackPosition = 0f)
    {
        if (currentMusicSource != null)
        {
            if (!ignoreLastPlaybackTime)
            {
                musicPlaybackTime[currentMusicSource.clip.name] = currentMusicSource.time;
            }

            currentMusicSource.Fade(duration, currentMusicSource.volume, 0);

            yield return new WaitForSeconds(middleDuration);

            currentMusicSource = MyEventController.PlayAudioEventLooped(audioEventData, new Vector3());
            // Priority 0 is the highest AudioSource priority, ranking music above effects, which
            // are played at 10.
            currentMusicSource.priority = 0;
            currentMusicSource.volume = 0;

            // Resumes from the time saved for this clip name unless ignoreLastPlaybackTime is set;
            // in that case, or with nothing saved, the track starts at 0.
            if (!ignoreLastPlaybackTime && musicPlaybackTime.ContainsKey(currentMusicSource.clip.name))
            {
                currentMusicSource.time = musicPlaybackTime[currentMusicSource.clip.name];
            }
            else
            {
                currentMusicSource.time = 0;
            }

            currentMusicSource.Fade(duration, 0, audioEventData.volume);

            currentMusicAudioEventData = audioEventData;

            // A positive forcedPlaybackPosition overrides both the saved and the zero start time;
            // 0 means not forced.
            if (forcedPlaybackPosition > 0)
            {
                currentMusicSource.time = forcedPlaybackPosition;
            }
        }
        else
        {
            currentMusicSource = MyEventController.PlayAudioEventLooped(audioEventData, new Vector3());
            currentMusicSource.priority = 0;
            currentMusicAudioEventData = audioEventData;

            if (forcedPlaybackPosition > 0)
            {
                currentMusicSource.time = forcedPlaybackPosition;
            }
        }
    }

    /// <summary>
    /// Acts only when the current event's exact type is MySpecialAudioEventData, so subclasses
    /// don't match, and when fewer than 3 seconds remain in the clip.
    /// </summary>
    private void Update()
    {
        // Check if we need to duplicate the audio clip because of the normalizing
        if (currentMusicSource != null &&
            currentMusicAudioEventData != null &&
            currentMusicAudioEventData.GetType() == typeof(MySpecialAudioEventData))
        {
            if (specialAudioClipChangeTrackTimer < Time.time &&
                currentMusicSource.clip.length - currentMusicSource.time < 3f)
            {
                // Pushes the next check 6 seconds ahead, so this branch fires once per clip ending
                // rather than every frame of the last 3 seconds.
                specialAudioClipChangeTrackTimer = Time.time + 6f;
                if (((MySpecialAudioEventData)currentMusicAudioEventData).useSamePlaybackTime)
                {
                    // Swaps to the event's first clip and keeps the current position; Play
                    // restarts from the start, so the position is reapplied afterwards.
                    var audioClip = currentMusicAudioEventData.GetAudioClips()[0];
                    var newPlaybackTime = currentMusicSource.time;
                    currentMusicSource.clip = audioClip;
                    currentMusicSource.Play();
                    currentMusicSource.time = newPlaybackTime;
                }
                else
                {
                    // Crossfade will go to the first index sound
                    if (fadingMusicCoroutine != null)
                    {
                        StopCoroutine(fadingMusicCoroutine);
                    }

                    // With ignoreLastPlaybackTime true, the outgoing position is not saved and the
                    // new source starts at 0.
                    fadingMusicCoroutine = StartCoroutine(CrossFadeMusicCo(currentMusicAudioEventData, 2f, 0f, true));
                }
            }
        }
    }

    /// <summary>
    /// Clearing currentMusicSource on completion makes the next CrossFadeMusic start its track at
    /// once, without a fade-in.
    /// </summary>
    public void FadeMenuMusicOut(float duration)
    {
        if (currentMusicSource != null)
        {
            currentMusicSource.Fade(duration, currentMusicSource.volume, 0, () =>
            {
                currentMusicSource = null;
            });
        }
    }

    public AudioSource Get2DClip(AudioClip clip)
    {
        // Pools are keyed by clip name, so two clips sharing a name share one pool; 3D pools use
        // a separate key with a " (3D)" suffix.
        if (!pool.ContainsKey(clip.name))
        {
            Create2DPoolSource(clip);
        }

        return Get2DClipFromPool(clip.name);
    }

    /// <summary>
    /// A null clip returns null without touching the pool; Play2D overloads that omit volume or
    /// pitch keep whatever values the reused source had from its last play.
    /// </summary>
    public AudioSource Play2D(AudioClip clip, float volume, float pitch, AudioMixerType audioMixerType, bool looped = false)
    {
        if (clip != null)
        {
            var source = Get2DClip(clip);
            source.outputAudioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            source.volume = volume;
            source.pitch = pitch;
            source.loop = looped;
            source.Play();
            source.priority = 10;

            return source;
        }

        return null;
    }

    public AudioSource Play2D(AudioClip clip, float volume, AudioMixerType audioMixerType, bool looped = false)
    {
        if (clip != null)
        {
            var source = Get2DClip(clip);
            source.outputAudioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            source.volume = volume;
            source.loop = looped;
            source.Play();
            source.priority = 10;

            return source;
        }

        return null;
    }

    public AudioSource Play2D(AudioClip clip, AudioMixerType audioMixerType, bool looped = false)
    {
        if (clip != null)
        {
            var source = Get2DClip(clip);
            source.outputAudioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            source.loop = looped;
            source.Play();
            source.priority = 10;

            return source;
        }

        return null;
    }

    /// <summary>
    /// The " (3D)" key lets one clip have both a 2D and a 3D pool.
    /// </summary>
    public AudioSource Get3DClip(AudioClip clip)
    {
        if (!pool.ContainsKey(clip.name + " (3D)"))
        {
            Create3DPoolSource(clip);
        }

        return Get3DClipFromPool(clip.name + " (3D)");
    }

    /// <summary>
    /// A rolloffDistance of 0 means the controller's maxDistance; the shorter overloads leave
    /// maxDistance, volume and pitch as the reused source last had them.
    /// </summary>
    public AudioSource Play3D(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerType audioMixerType, bool looped = false, float rolloffDistance = 0f)
    {
        if (clip != null)
        {
            var source = Get3DClip(clip);
            source.outputAudioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            source.transform.position = position;
            source.volume = volume;
            source.pitch = pitch;
            source.loop = looped;
            source.maxDistance = rolloffDistance != 0f ? rolloffDistance : maxDistance;
            source.Play();
            source.priority = 10;

            return source;
        }

        return null;
    }

    public AudioSource Play3D(AudioClip clip, Vector3 position, float volume, AudioMixerType audioMixerType, bool looped = false)
    {
        if (clip != null)
        {
            var source = Get3DClip(clip);
            source.outputAudioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            source.transform.position = position;
            source.volume = volume;
            source.loop = looped;
            source.Play();
            source.priority = 10;

            return source;
        }

        return null;
    }

    public AudioSource Play3D(AudioClip clip, Vector3 position, AudioMixerType audioMixerType, bool looped = false)
    {
        if (clip != null)
        {
            var source = Get3DClip(clip);
            source.outputAudioMixerGroup = GetAudioMixerGroupType(audioMixerType).audioMixerGroup;
            source.transform.position = position;
            source.loop = looped;
            source.Play();
            source.priority = 10;

            return source;
        }

        return null;
    }

    /// <summary>
    /// Adds the sources to this controller's own GameObject, since 2D sources need no position; it
    /// is called only when the key is absent, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private void Create2DPoolSource(AudioClip clip, int instances = 1)
    {
        var list = new List<AudioSource>();
        for (int i = 0; i < instances; i++)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 0;
            source.playOnAwake = false;
            list.Add(source);
        }
        pool.Add(clip.name, list);
    }

    /// <summary>
    /// Each 3D source gets its own child GameObject so Play3D can move it to the sound's position.
    /// </summary>
    private void Create3DPoolSource(AudioClip clip, int instances = 1)
    {
        var list = new List<AudioSource>();
        for (int i = 0; i < instances; i++)
        {
            var go = new GameObject(clip.name + " (Source)");
            go.transform.SetParent(transform);
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1;
            source.rolloffMode = AudioRolloffMode.Custom;
            source.minDistance = 0;
            source.maxDistance = maxDistance;
            source.playOnAwake = false;
            source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, audioRolloffCurve);

            list.Add(source);
        }
        pool.Add(clip.name + " (3D)", list);
    }

    /// <summary>
    /// Returns the first idle source and adds another only when all are playing, so three
    /// overlapping plays of one clip leave the pool at three sources.
    /// </summary>
    private AudioSource Get2DClipFromPool(string clipName)
    {
        foreach (var source in pool[clipName])
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        var newSource = gameObject.AddComponent<AudioSource>();
        // Copies the clip from the pool's first source, which exists because every pool is created
        // with one instance.
        newSource.clip = pool[clipName][0].clip;
        newSource.spatialBlend = 0;
        pool[clipName].Add(newSource);

        return newSource;
    }

    /// <summary>
    /// Same reuse-or-grow rule as the 2D pool, with the new source on a new child object set up
    /// like those from Create3DPoolSource.
    /// </summary>
    private AudioSource Get3DClipFromPool(string clipName)
    {
        foreach (var source in pool[clipName])
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        var go = new GameObject();
        go.name = clipName + " (Source)";
        go.transform.SetParent(transform);
        var newSource = go.AddComponent<AudioSource>();
        newSource.clip = pool[clipName][0].clip;
        newSource.spatialBlend = 1;
        newSource.rolloffMode = AudioRolloffMode.Custom;
        newSource.minDistance = 0;
        newSource.maxDistance = maxDistance;
        newSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, audioRolloffCurve);
        pool[clipName].Add(newSource);
        return newSource;
    }

    /// <summary>
    /// Applies the saved music and sound settings to the mixer once at startup.
    /// </summary>
    private void Start()
    {
        SetMixerVolumesFromSettings();
    }
}
