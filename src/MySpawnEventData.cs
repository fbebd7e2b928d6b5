/*
 * Editor-creatable asset holding a prefab to spawn, an attacher name and a detach flag.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Events/Spawning/Spawning Event Data")]
public class MySpawnEventData : ScriptableObject {
    public GameObject prefab;
    public string attacherName;
    public bool detachOnSpawn;
}
