/*
 * Exposes a damage value, whether it can hurt the player, and a trigger-enter callback.
 */
using UnityEngine;

public interface IDamageCollider
{
    float damage { get; }

    bool canDamagePlayer { get; }

    void OnTriggerEnter(Collider coll);
}
