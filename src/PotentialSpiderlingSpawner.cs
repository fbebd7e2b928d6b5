/*
 * Builds a spiderling pack spawner on demand: it spawns the spawner enemy under attacher, sizes
 * its trigger sphere, fixes the pack size and listens for spawns. Each spawned minion gets a
 * random yaw, and the first one activates enableOnSpawn.
 */
using UnityEngine;
public class PotentialSpiderlingSpawner : MonoBehaviour
{
    public Transform attacher;
    public float triggerRadius = 3;
    public GameObject enableOnSpawn;

    GameObject spiderlingPackSpawner;
    bool hasEnabledOnSpawn;

    public bool HasSpawned { get; private set; }

    public void MakeSpiderlingPackSpawner(int packId, int packSize)
    {
        HasSpawned = true;
        spiderlingPackSpawner = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(EnemyMinionType._SpiderlingPackSpawner);
        spiderlingPackSpawner.transform.SetParent(attacher);
        spiderlingPackSpawner.transform.ZeroOut(true);

        spiderlingPackSpawner.GetComponent<SphereCollider>().radius = triggerRadius;

        MinionSpawner minionSpawner = spiderlingPackSpawner.GetComponentInChildren<MinionSpawner>(true);
        minionSpawner.SetPackId(packId);
        // Equal min and max make the spawn count exactly packSize.
        minionSpawner.minSpawn = packSize;
        minionSpawner.maxSpawn = packSize;
        minionSpawner.OnSpawn += OnSpawnStarted;
    }

    void OnSpawnStarted(GameObject spawnedGo)
    {
        // Rotating about its own position and the up axis spins the minion in place.
        spawnedGo.transform.RotateAround(spawnedGo.transform.position, Vector3.up, UnityEngine.Random.Range(0f, 360f));

        // The flag limits activation to the first spawn.
        if (hasEnabledOnSpawn == false)
        {
            hasEnabledOnSpawn = true;
            if (enableOnSpawn != null)
                enableOnSpawn.SetActive(true);
        }
    }
}
