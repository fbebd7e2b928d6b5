/*
 * Breaks a pre-split mesh apart with physics. Init marks every child that has a MeshRenderer as a
 * DynamicShard and records it. Shatter finds the colliders within explosionRadius, and for each
 * one that belongs to a recorded shard it enables the collider, passes its transform to
 * LocalSettings' garbage, makes the body non-kinematic and pushes it with an impulse explosion. A
 * coroutine freezes each shard again once its body sleeps. Init must run before Shatter, or no
 * collider matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DynamicObject : MonoBehaviour
{
    [SerializeField]
    float explosionForce;
    [SerializeField]
    float explosionRadius;
    [SerializeField]
    float upwardsModifier;
    [SerializeField]
    float explosionOffset;

    [SerializeField]
    float sphereCastRadius;

    List<DynamicShard> shards = new List<DynamicShard>();

    public void Shatter(Vector3 direction)
    {
        var cols = Physics.OverlapSphere(transform.position, explosionRadius);

        foreach (var col in cols)
        {
            foreach (var shard in shards)
            {
                if (col.gameObject == shard.gameObject)
                {
                    col.enabled = true;
                    Singleton<LocalSettings>.instance.PutObjectInGarbage(col.transform);

                    var rb = col.gameObject.GetOrAddComponent<Rigidbody>();
                    rb.isKinematic = false;

                    // The explosion centre sits explosionOffset behind the object along direction,
                    // so shards are pushed mostly along direction; for example, direction (1,0,0)
                    // with offset 0.5 puts the centre 0.5 units toward -x.
                    var splosionPos = transform.position - direction * explosionOffset;
                    rb.AddExplosionForce(explosionForce, splosionPos, explosionRadius, upwardsModifier, ForceMode.Impulse);

                    StartCoroutine(RemoveRigidbodyOnceSleepingCo(rb, col));

                    // A collider matches at most one shard, so the scan of the shard list stops
                    // here.
                    break;
                }
            }
        }
    }

    public void Init()
    {
        foreach (var mr in GetComponentsInChildren<MeshRenderer>(true))
        {
            var dynamicShard = mr.gameObject.GetOrAddComponent<DynamicShard>();
            shards.Add(dynamicShard);
        }
    }

    IEnumerator RemoveRigidbodyOnceSleepingCo(Rigidbody rb, Collider coll)
    {
        // Polls once per physics step, and only then disables the collider and makes the body
        // kinematic, so the shard stays fixed where it came to rest.
        while (!rb.IsSleeping())
            yield return new WaitForFixedUpdate();

        coll.enabled = false;
        rb.isKinematic = true;
    }
}
