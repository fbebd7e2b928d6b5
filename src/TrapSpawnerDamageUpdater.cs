/*
 * Lets traps without a collider event still affect the player, by testing the distance from the
 * player to each registered trap transform every frame. In each frame, the first trap within
 * damageAreaDistance triggers the callback once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TrapSpawnerDamageUpdater : MonoBehaviour {
    List<Transform> damageAreas = new List<Transform>();
    float damageAreaDistance;
    Action<Collider> onPlayerStayInTrapCallback;

    public void AddTrap(HackTrapSpawnerDamageArea damageArea, Action<Collider> onPlayerStayInTrapCallback) {
        // Each call overwrites the callback and the radius, so every registered trap uses the
        // radius and callback of the most recent AddTrap.
        this.onPlayerStayInTrapCallback = onPlayerStayInTrapCallback;
        this.damageAreaDistance = damageArea.damageRadius;
        this.damageAreas.Add(damageArea.transform);
    }

    void Update() {
        if(this.damageAreas.Count > 0) {
            for(int i = 0; i < this.damageAreas.Count; i++) {
                // Destroyed traps compare equal to null and are skipped, but they stay in the
                // list.
                if(this.damageAreas[i] == null) continue;
                if(Vector3.Distance(this.damageAreas[i].position, PlayerController.instance.transform.position) < this.damageAreaDistance) {
                    if(this.onPlayerStayInTrapCallback != null) {
                        this.onPlayerStayInTrapCallback(null);
                    }
                    // The break limits the callback to one call per frame, even when traps
                    // overlap.
                    break;
                }
            }
        }
    }
}
