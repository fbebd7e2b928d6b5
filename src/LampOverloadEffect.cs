/*
 * Animates one lamp's emission through a timed sequence. After a start delay it spawns a start
 * prefab and flickers with a sine wave. It then ramps emission across the overload range, spawns a
 * peak prefab, and fades emission to zero before disabling itself. DoEffect must run first to fill
 * every field and set the deadlines. Update then compares those absolute Time.time deadlines
 * against the clock and steps through a three-stage state machine held in wallLampOverloadState.
 * Spawned prefabs are parented to the lamp.
 */
using System;
using System.Linq;
using UnityEngine;

public class LampOverloadEffect : MonoBehaviour
{
    private Lamp wallLamp;
    private FloatRange lampFlickerEmissionRange;
    private float flickerOffset;
    private float flickerRate;
    private GameObject spawnAtRisingStart;
    private float risingOverloadDuration;
    private float sinkingOverloadDuration;
    private GameObject enableAtPeakOverload;
    private FloatRange overloadEmissionRange;
    /// <summary>
    /// No code assigns the first stage here, so the sequence starts from the enum's default value.
    /// </summary>
    private LampOverloadState wallLampOverloadState;
    private float randomSeed;
    private GameObject spawnAtStartPrefab;
    private bool spawnedStartObject;
    /// <summary>
    /// These timers hold absolute Time.time deadlines, not remaining durations.
    /// </summary>
    private float overloadTimer;
    private float startDelayTimer;
    private float spawnDelayTimer;
    private float risingTimer;
    private float sinkingTimer;

    public void DoEffect(Lamp wallLamp, GameObject spawnAtStart, float flickerStartDelay, float flickerOffset, float flickerInterval, FloatRange lampFlickerEmissionRange, float delayBeforeOverload, GameObject spawnAtRisingStart, float risingOverloadDuration, float sinkingOverloadDuration, FloatRange overloadEmissionRange, GameObject spawnAtPeakOverload)
    {
        this.wallLamp = wallLamp;
        this.lampFlickerEmissionRange = lampFlickerEmissionRange;
        this.flickerOffset = flickerOffset;
        this.flickerRate = flickerInterval;
        this.overloadEmissionRange = overloadEmissionRange;
        this.spawnAtRisingStart = spawnAtRisingStart;
        this.risingOverloadDuration = risingOverloadDuration;
        this.sinkingOverloadDuration = sinkingOverloadDuration;
        this.enableAtPeakOverload = spawnAtPeakOverload;
        this.randomSeed = UnityEngine.Random.Range(0f, 65535f);
        // Example: called at Time.time 10 with flickerStartDelay 2 and delayBeforeOverload 3,
        // flickering starts after 12 and rising starts after 15.
        this.startDelayTimer = Time.time + flickerStartDelay;
        this.spawnDelayTimer = this.startDelayTimer;
        this.overloadTimer = this.startDelayTimer + delayBeforeOverload;
        this.spawnAtStartPrefab = spawnAtStart;
    }

    private void Update()
    {
        // Until the start deadline passes, the component does nothing each frame.
        if (this.startDelayTimer < Time.time)
        {
            if (!this.spawnedStartObject && this.startDelayTimer < Time.time)
            {
                // The flag makes the start prefab spawn exactly once, on the first frame past the
                // start deadline.
                this.spawnedStartObject = true;
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.spawnAtStartPrefab, this.wallLamp.transform);
                gameObject.transform.ZeroOut(true);
            }
            if (this.wallLampOverloadState == LampOverloadState.Flickering)
            {
                if (this.overloadTimer < Time.time)
                {
                    this.wallLampOverloadState = LampOverloadState.Rising;
                    this.risingTimer = Time.time + this.risingOverloadDuration;
                    GameObject risingStartObject = UnityEngine.Object.Instantiate<GameObject>(this.spawnAtRisingStart, this.wallLamp.transform);
                    risingStartObject.transform.ZeroOut(true);
                }
                else
                {
                    // Taking the absolute value of the sine gives a 0..1 factor with a period of
                    // flickerRate seconds. Example: with flickerRate 0.5, (time + offset) = 0.25
                    // gives sin(π/2) = 1, which is full flicker emission. The per-lamp offset
                    // keeps lamps out of step.
                    float x = Mathf.Abs(Mathf.Sin((Time.time + this.flickerOffset) * 3.14159274f / this.flickerRate));
                    this.wallLamp.SetMaterialEmission(Mathf.Lerp(this.lampFlickerEmissionRange.min, this.lampFlickerEmissionRange.max, x), -9999f);
                }
            }
            else if (this.wallLampOverloadState == LampOverloadState.Rising)
            {
                // Elapsed time is the duration minus the time left. Example: duration 2, deadline
                // 20, now 19.5 gives elapsed 1.5 and progress 0.75. Past the deadline, progress
                // can exceed 1. Mathf.Lerp clamps the emission at max, but the raw progress is
                // still passed as the second argument.
                float risingElapsed = this.risingOverloadDuration - (this.risingTimer - Time.time);
                float risingProgress = risingElapsed / this.risingOverloadDuration;
                this.wallLamp.SetMaterialEmission(Mathf.Lerp(this.overloadEmissionRange.min, this.overloadEmissionRange.max, risingProgress), risingProgress);
                // The stage changes only after this frame's emission is written, so the final
                // rising frame still sets emission near max.
                if (this.risingTimer < Time.time)
                {
                    this.wallLampOverloadState = LampOverloadState.Sinking;
                    this.sinkingTimer = Time.time + this.sinkingOverloadDuration;
                    GameObject peakOverloadObject = UnityEngine.Object.Instantiate<GameObject>(this.enableAtPeakOverload, this.wallLamp.overloadEffectAttacher);
                    // A line is cast from a quarter unit in front of this object to one unit above
                    // the player. If walls, doors, highlight or floor geometry block it, the
                    // renderers of every particle system under the peak object, including inactive
                    // ones, are switched off. The player then does not see those particles through
                    // geometry.
                    if (Physics.Linecast(base.transform.position + base.transform.forward * 0.25f, Singleton<PlayerController>.instance.transform.position + Vector3.up, LayerMask.GetMask(new string[]
                    {
                        Layers.Walls,
                        Layers.Doors,
                        Layers.Highlight,
                        Layers.Floor
                    })))
                    {
                        (from x in peakOverloadObject.GetComponentsInChildren<ParticleSystem>(true)
                         select x).ToList<ParticleSystem>().ForEach(delegate(ParticleSystem x) { x.GetComponent<Renderer>().enabled = false; });
                    }
                    peakOverloadObject.transform.ZeroOut(true);
                }
            }
            else if (this.wallLampOverloadState == LampOverloadState.Sinking)
            {
                // The same elapsed/progress calculation runs here, but emission fades from
                // overload max down to zero.
                float sinkingElapsed = this.sinkingOverloadDuration - (this.sinkingTimer - Time.time);
                float stopValue = sinkingElapsed / this.sinkingOverloadDuration;
                this.wallLamp.SetMaterialEmission(Mathf.Lerp(this.overloadEmissionRange.max, 0f, stopValue), -9999f);
                if (sinkingElapsed > this.sinkingOverloadDuration)
                {
                    // Disabling the component stops further Updates. The component and the spawned
                    // objects are left in place.
                    base.enabled = false;
                }
            }
        }
    }
}
