/*
 * Runs a furniture throw as three chained coroutines: spin the object in place, lift it while
 * turning it toward the player, then launch it at the player with physics after a delay. Each
 * stage fires its event as it begins and starts the next stage with StartCoroutine when its loop
 * ends. OnCrash is raised when the thrown object's BreakableObject reports a break. Detachable
 * pieces are split off before the spin, and a temporary collider child stays on the main object
 * until release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FurnitureThrowAbility : MonoBehaviour
{
    /// <summary>
    /// Each event starts with an empty handler, so the stages can invoke it without a null check.
    /// </summary>
    public OnRotateEvent OnRotate = delegate (Transform a)  { };
    public OnLiftEvent OnLift = delegate (Transform a)      { };
    public OnThrowEvent OnPreThrow = delegate (Transform a) { };
    public OnThrowEvent OnThrow = delegate (Transform a)    { };

    public OnCrashEvent OnCrash = delegate (Collision a, Vector3 b, Vector3 c) { };

    public delegate void OnLiftEvent(Transform furnitureTransform);
    public delegate void OnCrashEvent(Collision coll, Vector3 crashPosition, Vector3 crashVelocity);
    public delegate void OnPreThrowEvent(Transform furnitureTransform);
    public delegate void OnThrowEvent(Transform furnitureTransform);
    public delegate void OnRotateEvent(Transform furnitureTransform);

    //Used to remember the collider clone we added to the main object.
    private GameObject mainObjectDetachableColliderCloneGo;

    private bool DoesThrowableObjectHaveDetachers(ThrowableObject mainObject)
    {
        return mainObject.detachableObjects != null && mainObject.detachableObjects.Count > 0;
    }

    public void ThrowFurniture(ThrowableObject mainObject, List<ThrowableObject> objects, Vector3 enemyPosition, float liftHeight, float liftDuration, float throwSpeed, float throwRate, float throwDelay, float rotateTowardsSpeed, float rotateTowardsDuration, float forceScale, float duration)
    {
        // Set before any coroutine runs, so the flag holds for the whole sequence.
        mainObject.hasBeenThrown = true;

        if (DoesThrowableObjectHaveDetachers(mainObject))
            HandleAnyObjectDetachers(mainObject);

        StartCoroutine(RotateTowardsPlayerCo(mainObject, rotateTowardsSpeed, rotateTowardsDuration, liftHeight, liftDuration, throwDelay, throwSpeed));
    }

    private void HandleAnyObjectDetachers(ThrowableObject mainObject)
    {
        if(mainObject.detachableObjects != null && mainObject.detachableObjects.Count > 0)
        {
            //Add a box: collider clone to the main object so that it can correctly collide with the floor.
            BoxCollider defaultCollider = mainObject.GetComponent<BoxCollider>();

            if (defaultCollider)
            {
                // The original box becomes solid, and a child copy with the same center and 0.1
                // more height is added, so a box of size (1, 2, 1) gets a clone of (1, 2.1, 1).
                defaultCollider.isTrigger = false;

                mainObjectDetachableColliderCloneGo = new GameObject("new_collider");
                mainObjectDetachableColliderCloneGo.transform.SetParent(mainObject.transform);
                mainObjectDetachableColliderCloneGo.transform.localPosition = Vector3.zero;
                mainObjectDetachableColliderCloneGo.transform.localEulerAngles = Vector3.zero;
                mainObjectDetachableColliderCloneGo.transform.localScale = Vector3.one;

                BoxCollider newCollider = mainObjectDetachableColliderCloneGo.AddComponent<BoxCollider>();
                newCollider.center = defaultCollider.center;
                newCollider.size = defaultCollider.size + new Vector3(0, 0.1f, 0);
            }
        }

        foreach (GameObject go in mainObject.detachableObjects)
        {
            if (go != null)
            {
                // Each piece moves to the main object's parent, so it no longer follows the main
                // object as it spins, lifts and flies.
                go.transform.SetParent(mainObject.transform.parent);

                Collider[] allCollidersOfDetachableObject = go.GetComponentsInChildren<Collider>();
                foreach(Collider currentCol in allCollidersOfDetachableObject)
                {
                    MeshCollider colMesh;
                    if (currentCol.GetType() == typeof(MeshCollider))
                    {
                        colMesh = (MeshCollider)currentCol;
                        // Unity needs a mesh collider on a non-kinematic Rigidbody to be convex,
                        // so each one is switched before a Rigidbody is added.
                        colMesh.convex = true;
                    }

                    currentCol.gameObject.AddComponent<FurnitureThrowDetachableObject>();
                    Rigidbody rb = currentCol.gameObject.GetOrAddComponent<Rigidbody>();
                }
            }
          
        }
    }

    private IEnumerator RotateTowardsPlayerCo(ThrowableObject throwableObject, float rotateSpeed, float rotateDuration, float liftHeight, float liftDuration, float throwDelay, float throwSpeed)
    {
        OnRotate(throwableObject.transform);

        throwableObject.isBeingControlled = true;
        throwableObject.moveAwayFromWallSpeed = 1f;
        throwableObject.canSmashOnContact = false;
        throwableObject.CanDamagePlayer(false);

        Collider coll = throwableObject.GetComponent<Collider>();
        Rigidbody rb = throwableObject.gameObject.GetOrAddComponent<Rigidbody>();
        rb.useGravity = false;
        // Kinematic with no gravity and the collider on, so the object turns only under script
        // control while its collider stays active.
        rb.isKinematic = true;
        coll.enabled = true;

        float elapsedTime = 0;
        int rotationRandomness = (Random.value < 0.5f) ? 1 : -1;

        Vector3 rotationPoint = throwableObject.transform.position;

        MeshRenderer meshRenderer = throwableObject.transform.GetComponentInChildren<MeshRenderer>();
        if(meshRenderer != null)
        {
            // Turning around the renderer's bounds center spins the object about its visible
            // middle rather than its pivot.
            rotationPoint = meshRenderer.bounds.center;
        }

        while (elapsedTime < rotateDuration)
        {
            // rotateSpeed is in degrees per second: at 90 with rotateDuration 1 and a 0.02 fixed
            // step, each step turns 1.8 degrees, for about 90 in total.
            throwableObject.transform.RotateAround(rotationPoint, Vector3.up, rotateSpeed * Time.fixedDeltaTime * rotationRandomness);

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // The lift runs as its own coroutine, so this one ends here.
        StartCoroutine(LiftObjectCo(throwableObject, liftHeight, liftDuration, throwDelay, throwSpeed));
    }

    private IEnumerator LiftObjectCo(ThrowableObject throwableObject, float liftHeight, float liftDuration, float throwDelay, float throwSpeed)
    {
        OnLift(throwableObject.transform);

        //Remove collider from floor object
        Collider coll = throwableObject.GetComponent<Collider>();
        Rigidbody rb = throwableObject.gameObject.GetOrAddComponent<Rigidbody>();
        rb.isKinematic = true;
        coll.enabled = false;
        throwableObject.CanShootToDestroy(true);

        float elapsedTime = 0;
        // The object rises at a constant speed: liftHeight 2 over liftDuration 0.5 gives 4 units
        // per second, or 0.08 per 0.02 fixed step.
        float liftSpeed = liftHeight / liftDuration;
        while (elapsedTime < liftDuration)
        {
            throwableObject.transform.position += Vector3.up * liftSpeed * Time.fixedDeltaTime;

            Vector3 lookDirection = PlayerController.instance.transform.position - throwableObject.transform.position;
            Quaternion toRotation = Quaternion.LookRotation(lookDirection);
            // The lerp factor grows from 0 toward 1 with elapsed time, so the object turns only a
            // little at first and nearly faces the player by the end.
            throwableObject.transform.rotation = Quaternion.Lerp(throwableObject.transform.rotation, toRotation, elapsedTime / liftDuration);

            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        StartCoroutine(ThrowObjectAtPlayerCo(throwableObject, throwDelay, throwSpeed));
    }

    private IEnumerator ThrowObjectAtPlayerCo(ThrowableObject throwableObject, float throwDelay, float throwSpeed)
    {
        OnPreThrow(throwableObject.transform);

        // Uses scaled game time, so a timeScale of zero also holds the throw.
        yield return new WaitForSeconds(throwDelay);

        OnThrow(throwableObject.transform);

        // The temporary collider child is removed on release, which leaves the original box
        // collider to hit things in flight.
        if (DoesThrowableObjectHaveDetachers(throwableObject))
            if (mainObjectDetachableColliderCloneGo)
                Destroy(mainObjectDetachableColliderCloneGo);


        Collider coll = throwableObject.GetComponent<Collider>();
        Rigidbody rb = throwableObject.gameObject.GetOrAddComponent<Rigidbody>();
        Vector3 direction = ((PlayerController.instance.transform.position + Vector3.up) - throwableObject.transform.position).normalized;

        //Disable collision with furniture layer.
        //We don't want extra Furnitire to start shaking when we're trying to throw other furniture.
        Collider[] furnitureCollsCloseBy = Physics.OverlapSphere(throwableObject.transform.position, 6f, LayerMask.GetMask(Layers.Furniture));
        // Collisions with every furniture collider within 6 units, except the thrown one, are
        // ignored pair by pair and are not reset here.
        foreach (Collider col in furnitureCollsCloseBy)
        {
            if (coll == col)
                continue;

            Physics.IgnoreCollision(coll, col);
        }

        coll.enabled = true;
        rb.isKinematic = false;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        throwableObject.isBeingControlled = false;
        throwableObject.canSmashOnContact = true;
        throwableObject.CanDamagePlayer(true);

        // VelocityChange adds throwSpeed to the velocity regardless of mass, so throwSpeed is in
        // units per second.
        rb.AddForce(direction * throwSpeed, ForceMode.VelocityChange);

        // The thrown object needs a BreakableObject, and its break is forwarded to OnCrash.
        throwableObject.GetComponent<BreakableObject>().OnBreak += OnFurnitureCrash;
    }


    private void OnFurnitureCrash (Collision coll, Vector3 position, Vector3 velocity)
    {
        OnCrash(coll, position, velocity);
    }

}
