/*
 * Turns named animation events into effects for a character. Generic events are matched by name
 * against genericEvents and run. Footsteps are resolved against the surface last passed to
 * EnemySurfaceInfoStatsChanged, so PlayFootstepEvent does nothing until a surface has been
 * reported. Looped footstep audio lives in footstepLoopingSource: PlayFootstepEvent starts it, a
 * surface change swaps it, and StopFootstepLoopEvent stops and clears it so the next footstep can
 * start it again.
 */
using UnityEngine;

public class GenericEventController : MyEventController
{
    public MyEventData[] genericEvents;
    public MyFootstepEventData[] footstepEvents;

    /// <summary>
    /// Holds the looping footstep sound. Null means no loop is playing, which is the cue
    /// PlayFootstepEvent uses to start one.
    /// </summary>
    private AudioSource footstepLoopingSource;
    private SurfaceInfoStats surfaceInfoStats;

    public override void PlayEvent(AnimationEvent animationEvent)
    {
        // The event asset arrives as the animation event's object reference and is cast, so
        // another object type there fails the cast.
        MyEvent myEvent = (MyEvent) animationEvent.objectReferenceParameter;
        PlayEvent(myEvent);
    }

    public override void PlayEvent(MyEvent ae)
    {
        // Enum.IsDefined with a string needs an exact, case-sensitive name match, so Parse only
        // runs on names it can convert. Any other name counts as Default.
        MyEventType eventType = MyEventType.Default;
        if (System.Enum.IsDefined(typeof(MyEventType), ae.name))
            eventType = (MyEventType) System.Enum.Parse(typeof(MyEventType), ae.name);

        // Footsteps depend on the current surface, so they go through PlayFootstepEvent instead.
        if (eventType == MyEventType.Footstep)
            return;

        bool foundEvent = false;
        // Only the first entry with a matching name runs; later duplicates are ignored.
        foreach (MyEventData genericEvent in genericEvents)
        {
            if (genericEvent.myEvent.name == ae.name)
            {
                ExecuteEventData(genericEvent);
                foundEvent = true;
                break;
            }
        }

        if (!foundEvent)
        {
            Debug.LogWarning("Didn't find any event data for generic event: " + ae.name);
        }
    }

    public void EnemySurfaceInfoStatsChanged(SurfaceInfoStats surfaceInfoStats)
    {
        if (GameController.HasEndedMission)
            return;

        // The surface is stored even when no footstep data matches it, so later footsteps use the
        // default entry.
        this.surfaceInfoStats = surfaceInfoStats;

        MyFootstepEventData footstepEventData = null;
        MyFootstepEventData defaultFootstepEventData = null;
        // There is no break here, so when several entries share a surface name the last one wins,
        // while PlayFootstepEvent stops at the first match.
        foreach (MyFootstepEventData footstepEvent in footstepEvents)
        {
            if (footstepEvent.surfaceInfoStats.name == "Surface_Default")
            {
                defaultFootstepEventData = footstepEvent;
            }

            if (footstepEvent.surfaceInfoStats.name == surfaceInfoStats.name)
            {
                footstepEventData = footstepEvent;
            }
        }

        if (footstepEventData == null)
            footstepEventData = defaultFootstepEventData;

        if (footstepEventData != null)
        {
            foreach (MyAudioEventData audioEvent in footstepEventData.audioEvents)
            {
                if (footstepEventData.loopedAudio)
                {
                    // A loop is only replaced when one is already playing, so a surface change
                    // swaps the sound but never starts a loop from silence.
                    if (footstepLoopingSource != null)
                    {
                        footstepLoopingSource.Stop();
                        footstepLoopingSource = PlayAudioEventLooped(audioEvent, transform.position);
                    }
                }
            }
        }
    }

    public void PlayFootstepEvent()
    {
        if (GameController.HasEndedMission)
            return;

        if (surfaceInfoStats == null)
            return;

        MyFootstepEventData footstepEventData = null;
        MyFootstepEventData defaultFootstepEventData = null;
        foreach (MyFootstepEventData footstepEvent in footstepEvents)
        {
            if (footstepEvent.surfaceInfoStats.name == "Surface_Default")
            {
                defaultFootstepEventData = footstepEvent;
            }

            if (footstepEvent.surfaceInfoStats.name == surfaceInfoStats.name)
            {
                footstepEventData = footstepEvent;
                break;
            }
        }

        // If couldn't find any footstep event data for associated surface, use default.
        if (footstepEventData == null)
            footstepEventData = defaultFootstepEventData;

        if (footstepEventData != null)
        {
            foreach (MyAudioEventData audioEvent in footstepEventData.audioEvents)
            {
                if (footstepEventData.loopedAudio)
                {
                    // The loop is started only when none is running, so repeated footsteps don't
                    // stack looping sources.
                    if (footstepLoopingSource == null)
                        footstepLoopingSource = PlayAudioEventLooped(audioEvent, transform.position);
                }
                else
                {
                    PlayAudioEvent(audioEvent, transform.position);
                }
            }

            // Spawn events run on every footstep, whether its audio loops or not.
            foreach (MySpawnEventData spawnEvent in footstepEventData.spawnEvents)
            {
                CreateSpawningEvent(spawnEvent);
            }
        }
        else
        {
            Debug.LogWarning("Didn't find any event data for footstep event with name: " + surfaceInfoStats.name);
        }
    }

    public void StopFootstepLoopEvent()
    {
        if (footstepLoopingSource != null)
        {
            footstepLoopingSource.Stop();
            footstepLoopingSource = null;
        }
    }
}
