using UnityEngine;

/// <summary>
/// Marks an object that melee attacks can hit; breakable objects require it.
/// </summary>
public class MeleeHitTarget : MonoBehaviour
{
}
