/*
 * Spawns a batch of minion prefabs over time, tags each with packId, seeds its Blackboard, raises
 * OnSpawn, and then destroys its own GameObject. Spawn runs either from Start when spawnOnStart is
 * set or from outside code. It plays the activation sound and runs SpawnCo on the GameController's
 * coroutine host, replacing any batch already running. SpawnCo picks a count, waits an initial
 * delay, and then places minions one at a time, either through RoomController's floor search or on
 * a random ring around an origin. It waits a random interval between spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

public class MinionSpawner : MonoBehaviour
{
    public bool spawnOnStart;

    public bool onlySpawnOutsideIfPlayerIsOutside;

    public bool positionOnFloor;

    [HideInInspector]
    public bool hasFixedSpawnCount;

    [HideInInspector]
    public bool spawnAroundPlayer;

    public GameObject minionPrefab;

    public string attacherName;

    [HideInInspector]
    public int fixedSpawnCount;

    public int minSpawn;

    public int maxSpawn;

    public float minSpawnDelay;

    public float maxSpawnDelay;

    public float minSpawnRate;

    public float maxSpawnRate;

    public float minSpawnRadius;

    public float maxSpawnRadius;

    public MyAudioEventData activateAudioEvent;

    public MyAudioEventData spawnAudioEvent;

    /// <summary>
    /// This starts as an empty delegate, so SpawnCo can invoke it even when no one has subscribed.
    /// </summary>
    public MinionSpawner.OnSpawnEvent OnSpawn = delegate (GameObject a)
	{
	};

    /// <summary>
    /// These are applied in list order to each minion's blackboard after StandaloneSpawn is set. A
    /// later entry with the same name overwrites an earlier one, and any entry can override
    /// StandaloneSpawn.
    /// </summary>
    public List<BlackboardValueSetter> blackboardValueSetters = new List<BlackboardValueSetter>();

    private Coroutine spawnCoroutine;

    /// <summary>
    /// This is read on each spawn, so SetPackId must be called before a minion appears for that
    /// minion to receive the id.
    /// </summary>
    public int packId { get; private set; }

    public void SetPackId(int packId)
    {
        this.packId = packId;
    }

    private void Start()
    {
        if (this.spawnOnStart)
        {
            this.Spawn();
        }
    }

    public void Spawn()
    {
        if (this.activateAudioEvent != null)
        {
            MyEventController.PlayAudioEvent(this.activateAudioEvent, base.transform.position);
        }
        if (this.spawnCoroutine != null)
        {
            // The coroutine lives on GameController, so it must be stopped through that same host.
            // A stopped run never reaches the self-destroy at the end of SpawnCo.
            Singleton<GameController>.instance.StopCoroutine(this.spawnCoroutine);
        }
        this.spawnCoroutine = Singleton<GameController>.instance.StartCoroutine(this.SpawnCo());
    }

    private IEnumerator SpawnCo()
    {
        // Random.Range with ints excludes the upper bound, hence the +1. Example: minSpawn 2 and
        // maxSpawn 4 yield 2, 3 or 4.
        int spawnCount = (!this.hasFixedSpawnCount) ? UnityEngine.Random.Range(this.minSpawn, this.maxSpawn + 1) : this.fixedSpawnCount;
        {
            // The attacher is resolved once, before the initial delay, and is reused for every
            // spawn in this batch.
            var attacherGo = this.FindAttacher(this.attacherName);
            yield return new WaitForSeconds(UnityEngine.Random.Range(this.minSpawnDelay, this.maxSpawnDelay));
            int spawnAttempts = 0;
            // Each pass spawns exactly one minion in either branch, so at most 10 minions appear
            // even if spawnCount is larger. A count of zero or less spawns none.
            while (spawnCount > 0 && spawnAttempts < 10)
            {
                if (this.spawnAudioEvent != null)
                {
                    MyEventController.PlayAudioEvent(this.spawnAudioEvent, base.transform.position);
                }
                // The origin is the attacher if one was found, otherwise this spawner.
                // spawnAroundPlayer overrides both with the player's position.
                Vector3 spawnPos = (!(attacherGo == null)) ? attacherGo.position : base.transform.position;
                if (this.spawnAroundPlayer)
                {
                    spawnPos = Singleton<PlayerController>.instance.transform.position;
                }
                if (this.positionOnFloor)
                {
                    // RoomController chooses a point between minSpawnRadius and maxSpawnRadius
                    // around the origin, using the Walls and Player layers as its mask.
                    // Floor-placed minions get no random rotation.
                    Vector3 pos = Singleton<RoomController>.instance.GetRandomPositionInHouseUsingCircle(spawnPos, 0.15f, this.minSpawnRadius, this.maxSpawnRadius, LayerMask.GetMask(new string[]
                    {
                        Layers.Walls,
                        Layers.Player
                    }));
                    GameObject go = UnityEngine.Object.Instantiate<GameObject>(this.minionPrefab, pos, Quaternion.identity);
                    Enemy enemy = go.GetComponentInChildren<Enemy>();
                    if (enemy != null)
                    {
                        enemy.SetPackId(this.packId);
                    }
                    Blackboard blackboard = go.GetComponentInChildren<Blackboard>();
                    if (blackboard != null)
                    {
                        blackboard.SetValue("StandaloneSpawn", (object)false);
                        foreach (BlackboardValueSetter blackboardValueSetter in this.blackboardValueSetters)
                        {
                            blackboardValueSetter.SetValue(blackboard);
                        }
                    }
                    spawnCount--;
                    this.OnSpawn(go);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(this.minSpawnRate, this.maxSpawnRate));
                }
                else
                {
                    Vector3 lastSpawnPosition = spawnPos;
                    // This offsets the origin by a random angle and distance on the XZ plane,
                    // converting degrees to radians. Example: angle 90 and distance 2 give x + 2
                    // and z + 0. With both radii at zero, the minion spawns exactly on the origin.
                    if (this.minSpawnRadius > 0f || this.maxSpawnRadius > 0f)
                    {
                        float f = UnityEngine.Random.Range(0f, 360f);
                        float d = Mathf.Lerp(this.minSpawnRadius, this.maxSpawnRadius, UnityEngine.Random.value);
                        spawnPos.x += d * Mathf.Sin(f * 0.0174532924f);
                        spawnPos.z += d * Mathf.Cos(f * 0.0174532924f);
                    }
                    // When the player is inside, the ring point is replaced by a RoomController
                    // house position around the un-offset origin.
                    if (this.onlySpawnOutsideIfPlayerIsOutside && Singleton<PlayerController>.instance.IsPlayerInside())
                    {
                        spawnPos = Singleton<RoomController>.instance.GetRandomPositionInHouseUsingCircle(lastSpawnPosition, 0.15f, this.minSpawnRadius, this.maxSpawnRadius, LayerMask.GetMask(new string[]
                        {
                            Layers.Walls,
                            Layers.Player
                        }));
                    }
                    GameObject go = UnityEngine.Object.Instantiate<GameObject>(this.minionPrefab, spawnPos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
                    Enemy enemy = go.GetComponentInChildren<Enemy>();
                    if (enemy != null)
                    {
                        enemy.SetPackId(this.packId);
                    }
                    Blackboard blackboard = go.GetComponentInChildren<Blackboard>();
                    if (blackboard != null)
                    {
                        blackboard.SetValue("StandaloneSpawn", (object)false);
                        foreach (BlackboardValueSetter blackboardValueSetter in this.blackboardValueSetters)
                        {
                            blackboardValueSetter.SetValue(blackboard);
                        }
                    }
                    spawnCount--;
                    this.OnSpawn(go);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(this.minSpawnRate, this.maxSpawnRate));
                }
                spawnAttempts++;
            }
        }
        // This runs only after the final inter-spawn wait. It clears the handle and then removes
        // the spawner's own GameObject.
        this.spawnCoroutine = null;
        UnityEngine.Object.Destroy(base.gameObject);
        yield break;
    }

    /// <summary>
    /// Scans this object and all descendants, including inactive ones. The loop does not stop at
    /// the first hit, so the last matching transform in hierarchy order is returned. It returns
    /// null if no name matches.
    /// </summary>
    public Transform FindAttacher(string attacherName)
    {
        Transform result = null;
        Transform[] componentsInChildren = base.GetComponentsInChildren<Transform>(true);
        foreach (Transform transform in componentsInChildren)
        {
            if (transform.name == attacherName)
            {
                result = transform;
            }
        }
        return result;
    }

    public delegate void OnSpawnEvent(GameObject spawnedGo);
}
