/*
 * Spawns tentacle enemies around the player once activated, and tracks kills toward a mission stat
 * for the configured minion type. Activate unlocks two paths: Update drains the queue of
 * SpawnActions at one per spawnDelay and subscribes to each returned enemy's death, while
 * OnTriggerStay starts a single spawn coroutine after the player has spent initialSpawnDelay
 * seconds outside within the trigger. One coroutine chases the point in front of the player and
 * the other places a fixed ring. Both validate positions with CanSpawnInPosition and record their
 * spawns in the static allTentacles list and in timeOfLastSpawn.
 */
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A queued spawn request: id keeps duplicates out of the queue, and action creates and returns the
/// enemy.
/// </summary>
public class SpawnAction
{
    public delegate Enemy OnActionEvent();
    public int id;
    public OnActionEvent action;
    public OnActionEvent onAction = () => { return null; };

    public SpawnAction(int id, OnActionEvent action)
    {
        this.id = id;
        this.action = action;
    }
}

public class TentacleController : Singleton<TentacleController>
{
    public EnemyMinionType tentacleMinionType;

    /// <summary>
    /// Static, so it is shared by every controller; the follow coroutine checks it to keep new
    /// tentacles at least 2 units apart.
    /// </summary>
    public static List<Transform> allTentacles = new List<Transform>();
    public List<Collider> tentacleSpawnTriggers;
    public List<SpawnAction> spawnActions = new List<SpawnAction>();

    public GameObject tentacleEnemyPrefab;
    public GameObject groundBreakPrefab;

    public bool followPlayerRotation;

    public float initialSpawnDelay;
    public float spawnDelay;
    public float spawnDistanceInFront;

    public int numTentacles;

    private float playerOutsideTimer;
    private bool attackingPlayer;
    /// <summary>
    /// Copied from numTentacles in Awake, so later changes to numTentacles don't change the kill
    /// target.
    /// </summary>
    private int tentaclesToKill;
    private bool didActivateTentacles;
    private RaycastHit spawnHitInfo;
    private int layerMask;
    private int radiusLayerMask;
    private int spawnAreaLayerMask;
    private List<int> tentacleSpawnIds = new List<int>();

    public bool isPlayerInSpawnArea
    {
        get;
        set;
    }

    public float timeOfLastSpawn
    {
        get;
        set;
    }

    public void Activate()
    {
        didActivateTentacles = true;
    }

    /// <summary>
    /// Forces every spawn collider into trigger mode and disables them all, then re-enables one
    /// picked at random.
    /// </summary>
    public void EnableOnlyOneTentacleSpawnTrigger()
    {
        foreach (var item in tentacleSpawnTriggers)
        {
            item.isTrigger = true;
        }
        tentacleSpawnTriggers.ForEach(x => x.enabled = false);
        tentacleSpawnTriggers.RandomElement().enabled = true;
    }

    /// <summary>
    /// An action whose id is already queued is dropped; once Update has dequeued that id, the same
    /// id can be queued again.
    /// </summary>
    public void AddSpawnAction(int id, SpawnAction.OnActionEvent action)
    {
        if (!spawnActions.Exists(x => x.id == id))
        {
            spawnActions.Add(new SpawnAction(id, action));
        }
    }

