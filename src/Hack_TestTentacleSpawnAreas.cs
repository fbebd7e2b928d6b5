/*
 * Each frame, logs whether this object's position passes a series of tentacle spawn checks. First,
 * a ray cast from 10 units above, 15 units down, must hit Floor-layer ground tagged as exterior
 * ground floor. Second, no Default, Walls or Furniture collider may lie within 0.21 units. Third,
 * a collider tagged as a tentacle spawn area must lie on the IgnoreRaycast layer within 0.1 units.
 * When the second check fails, each blocking collider is logged with its object as the log
 * context.
 */
using System.Linq;
using UnityEngine;

public class Hack_TestTentacleSpawnAreas : MonoBehaviour 
{
    RaycastHit hitInfo;
    int layerMask;
    int radiusLayerMask;
    int spawnAreaLayerMask;

    void Awake()
    {
        layerMask = LayerMask.GetMask(Layers.Floor);
        radiusLayerMask = LayerMask.GetMask(Layers.Default, Layers.Walls, Layers.Furniture);
        spawnAreaLayerMask = LayerMask.GetMask(Layers.IgnoreRaycast);
    }

    void Update () 
    {
        bool shouldSpawn = false;
        // The 15-unit ray starting 10 up reaches floors up to 5 units below the object.
        if (Physics.Raycast(transform.position + Vector3.up * 10, Vector3.down, out hitInfo, 15, layerMask))
        {
            if (hitInfo.transform.CompareTag(Tags.ExteriorGroundFloor))
            {
                shouldSpawn = true;
            }
            else
            {
                shouldSpawn = false;
            }
        }
        else
        {
            shouldSpawn = false;
        }

        if (shouldSpawn)
        {
            var cols = Physics.OverlapSphere(transform.position, 0.21f, radiusLayerMask).ToList();
            if (cols.Count == 0)
            {
                var cols2 = Physics.OverlapSphere(transform.position, .1f, spawnAreaLayerMask).ToList();
                if(cols2.Exists(x => x.CompareTag(Tags.TentacleSpawnArea)))
                {
                    Debug.Log("can spawn");
                }
                else
                {
                    Debug.Log("can NOT spawn");
                }
            }
            else
            {
                Debug.Log("can NOT spawn");
                cols.ForEach(x => Debug.Log(x.name, x.gameObject));
            }
        }
        else
        {
            Debug.Log("can NOT spawn");
        }
	}
}
