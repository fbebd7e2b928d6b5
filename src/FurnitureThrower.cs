/*
 * Runs a one-shot hazard that triggers when the player is inside and in direct sight within its
 * trigger. It then slows the player, shuts and locks doors, shakes the camera and hurls breakable
 * furniture from the player's current room a random number of times. OnTriggerStay arms it,
 * WasTriggered stamps the start time, Update starts ThrowFurnitureCo once that time passes, and
 * FurnitureThrowAbility reports each furniture stage back through events. EndEffect reverses the
 * effects and is reached from the last crash, from a thrown object that lingers too long, or from
 * the room running out of breakable objects; IsAttackingPlayer lets only its first call do
 * anything.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FurnitureThrower : EnemyHazard {
    public float initialThrowDelay;
    public IntRange furnitureCount;
    public FloatRange throwRate;
    [Header("Throw Values")]
    public float liftHeight = 2.5f;
    public float liftDuration = 2;
    public float throwSpeed = 40;
    public float throwDelay = 2;
    public float throwDamage = 5;
    public float stabilityDamage = 25;
    public float rotateTowardsSpeed = 100;
    public float rotateTowardsDuration = 1.5f;
    public PlayerFeedbackTypeStruct playerFeedbackType;
    [Header("Effects")]
    public float cameraShakeFade = 1;
    public int cameraShakePriority = 100;
    public float ambienceFadeInTime = 1;
    public float ambienceFadeOutTime = 1;
    public float doorCloseTime = 0.25f;
    public MyAudioEventData ambienceEvent;
    public MyAudioEventData triggerEvent;
    public GameObject furnitureShatterPrefab;
    public MyAudioEventData doorCloseEvent;
    public MyAudioEventData rotateEvent;
    public MyAudioEventData liftEvent;
    public MyAudioEventData preThrowEvent;
    public MyAudioEventData throwEvent;
    public MyAudioEventData crashEvent;
    public bool targetPaintings;
    [Space]
    public EnemyMinionType minionType;
    private float pushForce;
    private float pushDuration;

    private bool hasTriggered;

    /// <summary>
    /// Game time at which throwing starts; Update sets it to Infinity once the coroutine starts, so
    /// the coroutine can't be started twice.
    /// </summary>
    private float initialThrowTimer;
    /// <summary>
    /// Throws still expected to crash; OnFurnitureCrash counts it down and ends the effect when it
    /// reaches zero.
    /// </summary>
    private int furnitureCrashCount;

    private AudioSource ambienceAudio;
    /// <summary>
    /// Kept so EndEffect can stop a fade-in that is still running before it fades the ambience out.
    /// </summary>
    private Coroutine ambienceAudioFadeCoroutine;

    public float alertEndEffectDelay;
    public float ambienceEndEffectDelay;
    public float torchFlickerEndEffectDelay;
    public float cameraShakeEndEffectDelay;

    public int packId {
        get;
        private set;
    }

    /// <summary>
    /// Records the pack id and adds it to HazardController's pack counts; each call adds again.
    /// </summary>
    public void SetPackId(int packId) {
        this.packId = packId;
        Singleton<HazardController>.instance.AddEnemyPackIdCounts(packId);
    }

    RaycastHit canSeePlayerRaycastHit;
    LayerMask canSeePlayerLayerMask;
    protected override void Awake() {
        base.Awake();
        // Only floor, wall, highlight and door colliders can block the line-of-sight check in
        // OnTriggerStay.
        canSeePlayerLayerMask = LayerMask.GetMask(Layers.Floor, Layers.Walls, Layers.Highlight, Layers.Doors);
        Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(minionType));
    }

    private void OnTriggerStay(Collider coll) {
        // Runs on every physics step while the player stays in the trigger, so a blocked view only
        // delays triggering until the line clears; hasTriggered makes it fire once.
        if (!hasTriggered && coll.CompareTag(Tags.Player) && Singleton<PlayerController>.instance.IsPlayerInside() && Singleton<HazardController>.instance.CanActivate(minionType)) {
            //Can see Player
            if (Physics.Linecast(transform.position + Vector3.up * 0.5f, Singleton<PlayerController>.instance.transform.position + Vector3.up, out canSeePlayerRaycastHit, canSeePlayerLayerMask)) {
                //Hitting something else
                if(!canSeePlayerRaycastHit.transform.CompareTag(Tags.Player)) {
                    return;
                }
            }

            // A linecast that hits nothing also counts as a clear view.
            WasTriggered();
        }
    }

    private void WasTriggered() {
        hasTriggered = true;

        SequenceActivator seqActivator = GetComponent<SequenceActivator>();
        if (seqActivator) {
            seqActivator.enabled = true;
        }

        if (triggerEvent != null) {
            MyEventController.PlayAudioEvent(triggerEvent);
        }

        if (ambienceEvent != null) {
            // The looped ambience starts silent and fades up to the event's own volume over
            // ambienceFadeInTime.
            ambienceAudio = MyEventController.PlayAudioEventLooped(ambienceEvent);
            ambienceAudio.volume = 0;
            ambienceAudioFadeCoroutine = ambienceAudio.Fade(ambienceFadeInTime, 0, ambienceEvent.volume);
        }

        Singleton<PlayerController>.instance.UnequipItems(false);
        Singleton<PlayerController>.instance.GetAnimationController().AlertWalk();
        IsAttackingPlayer = true;

        // With initialThrowDelay 0, Update starts throwing on the next frame.
        initialThrowTimer = Time.time + initialThrowDelay;
    }

    private void Update() {
        if (hasTriggered && initialThrowTimer < Time.time) {
            // hasTriggered stays true, so Infinity is what keeps this branch from firing again.
            initialThrowTimer = Mathf.Infinity;
            StartCoroutine(ThrowFurnitureCo());
        }
    }

    private IEnumerator ThrowFurnitureCo() {
        FurnitureThrowerSlowEffect slowEffect = Singleton<PlayerController>.instance.ApplyEffect<FurnitureThrowerSlowEffect>(9999);
        slowEffect.Configure(false, 0, Singleton<PlayerController>.instance.alertMovespeed, 0, 0);
        // The ability's stage events drive the audio, the crash damage and the end of the effect
        // below.
        FurnitureThrowAbility furnitureThrowAbility = gameObject.GetOrAddComponent<FurnitureThrowAbility>();
        furnitureThrowAbility.OnRotate += OnFurnitureRotate;
        furnitureThrowAbility.OnLift += OnFurnitureLift;
        furnitureThrowAbility.OnPreThrow += OnFurniturePreThrow;
        furnitureThrowAbility.OnThrow += OnFurnitureThrow;
        furnitureThrowAbility.OnCrash += OnFurnitureCrash;

        List<DoorObject> doorsToClose = new List<DoorObject>();
        // Doors of the player's room (none if the player is outside) plus every outside door are
        // shut if they are open or opening.
        doorsToClose.AddRange(!Singleton<PlayerController>.instance.IsPlayerInside() ? new List<DoorObject>() : Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).GetDoors());
        doorsToClose.AddRange(Singleton<RoomController>.instance.GetAllOutsideDoors());
        foreach (DoorObject door in doorsToClose) {
            if (door.IsOpen() || door.IsOpening()) {
                door.Close(doorCloseTime, doorCloseEvent);
            }
        }

        // Every door in every room stays locked until EndEffect unlocks it.
        foreach (var room in Singleton<RoomController>.instance.GetRooms()) {
            foreach (var thing in room.GetDoors()) {
                thing.LockFromFurnitureThrow(true);
            }
        }

        int throwCount = furnitureCount.GetRandom();
        // Each planned throw should crash once, so the counter reaching zero marks the last crash.
        furnitureCrashCount = throwCount;

        float[] throwRates = new float[throwCount];
        float totalThrowRate = 0;
        // The first rate is left out of the total: rates 1, 2 and 3 give a total of 5.
        for (int i = 0; i < throwCount; i++) {
            throwRates[i] = throwRate.GetRandom();
            if (i > 0) {
                totalThrowRate += throwRates[i];
            }
        }

        // The shake spans roughly the whole sequence. With the defaults, initialThrowDelay 0 and a
        // total of 5, this gives 1 + 0 + (1.5 + 2 + 2) + 5 = 11.5 seconds.
        float cameraShakeFadeTime = cameraShakeFade + initialThrowDelay + (rotateTowardsDuration + liftDuration + throwDelay) + totalThrowRate;
        Singleton<CameraController>.instance.ShakeCamera(999, cameraShakeFadeTime, 0, 0, cameraShakePriority);

        TorchFlicker torchFlicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
        torchFlicker.duration = 999;
        torchFlicker.enabled = true;

        int throwIndex = 0;
        while (throwCount > 0) {

            // The list is fetched again for every throw so it follows the player's current room; a
            // player who is outside gets an empty list, which ends the sequence.
            List<ThrowableObject> throwableObjects = !Singleton<PlayerController>.instance.IsPlayerInside() ? new List<ThrowableObject>() : Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).GetThrowableObjectsInRoom();

            if (!targetPaintings) {
                throwableObjects.RemoveAll(x => x.GetComponent<WallPainting>() != null);
            }

            throwableObjects = throwableObjects.Where(x => !x.hasBeenThrown).ToList();
            throwableObjects.RemoveAll(x => !x.enabled);
            // Ordering by the bool puts objects without testForceThrow first.
            throwableObjects = throwableObjects.OrderBy(x => x.testForceThrow).ToList();

            if (throwableObjects.Count > 0) {
                List<ThrowableObject> destroyableObjects = throwableObjects.Where(x => x.CanBreak()).ToList();
                if (destroyableObjects.Count > 0) {
                    // A random breakable object becomes the main projectile unless one is flagged
                    // testForceThrow, in which case the first flagged one wins.
                    int index = UnityEngine.Random.Range(0, destroyableObjects.Count);
                    ThrowableObject mainObject = destroyableObjects[index];
                    if (destroyableObjects.Exists(x => x.testForceThrow)) {
                        mainObject = destroyableObjects.First(x => x.testForceThrow);
                        destroyableObjects.RemoveAt(destroyableObjects.FindIndex(x => x.testForceThrow));
                    } else {
                        destroyableObjects.RemoveAt(index);
                    }

                    // The main object is dropped by id so the other throwables passed to the
                    // ability exclude it.
                    throwableObjects.RemoveAll(x => x.id == mainObject.id);

                    ClueMono clueMono = mainObject.gameObject.GetClueMono();
                    if (clueMono != null) {
                        clueMono.enabled = false;
                    }

                    furnitureThrowAbility.ThrowFurniture(mainObject, throwableObjects.ToList(), gameObject.transform.position, liftHeight, liftDuration, throwSpeed, throwRates[throwIndex], throwDelay, rotateTowardsSpeed, rotateTowardsDuration, pushForce, pushDuration);

                    throwCount--;
                    // Waits this throw's own rate before choosing the next object.
                    yield return new WaitForSeconds(throwRates[throwIndex]);
                    throwIndex++;
                } else {
                    // With nothing breakable left, the sequence stops early and ends the effect
                    // even if throws remain; later crashes of objects already in flight then meet
                    // EndEffect's guard.
                    yield return new WaitForSeconds(0.5f);
                    EndEffect();
                    break;
                }
            } else {
                yield return new WaitForSeconds(0.5f);
                EndEffect();
                break;
            }
        }
    }

    private void OnFurnitureRotate(Transform furnitureTransform) {
        if (rotateEvent != null) {
            MyEventController.PlayAudioEvent(rotateEvent, furnitureTransform);
        }
    }

    private void OnFurnitureLift(Transform furnitureTransform) {
        if (liftEvent != null) {
            MyEventController.PlayAudioEvent(liftEvent, furnitureTransform);
        }
    }

    private void OnFurniturePreThrow(Transform furnitureTransform) {
        if (preThrowEvent != null) {
            MyEventController.PlayAudioEvent(preThrowEvent, furnitureTransform.position);
        }
    }

    private void OnFurnitureThrow(Transform furnitureTransform) {
        if (throwEvent != null) {
            MyEventController.PlayAudioEvent(throwEvent, furnitureTransform);
        }
        // Every thrown object gets a failsafe in case it never crashes.
        StartCoroutine(FailsafeEndEffectCo(furnitureTransform));
    }

    private void OnFurnitureCrash(Collision coll, Vector3 crashPosition, Vector3 crashVelocity) {
        if (crashEvent != null) {
            MyEventController.PlayAudioEvent(crashEvent, crashPosition);
        }

        // coll can be null, so it is checked first; only a hit on the player tag deals throwDamage
        // and stabilityDamage.
        if (coll != null && coll.transform.CompareTag(Tags.Player)) {
            bool hitPlayer = UnityEngine.Random.value < Singleton<PlayerStats>.instance.GetEvasionChance();
            Singleton<PlayerController>.instance.TakeDamage(throwDamage, null, false, playerFeedbackType.feedbackType, crashVelocity, -1, false, stabilityDamage, null, hitPlayer, false);
        }

        // The shatter effect is turned to face along the crash velocity.
        GameObject shatter = Instantiate(furnitureShatterPrefab, crashPosition, Quaternion.LookRotation(crashVelocity));
        shatter.SetActive(true);

        furnitureCrashCount--;
        if (furnitureCrashCount <= 0) {
            EndEffect();
        }
    }

    /// <summary>
    /// Watches a thrown object on each fixed step. If it still exists after more than 2.5 seconds
    /// of fixed time, the whole effect ends. Once the object is destroyed, Unity's null check ends
    /// the loop with nothing done.
    /// </summary>
    private IEnumerator FailsafeEndEffectCo(Transform furnitureTransform) {
        float elapsedTime = 0f;
        while (furnitureTransform != null && furnitureTransform.gameObject != null) {
            if (elapsedTime > 2.5f) {
                EndEffect();
                yield break;
            }
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        yield break;
    }

    private void EndEffect() {
        // Several paths call this; the flag, cleared below before any delayed callback runs, turns
        // every later call into a no-op.
        if (!IsAttackingPlayer) {
            return;
        }
        // Player, camera, ambience and torch are each restored after their own delay through
        // ExecuteAfter, while the doors unlock at once.
        Singleton<LoadingScreenController>.instance.ExecuteAfter(alertEndEffectDelay, delegate
        {
            Singleton<PlayerController>.instance.GetAnimationController().StopAlertWalk();
            Singleton<PlayerController>.instance.RemoveEffect(EffectType.FurnitureThrowerAlert);
        });

        Singleton<LoadingScreenController>.instance.ExecuteAfter(cameraShakeEndEffectDelay, delegate
        {
            Singleton<CameraController>.instance.EndShakeCamera(cameraShakeFade);
        });

        foreach (var room in Singleton<RoomController>.instance.GetRooms()) {
            foreach (var thing in room.GetDoors()) {
                thing.LockFromFurnitureThrow(false);
            }
        }
        if (ambienceAudio != null) {
            if (ambienceAudioFadeCoroutine != null) {
                // The fade-in is stopped through SoundController, so it can't keep raising the
                // volume during the fade-out.
                Singleton<SoundController>.instance.StopCoroutine(ambienceAudioFadeCoroutine);
            }
            Singleton<LoadingScreenController>.instance.ExecuteAfter(ambienceEndEffectDelay, delegate
            {
                ambienceAudio.Fade(ambienceFadeOutTime, ambienceEvent.volume, 0);
            });
        }

        IsAttackingPlayer = false;
        Singleton<LoadingScreenController>.instance.ExecuteAfter(torchFlickerEndEffectDelay, delegate
        {
            TorchFlicker torchFlicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
            torchFlicker.Disable(true);
        });

        // Completes the mission stat for this minion type that Awake registered.
        Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(minionType);
    }
}
