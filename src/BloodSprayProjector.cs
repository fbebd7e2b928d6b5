/*
 * Spawns at most one blood decal on wake: a wall decal where a short forward ray hits, otherwise a
 * ground decal placed some random distance ahead after a delay that grows with that distance. The
 * delayed spawn runs as a coroutine on the GameController singleton rather than on this component.
 */
using System.Collections;
using UnityEngine;

public class BloodSprayProjector : MonoBehaviour
{
    public FloatRange groundDistance;
    public FloatRange groundSpawnDelay;
    public LayerMask groundDecalMask;
    public GameObject groundDecalPrefab;
    public bool zeroOutGroundDecalXZ;

    public LayerMask wallDecalMask;
    public GameObject wallDecalPrefab;

    public float rayDistance = 1.0f;
    [Range(0f, 1f)]
    public float chanceToSpawn = 1.0f;

    private void Awake()
    {
        // This roll happens once per object, and a chance of 0 never spawns anything.
        if (Random.value < this.chanceToSpawn)
        {
            if (Physics.Raycast(this.transform.position, this.transform.forward, out RaycastHit hitInfo, rayDistance, this.wallDecalMask))
            {
                GameObject.Instantiate(this.wallDecalPrefab, hitInfo.point, Quaternion.LookRotation(hitInfo.normal));
            }
            else
            {
                var distance = this.groundDistance.GetRandom(true);

                // Casts straight down up to 5 units from the point ahead, and if no floor is found
                // there, nothing spawns.
                if (Physics.Raycast(this.transform.position + this.transform.forward * distance, Vector3.down, out hitInfo, 5f, this.groundDecalMask))
                {
                    Singleton<GameController>.instance.StartCoroutine(this.SpawnGroundDecalCo(this.groundDecalPrefab, distance, hitInfo, this.transform.forward));
                }
            }
        }
    }

    private IEnumerator SpawnGroundDecalCo(GameObject prefab, float distance, RaycastHit hitInfo, Vector3 direction)
    {
        // Maps the distance into 0..1 within groundDistance and picks the matching delay; for
        // example, distance 2 in 1..3 with a delay range of 0.2..0.6 waits 0.4 seconds.
        yield return new WaitForSeconds(Mathf.Lerp(this.groundSpawnDelay.min, this.groundSpawnDelay.max, Mathf.Lerp(0f, 1f, Mathf.InverseLerp(this.groundDistance.min, this.groundDistance.max, distance))));

        var go = GameObject.Instantiate(prefab, hitInfo.point, Quaternion.LookRotation(direction));

        if (this.zeroOutGroundDecalXZ)
        {
            // Keeps only the yaw, so the decal lies along the spray direction without pitch or
            // roll.
            go.transform.localEulerAngles = new Vector3(0f, go.transform.localEulerAngles.y, 0f);
        }
    }
}
