/*
 * Spawns instances of a prefab around this object or around the player, in random positions.
 * OnEnable rolls how many spawns a Count spawner may make, resets the start delay, and can spawn
 * once at once. Update waits out the delay, then spends accumulated time in spawnInterval steps,
 * with one spawn per step. Count spawners stop when spawnsLeft reaches zero, while Rate spawners
 * keep going. maxCount caps how many tracked instances exist, and the oldest one is destroyed
 * first.
 */
using UnityEngine;
using System.Collections.Generic;


public class PrefabSpawner : MonoBehaviour {

  public enum SpawnVolume {
    Box,
    Sphere,
  }

  public enum SpawnType {
    Count,
    Rate
  }

  public enum SpawnRotation {
    Parent,
    Prefab,
    Random
  }

  public enum SpawnAround {
    Object,
    Player,
  }

  public GameObject[] prefabs;
  public float startDelay;
  private float startTimer;

  public SpawnAround spawnAround;
  public Vector3 playerOffset;

  public SpawnVolume spawnVolume;
  public Vector3 spawnBounds;

  public SpawnType spawnType;

  public int countMin;
  public int countMax = 1;
  /// <summary>
  /// Decremented by every spawn, including those from Rate spawners, but only Count spawners check
  /// it.
  /// </summary>
  private int spawnsLeft;

  public float spawnInterval = 0.3f;
  /// <summary>
  /// Zero or less means no cap.
  /// </summary>
  public float maxCount;

  public SpawnRotation rotation;

  public float scaleMinMulti = 1f;

  public bool detachOnSpawn;

  public bool spawnOnStart = true;

  private float timeLapsed;
  private List<GameObject> allSpawns = new List<GameObject>();

  private void OnEnable() {
    // The integer Range excludes its maximum, hence the +1; countMin 0 and countMax 1 give 0 or 1
    // spawns.
    spawnsLeft = UnityEngine.Random.Range(countMin, countMax + 1);

    startTimer = startDelay;

    if(spawnOnStart) {
      // This immediate spawn uses up one of spawnsLeft and ignores startDelay.
      Spawn();
    }
  }

  private void Update() {
    //If we are spawning a set number of items, then do nothing when we spawned them all.  
    if(spawnType == SpawnType.Count && spawnsLeft <= 0)
      return;

    // A negative startDelay skips the wait altogether.
    if(startDelay >= 0) {
      startTimer -= Time.deltaTime;
      if(startTimer > 0)
        return;
    }

    timeLapsed += Time.deltaTime;

    //Protect against too-high spawn rates to avoid any "room full" issues.  
    while(timeLapsed >= spawnInterval) {
      if(spawnType == SpawnType.Count && spawnsLeft <= 0)
        return;

      timeLapsed -= spawnInterval;

      // With maxCount 3 and three tracked spawns, the oldest one is destroyed before the fourth
      // appears.
      if(maxCount > 0 && allSpawns.Count >= maxCount) {
        //Remove the eldest spawn.  
        Destroy(allSpawns[0]);
        allSpawns.RemoveAt(0);
      }

      Spawn();
    }
  }

  private void Spawn() {
    // Always uses the first prefab in the array.
    var prefab = prefabs[0];
    var pos = transform.position;

    if(spawnAround == SpawnAround.Player) {
      pos = PlayerController.instance.transform.position + playerOffset;
    }

    // Each axis gets an independent uniform offset within plus or minus spawnBounds, which forms a
    // box around the base point.
    pos.x += UnityEngine.Random.Range(-spawnBounds.x, spawnBounds.x);
    pos.y += UnityEngine.Random.Range(-spawnBounds.y, spawnBounds.y);
    pos.z += UnityEngine.Random.Range(-spawnBounds.z, spawnBounds.z);
    var rot = transform.rotation;
    if(rotation == SpawnRotation.Random)
      rot = UnityEngine.Random.rotation;
    else if(rotation == SpawnRotation.Prefab)
      rot = prefab.transform.rotation;

    var newObj = Instantiate(prefab, pos, rot);
    // Spawns that stay parented move with the spawner and are destroyed along with it.
    if(!detachOnSpawn) {
      newObj.transform.parent = transform;
    }

    spawnsLeft--;
    allSpawns.Add(newObj);
  } //End of function 
}
