/*
 * Each frame, casts a line from 1.25 units above the player to a marker at the bounce light's
 * original spot; if a wall, door or highlighted object blocks it, the light moves to the hit
 * point's x and z, keeping its own height. With no hit, or a Highlight-layer hit that has a
 * ProceduralFurniture child, the light returns to the marker's local position. Awake creates the
 * marker, which Update needs.
 */
using UnityEngine;

public class FlashlightController : MonoBehaviour
{
    public GameObject bouncePointLight;

    private RaycastHit bouncePointLightHitInfo;
    private GameObject bouncePointLightStartingPosition;

    private void Update()
    {
        if (Physics.Linecast(
            Singleton<PlayerController>.instance.transform.position + Vector3.up * 1.25f,
            bouncePointLightStartingPosition.transform.position,
            out bouncePointLightHitInfo,
            LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Highlight)))
        {
            if (bouncePointLightHitInfo.transform.gameObject.layer == LayerMask.NameToLayer(Layers.Highlight) &&
                bouncePointLightHitInfo.transform.GetComponentInChildren<ProceduralFurniture>())
            {
                bouncePointLight.transform.localPosition = bouncePointLightStartingPosition.transform.localPosition;
            }
            else
            {
                bouncePointLight.transform.position = new Vector3(
                    bouncePointLightHitInfo.point.x,
                    bouncePointLight.transform.position.y,
                    bouncePointLightHitInfo.point.z);
            }
        }
        else
        {
            bouncePointLight.transform.localPosition = bouncePointLightStartingPosition.transform.localPosition;
        }
    }

    private void Awake()
    {
        bouncePointLightStartingPosition = new GameObject("bounce_point_light (starting pos)");
        // Sharing the light's parent makes the marker's localPosition a valid local position for
        // the light itself.
        bouncePointLightStartingPosition.transform.SetParent(bouncePointLight.transform.parent);
        bouncePointLightStartingPosition.transform.localPosition = bouncePointLight.transform.localPosition;
    }
}
