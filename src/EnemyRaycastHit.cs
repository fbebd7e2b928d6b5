/*
 * Pairs a Unity raycast hit with a float weight, both set by the constructor.
 */
using UnityEngine;
using UnityEngine.Networking;

public class EnemyRaycastHit
{
    public EnemyRaycastHit(RaycastHit raycastHit, float weight)
    {
        this.raycastHit = raycastHit;
        this.weight = weight;
    }

    public RaycastHit raycastHit;
    public float weight;
}
