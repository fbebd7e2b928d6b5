/*
 * Populates a level with ambient birds and insects. AccountForWeather, if used, must run before
 * SpawnAmbientSounds, since it only narrows the count ranges that spawning later draws from. Bird
 * handling picks a random set of trees in the scene, and a coroutine keeps that many trees
 * occupied. Insect handling builds a grid of outdoor points and spreads insect spawners across it,
 * each of which later wanders over the same grid.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AmbientTreeController : MonoBehaviour {

    public IntRange numTreesToSpawnBirdsIn;
    public List<GameObject> cricketPrefabs;
    public IntRange numCricketsToSpawn;
    public List<GameObject> cicataPrefabs;
    public IntRange numCicatasToSpawn;
    public float insectMinDistanceApart;

    public MyAudioEventData cricketAmbience;

    /// <summary>
    /// Drawn once per HandleBirds; the top-up coroutine keeps trying to return to this many
    /// occupied trees.
    /// </summary>
    private int chosenNumTreesToSpawnBirdsIn;
    private List<TreeAmbientSoundBirdSpawner> birdSpawners = new List<TreeAmbientSoundBirdSpawner>();
    private List<AmbientSoundInsectSpawner> insectSpawners = new List<AmbientSoundInsectSpawner>();
    
    /// <summary>
    /// Edits the serialized ranges in place, so repeated calls compound. Any weather other than
    /// LightRain or Thunderstorms leaves them alone. Each bound is lowered by the difficulty but
    /// floored at 1: under Thunderstorms a range of 2 to 5 becomes 1 to 2.
    /// </summary>
    public void AccountForWeather(WeatherEnum weather) {
        int difficulty = 0;
        bool randomIsLow = Random.value < 0.5f;
        switch (weather) {
            case WeatherEnum.LightRain:
                difficulty = 1;
                numTreesToSpawnBirdsIn.min = Mathf.Max(1, numTreesToSpawnBirdsIn.min - difficulty);
                numTreesToSpawnBirdsIn.max = Mathf.Max(1, numTreesToSpawnBirdsIn.max - difficulty);
                numCricketsToSpawn.min = Mathf.Max(1, numCricketsToSpawn.min - difficulty);
                numCricketsToSpawn.max = Mathf.Max(1, numCricketsToSpawn.max - difficulty);
                numCicatasToSpawn.min = Mathf.Max(1, numCicatasToSpawn.min - difficulty);
                numCicatasToSpawn.max = Mathf.Max(1, numCicatasToSpawn.max - difficulty);
                break;
            case WeatherEnum.Thunderstorms:
                difficulty = 3;
                numTreesToSpawnBirdsIn.min = Mathf.Max(1, numTreesToSpawnBirdsIn.min - difficulty);
                numTreesToSpawnBirdsIn.max = Mathf.Max(1, numTreesToSpawnBirdsIn.max - difficulty);
                numCricketsToSpawn.min = Mathf.Max(1, numCricketsToSpawn.min - difficulty);
                numCricketsToSpawn.max = Mathf.Max(1, numCricketsToSpawn.max - difficulty);
                numCicatasToSpawn.min = Mathf.Max(1, numCicatasToSpawn.min - difficulty);
                numCicatasToSpawn.max = Mathf.Max(1, numCicatasToSpawn.max - difficulty);
                // Half of thunderstorms silence one insect type entirely, each type equally
                // likely, so about 25% each; setting 0 here overrides the floor of 1 above.
                if(randomIsLow) {
                    if(Random.value < 0.5f) {
                        numCicatasToSpawn.min = 0;
                        numCicatasToSpawn.max = 0;
                    } else {
                        numCricketsToSpawn.min = 0;
                        numCricketsToSpawn.max = 0;
                    }
                }
                break;
        }
    }

    public void SpawnAmbientSounds() {
        HandleBirds();
        HandleCricketsAndCicatas();
    }

    /// <summary>
    /// Spacing is 1.5 units from -50 up to 49, giving 67 values per axis and 67 × 67 candidates
    /// before filtering.
    /// </summary>
    private void HandleCricketsAndCicatas() {
        List<Vector3> spawnPositions = new List<Vector3>();
        float cellSize = 1.5f;
        for (float i = -50f; i < 50f; i += cellSize) {
            for (float j = -50f; j < 50f; j += cellSize) {
                Vector3 potentialSpawnPos = new Vector3(i, 2f, j);
                // Level boundaries are exclusive here; a point exactly on an edge is dropped.
                if (potentialSpawnPos.x > GameController.instance.GetMinLevelBoundary().x &&
                    potentialSpawnPos.x < GameController.instance.GetMaxLevelBoundary().x &&
                    potentialSpawnPos.z > GameController.instance.GetMinLevelBoundary().z &&
                    potentialSpawnPos.z < GameController.instance.GetMaxLevelBoundary().z) {

                    // The house test uses height 2, and only points that pass are lowered to the
                    // insects' spawn height.
                    if (!RoomController.instance.IsPointInsideHouse(potentialSpawnPos)) {
                        potentialSpawnPos.y = -1.875f;

                        spawnPositions.Add(potentialSpawnPos);
                    }
                }
            }
        }

        // Each count is drawn once before spawning.
        int numCrickets = numCricketsToSpawn.GetRandom();
        for (int i = 0; i < numCrickets; ++i) {
            SpawnInsect(cricketPrefabs.RandomElement(), spawnPositions);
        }

        int numCicatas = numCicatasToSpawn.GetRandom();
        for (int i = 0; i < numCicatas; ++i) {
            SpawnInsect(cicataPrefabs.RandomElement(), spawnPositions);
        }
    }
    /// <summary>
    /// Drops every candidate closer than insectMinDistanceApart to an already spawned insect. If
    /// that leaves nothing, spacing is ignored and any grid point is used; only an empty grid
    /// spawns nothing. The new spawner gets the full unfiltered list, so its later hops ignore
    /// spacing.
    /// </summary>
    private void SpawnInsect(GameObject insectPrefab, List<Vector3> spawnPositions) {
        List<Vector3> collatedSpawnPositions = new List<Vector3>(spawnPositions);
        foreach(AmbientSoundInsectSpawner insectSpawner in insectSpawners) {
            collatedSpawnPositions.RemoveAll(x => Vector3.Distance(insectSpawner.transform.position, x) < insectMinDistanceApart);
        }
        GameObject spawnedInsect = null;
        if(collatedSpawnPositions.Count > 0) {
            spawnedInsect = Instantiate(insectPrefab, collatedSpawnPositions.RandomElement(), Quaternion.identity);
            LocalSettings.instance.PutObjectInGarbage(spawnedInsect.transform);
        } else if(spawnPositions.Count > 0) {
            spawnedInsect = Instantiate(insectPrefab, spawnPositions.RandomElement(), Quaternion.identity);
            LocalSettings.instance.PutObjectInGarbage(spawnedInsect.transform);
        }
        if(spawnedInsect != null) {
            // The prefab must carry an AmbientSoundInsectSpawner; otherwise GetComponent returns
            // null and Setup fails.
            AmbientSoundInsectSpawner insectSpawner = spawnedInsect.GetComponent<AmbientSoundInsectSpawner>();
            insectSpawner.Setup(spawnPositions);
            insectSpawners.Add(insectSpawner);
        }
    }


    /// <summary>
    /// Every tree spawner in the scene gets Setup(this), but only the chosen count spawn birds.
    /// Trees are drawn without repeats, so when fewer trees exist than the count, the extra
    /// iterations do nothing.
    /// </summary>
    private void HandleBirds() {
        chosenNumTreesToSpawnBirdsIn = numTreesToSpawnBirdsIn.GetRandom();
        birdSpawners = FindObjectsOfType<TreeAmbientSoundBirdSpawner>().ToList();
        birdSpawners.ForEach(x => x.Setup(this));

        List<TreeAmbientSoundBirdSpawner> tempBirdSpawners = new List<TreeAmbientSoundBirdSpawner>(birdSpawners);
        for (int i = 0; i < chosenNumTreesToSpawnBirdsIn; ++i) {
            if (tempBirdSpawners.Count > 0) {
                TreeAmbientSoundBirdSpawner birdSpawner = tempBirdSpawners.RandomElementAndRemove();
                birdSpawner.SpawnBirds();
            }
        }

        StartCoroutine(SpawnMoreBirdsInTreesCo());
    }

    /// <summary>
    /// Every 20 s, tops up empty trees until the occupied count reaches the chosen number: with 4
    /// chosen and 1 occupied, up to 3 empty trees get birds. The loop ends only when Unity stops
    /// the coroutine, such as when this object is destroyed or deactivated.
    /// </summary>
    IEnumerator SpawnMoreBirdsInTreesCo() {
        while(true) {
            yield return new WaitForSeconds(20);
            int numTreesWithBirds = birdSpawners.Count(x => x.HasBirdsInTree());
            List<TreeAmbientSoundBirdSpawner> tempBirdSpawners = new List<TreeAmbientSoundBirdSpawner>(birdSpawners.Where(x => !x.HasBirdsInTree()));
            for(int i=numTreesWithBirds; i<chosenNumTreesToSpawnBirdsIn; ++i) {
                if (tempBirdSpawners.Count > 0) {
                    TreeAmbientSoundBirdSpawner birdSpawner = tempBirdSpawners.RandomElementAndRemove();
                    birdSpawner.SpawnBirds();
                }
            }
        }
    }
}
