/*
 * Each time the component is enabled, places one prefab instance on a random ring around the
 * player, facing the player but turned aside by a random yaw.
 */
using UnityEngine;

public class PrefabSpawnerAroundPlayer : MonoBehaviour {

    public GameObject prefab;
    public float minSpawnRadius;
    public float maxSpawnRadius;
    public float minRotationVariance;
    public float maxRotationVariance;

    [HideInInspector]
    public GameObject spawnedObject;


    void OnEnable() {
        Spawn();
    }

	public void Spawn() {
        // 360 degrees
        Vector3 pos = PlayerController.instance.transform.position;
        float rot = Random.Range(0f, 360f);

        // calculate radius
        float spawnRadius = Mathf.Lerp(minSpawnRadius, maxSpawnRadius, Random.value);

        // find position
        pos.x += spawnRadius * Mathf.Sin(rot * Mathf.Deg2Rad);
        // Sin feeds x and cos feeds z, so 0° points along +z; at 90° with radius 10 the spawn
        // lands 10 units along +x.
        pos.z += spawnRadius * Mathf.Cos(rot * Mathf.Deg2Rad);

        // calculate direction vector
        Vector3 dir = PlayerController.instance.transform.position - pos;

        // calculate rotation quaterion
        Quaternion targetRotation = Quaternion.LookRotation(dir);

        // apply rotation variance (around Y-axis)
        float rotationAngleVariance = Random.Range(minRotationVariance, maxRotationVariance);
        // Half the time the variance is negated: with min 10 and max 30, the yaw offset is between
        // 10 and 30 degrees either way.
        if(Random.value < 0.5f) { rotationAngleVariance = Random.Range(-minRotationVariance, -maxRotationVariance); }
        targetRotation *= Quaternion.AngleAxis(rotationAngleVariance, Vector3.up);

        // Only the latest instance is kept in spawnedObject.
        spawnedObject = GameObject.Instantiate(prefab, pos, targetRotation);
    }
}
