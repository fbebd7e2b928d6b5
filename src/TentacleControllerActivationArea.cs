/*
 * Activates the parent TentacleController while the player stands in this trigger farther than the
 * safety-net distance from the trunk inventory object, then destroys this area so activation
 * happens only once.
 */
using Pathfinding;
using UnityEngine;

public class TentacleControllerActivationArea : MonoBehaviour
{
    private TentacleController tentacleController;

    void Awake()
    {
        tentacleController = GetComponentInParent<TentacleController>();
    }

    private void OnTriggerStay(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            if (Vector3.Distance(Singleton<TrunkInventoryController>.instance.transform.position, Singleton<PlayerController>.instance.transform.position) > Singleton<GameSettings>.instance.VanEnemySafetyNetDistance)
            {
                tentacleController.Activate();
                Destroy(gameObject);
            }
        }
    }
}
