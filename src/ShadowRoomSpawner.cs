/*
 * Spawns a ring of randomly chosen enemy prefabs around this object after a delay, and raises
 * OnComplete when as many deaths as spawned enemies have been counted. Start waits for any running
 * A* scan, scans the shadow-room grid graph to completion, then deactivates the object.
 * SpawnEnemies starts a coroutine that destroys the enemies from the previous call before spawning
 * the new batch. Each spawned enemy reports its death through OnKilledEnemy, which decrements the
 * shared counter.
 */
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShadowRoomSpawner : MonoBehaviour
{
    public delegate void OnCompleteEvent();
    public List<GameObject> enemyPrefabs;
    public OnCompleteEvent OnComplete = () => { };
    /// <summary>
    /// Min and max distance from this object's position for each spawn; RandInTorus also reads
    /// these bounds.
    /// </summary>
    public FloatRange radiusAroundPlayer;

    private int totalSpawnedEnemies;
    private List<Enemy> enemies = new List<Enemy>();

    public void SpawnEnemies(float spawnDelay, int spawnCount, FloatRange spawnRate, int packId)
    {
        StartCoroutine(SpawnEnemiesCo(spawnDelay, spawnCount, spawnRate, packId));
    }

    private IEnumerator SpawnEnemiesCo(float delay, int count, FloatRange spawnRate, int packId)
    {
        yield return new WaitForSeconds(delay);

        enemies.ForEach(x => Destroy(x.gameObject));
        enemies.Clear();

        int spawnCount = count;
        totalSpawnedEnemies = spawnCount;
        // Angles start at one increment rather than zero: with count 4, enemies land at 90, 180,
        // 270 and 360 degrees, each on its own random radius.
        float angleIncrement = 360.0f / spawnCount;
        float angle = angleIncrement;

        for (int i = 0; i < spawnCount; ++i)
        {
            GameObject prefab = enemyPrefabs.RandomElement();
            Vector3 spawnPos = transform.position;
            float radius = radiusAroundPlayer.GetRandom();
            spawnPos.x = transform.position.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            spawnPos.z = transform.position.z + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            angle += angleIncrement;
            GameObject go = Instantiate(prefab, spawnPos, Quaternion.identity);
            Enemy enemy = go.GetComponentInChildren<Enemy>();
            enemy.SetAStarGridGraph(AStarSettings.GridGraphShadowRoom);
            enemy.OnDeath += OnKilledEnemy;
            enemy.SetPackId(packId);
            enemies.Add(enemy);

            // Enemies appear one at a time, each followed by a fresh random wait drawn from
            // spawnRate.
            yield return new WaitForSeconds(spawnRate.GetRandom());
        }
    }

    private void OnKilledEnemy()
    {
        totalSpawnedEnemies--;
        if (totalSpawnedEnemies <= 0)
        {
            OnComplete();
        }
    }

    private Vector3 RandInTorus()
    {
        Vector3 horizontalDisplace = Vector3.up * radiusAroundPlayer.min;
        horizontalDisplace = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.forward) * horizontalDisplace;

        Vector3 rotationalAxis = Vector3.Cross(horizontalDisplace, Vector3.forward);

        Vector3 radialDisplace = horizontalDisplace.normalized * UnityEngine.Random.Range(0f, radiusAroundPlayer.max);
        radialDisplace = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), rotationalAxis) * radialDisplace;

        return transform.TransformPoint(horizontalDisplace + radialDisplace);
    }

    private IEnumerator Start()
    {
        while(AstarPath.active.isScanning)
        {
            yield return null;
        }

        var graphToScan = AstarPath.active.data.graphs[AStarSettings.GridGraphShadowRoom];
        // Enumerating ScanAsync to its end runs the whole scan within this frame, before the
        // object is deactivated.
        foreach (var _ in AstarPath.active.ScanAsync(graphToScan))
        {

        }

        gameObject.SetActive(false);
    }
}
