/*
 * Turns each direct child into a physics piece at Awake and blows the pieces apart on
 * ShatterExplode. After cleanTime seconds, it removes their colliders and rigidbodies and then
 * this component, so the pieces stay where they stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyShatter : MonoBehaviour
{
    public float cleanTime;
    private bool hasExploded = false;
    private List<Rigidbody> rigidbodies = new List<Rigidbody>();
    private float cleanTimer;

    public void ShatterExplode(float explosionForce, Vector3 explosionPoint, float explosionRadius)
    {
        foreach (Rigidbody rigidbody in rigidbodies)
        {
            rigidbody.AddExplosionForce(explosionForce, explosionPoint, explosionRadius);
        }
        hasExploded = true;
        // Calling this again restarts the timer from the latest explosion.
        cleanTimer = Time.time + cleanTime;
    }

    private void Awake()
    {
        foreach (Transform child in transform)
        {
            // Iterating a Transform visits direct children only. Unity requires a convex
            // MeshCollider when it is paired with a non-kinematic Rigidbody.
            MeshCollider coll = child.gameObject.AddComponent<MeshCollider>();
            coll.convex = true;
            Rigidbody rigidbody = child.gameObject.AddComponent<Rigidbody>();
            rigidbodies.Add(rigidbody);
        }
    }

    private void Update()
    {
        if (hasExploded && cleanTimer < Time.time)
        {
            CleanRigidbodies();
        }
    }

    private void CleanRigidbodies()
    {
        foreach (Rigidbody rigidbody in rigidbodies)
        {
            Destroy(rigidbody.gameObject.GetComponent<MeshCollider>());
            Destroy(rigidbody);
        }
        // Destroying this component also stops Update, so the cleanup runs only once.
        Destroy(this);
    }
}
