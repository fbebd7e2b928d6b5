/*
 * Breaks an object apart by giving every direct child of each shatter object a convex MeshCollider
 * and a Rigidbody. Explosion force is then applied every frame while explodeTime is positive. A
 * separate countdown in cleanTime later removes those colliders and rigidbodies, leaving the
 * pieces where they came to rest.
 */
using UnityEngine;
using System.Collections.Generic;


public class Shatter : MonoBehaviour {

  private float explosionForce = 2000;
  public GameObject[] shatterObjs;
  public float explodeTime;
  private List<Rigidbody> rigidbodies;
  public Vector3 explosionPoint;

  public float cleanTime;
  private bool init;

  void OnEnable() {
    // Init runs on every enable, so enabling the object again adds another MeshCollider to each
    // piece.
    Init();
  }

  void Init() {
    rigidbodies = new List<Rigidbody>();

    foreach(var obj in shatterObjs) {
      // Iterating a Transform visits only its direct children, not deeper descendants.
      foreach(Transform t in obj.transform) {
        var meshCollider = t.gameObject.AddComponent<MeshCollider>();
        // Convex is required for a MeshCollider to collide while its Rigidbody is non-kinematic.
        meshCollider.convex = true;

        var rb = t.gameObject.GetOrAddComponent<Rigidbody>();
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rigidbodies.Add(rb);
      } //End of for
    } //end of for

    init = true;
  }

  void Update() {
    if(init) {
      // explodeTime acts as a duration that ShatterExplode counts down, so force keeps coming
      // until it drops to zero or below.
      if(explodeTime > 0) {
        ShatterExplode();
      }
    }

    if(cleanTime > 0) {
      cleanTime -= Time.deltaTime;
      // Only a step that goes strictly below zero triggers cleanup; after that, cleanTime is
      // negative, so cleanup happens once.
      if(cleanTime < 0)
        CleanRigidbodies();
    }
  }

  public void ShatterExplode() {
    explodeTime -= Time.deltaTime;

    // Scaled by frame time, so the total push does not depend on frame rate; at a frame time of
    // 0.02, each frame adds 40 with a radius of 50.
    float f = explosionForce * Time.deltaTime;
    foreach(var rb in rigidbodies) {
      rb.AddExplosionForce(f, explosionPoint, 50f);
    }
  }

  public void CleanRigidbodies() {
    foreach(var rb in rigidbodies) {
      // Removes the collider that Init added along with the rigidbody, so the pieces stop
      // simulating.
      Destroy(rb.gameObject.GetComponent<MeshCollider>());
      Destroy(rb);
    }
  }
}
