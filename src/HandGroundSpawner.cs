/*
 * Spawns a spreading field of ground hands when the player stands in this trigger inside the
 * house. CreateHands lays out candidate points on a grid around the centre, spaced by random
 * distances. Update then spawns a hand at each point once an outward ring, growing at
 * handSpawnSpeed, reaches it. After the minimum time, and once the player has moved outside the
 * radius for endEffectDelay seconds, EndEffectCo fades the blood pools and damager. It then
 * retracts the hands from the outside inward, reports mission completion to the HazardController,
 * and disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Utility;

/// <summary>
/// Records one spawned hand: its spawn order, its distance from the centre, and whether its retract
/// animation has started.
/// </summary>
public class HandTimeContainer
{
    public int timeIndex;
    public GameObject handGo;
    public float distance;
    public bool hasTriggeredAnim;
}

public class HandGroundSpawner : MonoBehaviour 
{
    [SerializeField] bool hideGizmos;

    [SerializeField] GameObject handGroundEnemyPrefab;
    [SerializeField] GameObject bloodPool1Go;
    [SerializeField] GameObject bloodPool2Go;
    [SerializeField] GameObject damagerGo;
    [SerializeField] float minimumSpawnTime;
    [SerializeField] float initialSpawnDelay;
    [SerializeField] float handSpawnSpeed;
    [SerializeField] float handDisappearSpeed;
    [SerializeField] float radius;    
    [SerializeField] float endEffectDelay;
    [SerializeField] FloatRange distanceApartRange;
    public float bloodPoolFadeOutDelay;

    bool isSpawning;
    float timeElapsed;
    float spawnTime;
    float endEffectDelayTimer;
    bool hasSetEndEffectTimer;
    float minimumSpawnTimer;
    int handTimeIndex;
    List<Vector3> possiblePositions = new List<Vector3>();
    public int packId { get; private set; }
    List<HandTimeContainer> handTimeContainers = new List<HandTimeContainer>();

    public void SetPackId(int packId)
    {
        this.packId = packId;
    }

    void Awake()
    {
        Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.GroundHand));
    }

    void OnTriggerStay(Collider coll)
    {
        // isSpawning never returns to false, so the field triggers at most once per instance.
        if (isSpawning == false && coll.CompareTag(Tags.Player) && 
            Singleton<PlayerController>.instance.IsPlayerInside() && 
            Singleton<HazardController>.instance.CanActivate(EnemyMinionType.GroundHand) == true)
        {
            WasTriggered();
        }
    }

    void WasTriggered()
    {
        isSpawning = true;
        // The window is the time for the ring to reach the radius, plus 2 seconds, counted from
        // the trigger. Example: radius 6 and speed 3 give 4 seconds. Because initialSpawnDelay is
        // not added, it shortens this window.
        spawnTime = Time.time + radius / handSpawnSpeed + 2;
        minimumSpawnTimer = Time.time + minimumSpawnTime;
        SequenceActivator seq = this.GetComponent<SequenceActivator>();
        if (seq)
        {
            seq.enabled = true;
        }
        bloodPool1Go.GetComponent<DecalFade>().FadeIn(false);
        bloodPool2Go.GetComponent<DecalFade>().FadeIn(false);
        damagerGo.GetComponent<TransformFade>().FadeIn(false);

		CreateHands();
    }

    void CreateHands()
    {
        // Candidates are rebuilt on each trigger. The centre is added first, so every other point
        // keeps its distance from the centre.
        initialSpawnTimer = Time.time + initialSpawnDelay;
        possiblePositions.Clear();
        possiblePositions.Add(transform.position);
        // The cast happens before the doubling. Example: radius 2.7 gives (int)2.7*2 = 4, so grid
        // steps are 2.7/4 = 0.675 and the square spans -2.7 up to 2.025.
        int r = (int)radius * 2;
        for (int i = -r; i < r; i++)
        {
            for (int j = -r; j < r; j++)
            {
                var v1 = new Vector3((float)i / r, 0, (float)j / r);
                Vector3 v2 = new Vector3(transform.position.x + radius * v1.x, transform.position.y, transform.position.z + radius * v1.z);
                bool shouldAdd = true;
                // A new distance is rolled for every candidate. A point is dropped if any accepted
                // point lies closer than that roll, so the spacing varies across the field.
                var distAway = distanceApartRange.GetRandom();
                foreach (Vector3 v in possiblePositions)
                {
                    if (Vector3.Distance(v, v2) < distAway)
                    {
                        shouldAdd = false;
                        break;
                    }
                }
                if (shouldAdd)
                {
                    possiblePositions.Add(v2);
                }
            }
        }
    }

    float initialSpawnTimer;

    void Update()
    {
        if (isSpawning)
        {
            if (Time.time < spawnTime && initialSpawnTimer < Time.time)
            {
                // Iterates backwards so RemoveAt does not skip the next element.
                for (int i = possiblePositions.Count - 1; i >= 0; i--)
                {
                    var dist = Vector3.Distance(transform.position, possiblePositions[i]);
                    // The grid is a square; the radius test keeps spawns inside the circle.
                    // timeElapsed grows only during the window, so the ring expands from zero
                    // after the initial delay.
                    if (dist < handSpawnSpeed * timeElapsed && dist < radius)
                    {
                        Collider[] hits = Physics.OverlapSphere(possiblePositions[i], .5f, LayerMask.GetMask(Layers.Furniture));
                        RaycastHit hit;
                        // A point needs no furniture within 0.5 units and floor within 0.75 below
                        // it; the ray starts 0.25 up and is 1 long. Points that fail stay in the
                        // list and are tested again each frame.
                        if (hits.Length == 0 &&
                            Physics.Raycast(possiblePositions[i] + Vector3.up * .25f, Vector3.down, out hit, 1, LayerMask.GetMask(Layers.Floor)))
                        {
                            GameObject go = Instantiate(handGroundEnemyPrefab);
                            go.transform.position = possiblePositions[i];
                            possiblePositions.RemoveAt(i);

                            HandTimeContainer c = new HandTimeContainer();
                            c.handGo = go;
                            c.timeIndex = handTimeIndex++;
                            c.distance = dist;
                            handTimeContainers.Add(c);
                        }
                    }
                }
                timeElapsed += Time.deltaTime;
            }

            if(minimumSpawnTimer < Time.time)
            {
                if(hasSetEndEffectTimer == false && Vector3.Distance(Singleton<PlayerController>.instance.transform.position, transform.position) > radius)
                {
                    hasSetEndEffectTimer = true;
                    endEffectDelayTimer = Time.time + endEffectDelay;
                }
                // Setting the timer to infinity makes this test fail from then on, so EndEffectCo
                // starts only once.
                if(hasSetEndEffectTimer && Time.time > endEffectDelayTimer)
                {
                    endEffectDelayTimer = float.PositiveInfinity;
                    StartCoroutine(EndEffectCo());
                }
            }
        }
    }

    IEnumerator EndEffectCo()
    {
        StartCoroutine(BloodPoolFadeOutCo());
        damagerGo.GetComponent<TransformFade>().FadeOut();
        StartCoroutine(KillDamagerCo(damagerGo.GetComponent<TransformFade>().fadeOutTime));
        handTimeContainers = handTimeContainers.OrderByDescending(x => x.timeIndex).ToList();
        // The first pass triggers nothing, because the comparison is strict. Each fixed step then
        // lowers the threshold. Example: a max distance of 5, a speed of 10 and a 0.02 step lower
        // it by 0.2 per step, so the last hand triggers after about 25 steps.
        float currentDistance = handTimeContainers.Count > 0 ? handTimeContainers.Max(x => x.distance) : 0f;
        while(handTimeContainers.Exists(x => x.hasTriggeredAnim == false))
        {
            foreach(HandTimeContainer container in handTimeContainers)
            {
                if(container.hasTriggeredAnim == false && container.distance > currentDistance)
                {
                    container.hasTriggeredAnim = true;
                    // Each hand object must carry TriggerAnim and TimedObjectDestructor
                    // components, or this throws.
                    container.handGo.GetComponent<TriggerAnim>().enabled = true;
                    container.handGo.GetComponent<TimedObjectDestructor>().enabled = true;
                }
            }
            currentDistance -= handDisappearSpeed * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // The mission is reported complete 3 seconds after the last hand starts retracting. With
        // no hands, this happens right after the fade starts.
        yield return new WaitForSeconds(3);
        Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.GroundHand);
        enabled = false;
    }

    IEnumerator KillDamagerCo(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Sets the damager's "Dead" blackboard value once its fade-out time has passed.
        damagerGo.GetComponent<Blackboard>().SetValue("Dead", true);
    }

    IEnumerator BloodPoolFadeOutCo()
    {
        yield return new WaitForSeconds(bloodPoolFadeOutDelay);
        bloodPool1Go.GetComponent<DecalFade>().FadeOut();
        bloodPool2Go.GetComponent<DecalFade>().FadeOut();
    }

    /// <summary>
    /// Mirrors the CreateHands layout, but it rolls new random distances on every redraw, so the
    /// preview can differ from the runtime spawn points.
    /// </summary>
    void OnDrawGizmos()
    {
        if(hideGizmos)
        {
            return;
        }
        List<Vector3> possiblePositions = new List<Vector3>();
        Gizmos.color = new Color(1f, 0, 0, .5f);
        Gizmos.DrawSphere(transform.position, .5f);
        possiblePositions.Add(transform.position);
        int r = (int)radius * 2;
        for (int i = -r; i < r; i++)
        {
            for (int j = -r; j < r; j++)
            {
                var v1 = new Vector3((float)i / r, 0, (float)j / r);
                Vector3 v2 = new Vector3(transform.position.x + radius * v1.x, transform.position.y, transform.position.z + radius * v1.z);
                bool shouldAdd = true;
                var distAway = distanceApartRange.GetRandom();
                foreach (Vector3 v in possiblePositions)
                {
                    if (Vector3.Distance(v, v2) < distAway)
                    {
                        shouldAdd = false;
                        break;
                    }
                }
                if (shouldAdd)
                {
                    Gizmos.DrawSphere(v2, .5f);
                    possiblePositions.Add(v2);
                }
            }
        }
    }
}
