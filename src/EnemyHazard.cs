using UnityEngine;

/// <summary>
/// Class is used so camera knows when to zoom out and when to allow zoom in
/// </summary>
public class EnemyHazard : MonoBehaviour
{
    //This is used so that the CameraController can know whether or not to allow 
    //the player to zoom in closer or to the normal position because an enemy is around.
    [HideInInspector]
    public bool IsAttackingPlayer;

    /// <summary>
    /// Registers itself on Awake; subclasses that override this must call the base so the hazard is
    /// still registered.
    /// </summary>
    protected virtual void Awake()
    {
        HazardController.RegisterEnemyHazard(this);
    }
}