    protected override void Awake()
    {
        base.Awake();

        layerMask = LayerMask.GetMask(Layers.Floor);
        radiusLayerMask = LayerMask.GetMask(Layers.Default, Layers.Walls, Layers.Furniture);
        spawnAreaLayerMask = LayerMask.GetMask(Layers.IgnoreRaycast);
        // Only Tentacle and Tentaclex2 register a mission stat; any other minion type registers
        // nothing, and OnTentacleKilled then completes nothing.
        tentaclesToKill = numTentacles;

        if (tentacleMinionType == EnemyMinionType.Tentacle)
        {
            Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.Tentacle));
        }
        else if (tentacleMinionType == EnemyMinionType.Tentaclex2)
        {
            Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.Tentaclex2));
        }
    }

    private void Update()
    {
        if (!didActivateTentacles)
        {
            return;
        }

        // Runs one queued action per spawnDelay seconds in FIFO order, so with spawnDelay 2 three
        // queued actions run about 2 seconds apart. The coroutines also reset timeOfLastSpawn,
        // which pushes the next queued spawn back.
        if (spawnActions.Count > 0 && Time.time - timeOfLastSpawn > spawnDelay)
        {
            timeOfLastSpawn = Time.time;
            var action = spawnActions[0];
            spawnActions.RemoveAt(0);
            Enemy tentacleEnemy = action.action();

            // Subscribing only once per enemy id keeps a re-returned enemy from counting its death
            // twice.
            if (!tentacleSpawnIds.Exists(x => x == tentacleEnemy.id))
            {
                tentacleSpawnIds.Add(tentacleEnemy.id);
                tentacleEnemy.OnDeath += OnTentacleKilled;
            }
        }
    }

    /// <summary>
    /// Completes the stat when the count reaches zero, and again on any later subscribed death,
    /// because the check is &lt;= 0.
    /// </summary>
    private void OnTentacleKilled()
    {
        --tentaclesToKill;
        if (tentaclesToKill <= 0)
        {
            if (tentacleMinionType == EnemyMinionType.Tentacle)
            {
                Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.Tentacle);
            }
            else if (tentacleMinionType == EnemyMinionType.Tentaclex2)
            {
                Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.Tentaclex2);
            }
        }
    }

    private void OnTriggerStay(Collider coll)
    {
        if (!enabled)
        {
            return;
        }

        if (!didActivateTentacles)
        {
            return;
        }

        if (coll.CompareTag(Tags.Player))
        {
            isPlayerInSpawnArea = true;

            // attackingPlayer is never cleared in this class, so at most one spawn coroutine
            // starts per controller.
            if (!attackingPlayer)
            {
                // The timer grows only while the player is outside; time spent inside pauses it
                // without resetting it, and leaving the trigger resets it to zero.
                if (!Singleton<PlayerController>.instance.IsPlayerInside())
                {
                    playerOutsideTimer += Time.deltaTime;
                }
                if (playerOutsideTimer > initialSpawnDelay)
                {
                    attackingPlayer = true;
                    if (followPlayerRotation)
                    {
                        StartCoroutine(SpawnTentaclesFollowCo());
                    }
                    else
                    {
                        StartCoroutine(SpawnTentaclesCo());
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (!didActivateTentacles)
        {
            return;
        }

        if (coll.CompareTag(Tags.Player))
        {
            isPlayerInSpawnArea = false;
            playerOutsideTimer = 0f;
        }
    }

    /// <summary>
    /// Each tentacle is aimed spawnDistanceInFront ahead of the player's current facing. If that
    /// point fails CanSpawnInPosition or lies within 2 units of a tracked tentacle, a ring of 12
    /// points 30 degrees apart at the same distance is tested and a random valid one is used. The
    /// ring candidates skip the 2-unit check, and when none is valid the tentacle goes to a fixed
    /// far-off point at outside ground height. The player is re-read every iteration, so spawns
    /// follow movement across the spawnDelay waits.
    /// </summary>
    private IEnumerator SpawnTentaclesFollowCo()
    {
        List<Vector3> spawnLocations = new List<Vector3>();

        int positionsAroundPlayer = 12;
        float angle = 360f / positionsAroundPlayer;
        float currentAngle = 0f;

        for (int i = 0; i < numTentacles; ++i)
        {
            Vector3 targetPos = Singleton<PlayerController>.instance.transform.position + Singleton<PlayerController>.instance.transform.forward * spawnDistanceInFront;
            bool tooClose = false;

            foreach (var tentacle in allTentacles)
            {
                if (Vector3.Distance(targetPos, tentacle.position) < 2f)
                {
                    tooClose = true;
                    break;
                }
            }
            if (!CanSpawnInPosition(targetPos) || tooClose)
            {
                spawnLocations.Clear();
                currentAngle = 0f;
                for (int k = 0; k < positionsAroundPlayer; ++k)
                {
                    Vector3 spawnLocation = new Vector3(Singleton<PlayerController>.instance.transform.position.x + spawnDistanceInFront * Mathf.Sin(currentAngle * Mathf.Deg2Rad),
                                                 Singleton<PlayerController>.instance.transform.position.y,
                                                 Singleton<PlayerController>.instance.transform.position.z + spawnDistanceInFront * Mathf.Cos(currentAngle * Mathf.Deg2Rad));

                    if (CanSpawnInPosition(spawnLocation))
                    {
                        spawnLocations.Add(spawnLocation);
                    }

                    currentAngle += angle;
                }

                if (spawnLocations.Count > 0)
                {
                    int randIndex = UnityEngine.Random.Range(0, spawnLocations.Count);
                    targetPos = spawnLocations[randIndex];
                    spawnLocations.RemoveAt(randIndex);
                }
                else
                {
                    targetPos = new Vector3(2500f, Singleton<GameSettings>.instance.OutsideGroundYPosition, 2500f);
                }
            }

            Transform tentacleTrans = Instantiate(tentacleEnemyPrefab, targetPos, Quaternion.identity).transform;
            Enemy enemy = tentacleTrans.GetComponentInChildren<Enemy>();
            enemy.SetPackId(Enemy.PackId_Tentacle);
            allTentacles.Add(tentacleTrans);
            timeOfLastSpawn = Time.time;
            yield return new WaitForSeconds(spawnDelay);
        }
    }

    /// <summary>
    /// Computes all numTentacles ring positions from the player's position before the first wait,
    /// evenly spaced: with 4 tentacles they sit at 0, 90, 180 and 270 degrees. Points that fail
    /// CanSpawnInPosition are dropped, so fewer than numTentacles may spawn. The rest spawn in
    /// random order, each with a ground-break effect followed by a spawnDelay wait.
    /// </summary>
    private IEnumerator SpawnTentaclesCo()
    {
        Transform player = Singleton<PlayerController>.instance.transform;

        List<Vector3> spawnLocations = new List<Vector3>();

        float angle = 360f / numTentacles;
        float currentAngle = 0f;

        for (int i = 0; i < numTentacles; ++i)
        {
            Vector3 spawnLocation;
            spawnLocation.x = player.position.x + spawnDistanceInFront * Mathf.Sin(currentAngle * Mathf.Deg2Rad);
            spawnLocation.z = player.position.z + spawnDistanceInFront * Mathf.Cos(currentAngle * Mathf.Deg2Rad);
            spawnLocation.y = player.position.y;

            if (CanSpawnInPosition(spawnLocation))
            {
                spawnLocations.Add(spawnLocation);
            }

            currentAngle += angle;
        }

        while (spawnLocations.Count > 0)
        {
            int randIndex = UnityEngine.Random.Range(0, spawnLocations.Count);
            Vector3 spawnLocation = spawnLocations[randIndex];
            spawnLocations.RemoveAt(randIndex);

            Transform tentacleTrans = Instantiate(tentacleEnemyPrefab, spawnLocation, Quaternion.identity).transform;
            Enemy enemy = tentacleTrans.GetComponentInChildren<Enemy>();
            enemy.SetPackId(Enemy.PackId_Tentacle);
            allTentacles.Add(tentacleTrans);
            Instantiate(groundBreakPrefab, spawnLocation, Quaternion.identity);
            timeOfLastSpawn = Time.time;
            yield return new WaitForSeconds(spawnDelay);
        }
    }

    /// <summary>
    /// A position is valid only when three checks pass. A 15-unit downward ray from 10 units above
    /// pos must first hit a Floor-layer collider tagged ExteriorGroundFloor, so ground from 10
    /// above to 5 below pos counts. No Default, Walls or Furniture collider may lie within 0.21
    /// units. A TentacleSpawnArea-tagged collider on the IgnoreRaycast layer must lie within 0.1
    /// units.
    /// </summary>
    public bool CanSpawnInPosition(Vector3 pos)
    {
        bool rightOfWay = false;

        if (Physics.Raycast(pos + Vector3.up * 10f, Vector3.down, out spawnHitInfo, 15f, layerMask))
        {
            if (spawnHitInfo.transform.CompareTag(Tags.ExteriorGroundFloor))
            {
                rightOfWay = true;
            }
            else
            {
                rightOfWay = false;
            }
        }
        else
        {
            rightOfWay = false;
        }

        if (rightOfWay)
        {
            var cols = Physics.OverlapSphere(pos, 0.21f, radiusLayerMask).ToList();
            if (cols.Count == 0)
            {
                var cols2 = Physics.OverlapSphere(pos, 0.1f, spawnAreaLayerMask).ToList();
                if (cols2.Exists(x => x.CompareTag(Tags.TentacleSpawnArea)))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
