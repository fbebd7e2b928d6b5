/*
 * Spawns floater prefabs on open ground around the player. Start samples a grid of positions clear
 * of wall, door, furniture and highlight colliders, keeps them spaced apart, and records each with
 * a last-used time. StartSpawning then waits and places an initial batch at the positions nearest
 * the player, with staggered delays. After a further delay it spawns one floater every spawnRate
 * seconds near the player. StopSpawning stops that coroutine and destroys every floater held in
 * the prefabs list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NightmareModeLevelFloater : MonoBehaviour {

    public GameObject prefab;
    [Tooltip("The time to wait before it spawns the initial prefabs")]
    public float initialSpawnDelay;
    [Tooltip("The amount of prefabs to spawn initially")]
    public int initialSpawnCount;
    [Tooltip("Randomly activates the initial spawns between 0 and the time specified")]
    public float initialSpawnActivationDelay;
    [Tooltip("The delay until it start spawning subsequent prefabs (after the initial spawn)")]
    public float spawnDelay;
    [Tooltip("The rate that each prefab will spawn (after the initial spawn)")]
    public float spawnRate;
    [Tooltip("The min and max distance to place the prefabs apart from one another")]
    public FloatRange distanceApartRange;

    private Coroutine spawnCoroutine;
    private GameObject spawnParent;
    /// <summary>
    /// Maps each candidate position to the Time.time it was last used. Entries start at the time of
    /// Start, so none qualifies for the 3 s cooldown until 3 s after Start.
    /// </summary>
    private Dictionary<Vector3, float> possiblePositions = new Dictionary<Vector3, float>();
    private List<GameObject> prefabs = new List<GameObject>();


    public void StartSpawning() {
        spawnCoroutine = StartCoroutine(SpawnCo());
    }
    public void StopSpawning() {
        if(spawnCoroutine != null) {
            StopCoroutine(spawnCoroutine);
        }
        foreach(GameObject prefab in prefabs) {
            Destroy(prefab);
        }
        prefabs.Clear();
    }
    /// <summary>
    /// Calls SpawnSingleFloater count times; a call that finds no eligible position places nothing.
    /// spawnParent is created by SpawnCo, so StartSpawning must have run first.
    /// </summary>
    public void SpawnAroundPosition(Vector3 pos, int count) {
        for(int i=0; i<count; ++i) {
            SpawnSingleFloater();
        }
    }
    IEnumerator SpawnCo() {
        // Each run creates a new parent object for the floaters it places.
        spawnParent = new GameObject("NightmareModeFloaterSpawns");
        prefabs.Clear();
        yield return new WaitForSeconds(initialSpawnDelay);
        List<Vector3> tempPositions = new List<Vector3>(possiblePositions.Keys.ToList());
        // Nearest positions come first, so the initial batch fills in closest to where the player
        // stands when the delay ends.
        tempPositions = tempPositions.OrderBy(x => Vector3.Distance(x, PlayerController.instance.transform.position)).ToList();

        for(int i=0; i<initialSpawnCount; ++i) {
            if(tempPositions.Count > 0) {
                // pos is a fresh local each iteration, so each delayed callback keeps its own
                // position.
                Vector3 pos = tempPositions[0];
                tempPositions.RemoveAt(0);
                this.ExecuteAfter(Random.Range(0f, initialSpawnActivationDelay), () => {
                    GameObject newFloater = Instantiate(prefab, pos, Quaternion.Euler(0, Random.Range(0, 360), 0));
                    newFloater.transform.SetParent(spawnParent.transform);
                    prefabs.Add(newFloater);
                });
            }
        }
        
        yield return new WaitForSeconds(spawnDelay);
        while(true) {
            SpawnSingleFloater();
            yield return new WaitForSeconds(spawnRate);
        }
    }

    /// <summary>
    /// Only positions unused for over 3 s qualify. It tries within 5 units of the player, then
    /// widens through radii 8, 13, 18 and so on up to 48, stopping at the first radius with any
    /// match. The chosen position is stamped with the current time.
    /// </summary>
    private void SpawnSingleFloater() {
        List<KeyValuePair<Vector3, float>> possibles = possiblePositions
                .Where(x => Time.time - x.Value > 3f && Vector3.Distance(x.Key, PlayerController.instance.transform.position) < 5).ToList();
        if (possibles.Count <= 0) {
            for (int i = 8; i < 50; i += 5) {
                possibles = possiblePositions
                .Where(x => Time.time - x.Value > 3f && Vector3.Distance(x.Key, PlayerController.instance.transform.position) < i).ToList();
                if (possibles.Count > 0) {
                    break;
                }
            }
        }

        if (possibles.Count > 0) {
            Vector3 chosenPos = possibles.RandomElement().Key;
            possiblePositions[chosenPos] = Time.time;
            GameObject newFloater = Instantiate(prefab, chosenPos, Quaternion.Euler(0, Random.Range(0, 360), 0));
            newFloater.transform.SetParent(spawnParent.transform);
            prefabs.Add(newFloater);
        }
    }

    void Start() {
        float maxLevelDist = 50f;
        // iterations is 100, so i and j run from -100 to 99 and each sample sits at 0.5 × index.
        // This gives a 200 × 200 grid from -50 to 49.5 at height 0, with inclusive boundary
        // checks.
        int iterations = (int)maxLevelDist * 2;
        for (int i = -iterations; i < iterations; ++i) {
            for (int j = -iterations; j < iterations; ++j) {
                Vector3 raycastDir = new Vector3(i / (float)iterations, 0, j / (float)iterations);
                Vector3 raycastPos = new Vector3(maxLevelDist * raycastDir.x, 0, maxLevelDist * raycastDir.z);
                if (raycastPos.x >= GameController.instance.GetMinLevelBoundary().x &&
                    raycastPos.x <= GameController.instance.GetMaxLevelBoundary().x &&
                    raycastPos.z >= GameController.instance.GetMinLevelBoundary().z &&
                    raycastPos.z <= GameController.instance.GetMaxLevelBoundary().z) {

                    if (Physics.OverlapSphere(raycastPos, 0.3f, LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Highlight, Layers.Furniture)).Length <= 0) {
                        bool isFarEnoughAway = true;
                        // The spacing is redrawn for each candidate and tested against positions
                        // already accepted, so earlier grid points in scan order win.
                        float targetDist = distanceApartRange.GetRandom();
                        foreach(Vector3 pos in possiblePositions.Keys) {
                            if(Vector3.Distance(pos, raycastPos) < targetDist) {
                                isFarEnoughAway = false;
                                break;
                            }
                        }
                        if(isFarEnoughAway && !possiblePositions.ContainsKey(raycastPos)) {
                            possiblePositions.Add(raycastPos, Time.time);
                        }
                    }
                }
            }
        }
    }
}
