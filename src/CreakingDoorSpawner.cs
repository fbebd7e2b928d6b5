/*
 * Turns a door into a creaking door whose click either fills a neighbouring room with treasure or
 * pulls the player into a shadow room placed far from the level. Start or Setup binds this
 * component's click handlers onto the DoorObject, and Awake hooks the trigger collider that starts
 * the teleport. After a shadow-room click, Update first drags the player toward the doorway and
 * then, once TeleportToShadowRoomCo has moved the player and door, decelerates the leftover push.
 * When the room's spawner reports OnComplete, a normal door returns the player and door to their
 * saved positions, while the tutorial variant kills the player instead. The shared flags
 * isSuckingPlayerIn, hasTeleportedToShadowRoom and hasCompletedShadowRoom decide which branch of
 * Update runs each frame.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Utility;
using System.Collections.Generic;
using System.Linq;

public class CreakingDoorSpawner : MonoBehaviour 
{
    /// <summary>
    /// Readable by anyone but set only through SetPackId; TeleportToShadowRoomCo passes it to
    /// ShadowRoomSpawner.SpawnEnemies.
    /// </summary>
    public int packId
    {
        get;
        private set;
    }

    public void SetPackId(int packId)
    {
        this.packId = packId;
    }

    /// <summary>
    /// Changes three things: clicks may move the creaking state to another door, all such doors
    /// share one shadow room, and finishing the room kills the player.
    /// </summary>
    public bool IsTutorial3CreakingDoor;
    /// <summary>
    /// Portal doors mirror and show the hider and smoke on click, and while idle have their active
    /// state refreshed from HazardController every frame in Update.
    /// </summary>
    public bool isPortal;
    public GameObject sparkleParticlesGo;
    public GameObject smokeDarkParticlesGo;
    public GameObject shadowRoomHiderGo;
    public GameObject shadowRoomPrefab;
    public DynamicColliderEvent shadowRoomCollider;
    public bool canSeeTarget;
    public LayerMask canSeeTargetMask;
    /// <summary>
    /// Compared against UnityEngine.Random.value; with 0.25 a roll of 0.1 gives treasure and a roll
    /// of 0.6 opens the shadow room, while 0 never gives treasure.
    /// </summary>
    [Range(0, 1)]
    public float chanceForTreasure;
    public float doorOpenAngle;
    public float doorOpenTime;
    public float doorStayOpenDuration;
    public float doorCloseTime;
    public float enemySpawnDelay;
    public float lightFadeOutDelay;
    public float lightFadeOutTime;
    /// <summary>
    /// Target light multiplier for dark hazards while inside, also the level FadeLightsCo fades the
    /// flashlight down to; reset to 1 on completion.
    /// </summary>
    [Range(0f,1f)]
    public float lightIntensityMultiplier;

    /// <summary>
    /// Update lerps the pull speed from minDragSpeed to maxDragSpeed over dragSpeedDuration
    /// seconds; with 1, 5 and 2 the speed is 3 after one second and stays at 5 after two, since
    /// Mathf.Lerp clamps.
    /// </summary>
    public float minDragSpeed;
    public float maxDragSpeed;
    public float dragSpeedDuration;
    public IntRange enemySpawnCount;
    public FloatRange enemySpawnRate;
    public IntRange treasureSpawnCount;
    public MyAudioEventData openEvent;
    public MyAudioEventData closeEvent;
    public MyAudioEventData treasureSpawnEvent;

    public float shadowRoomDoorCloseDelay;
    public float shadowRoomDoorCloseTime;
    public float shadowRoomSuckDeceleration;
    public float shadowRoomCompleteLightFadeInTime;
    public MyAudioEventData shadowRoomOpenEvent;
    public MyAudioEventData shadowRoomTeleportEvent;
    public MyAudioEventData shadowRoomDoorCloseEvent;
    public MyAudioEventData shadowRoomDoorClosedEvent;
    public float shadowRoomAmbienceFadeInTime;
    public float shadowRoomAmbienceFadeOutTime;
    public MyAudioEventData shadowRoomCompleteEvent;
    public MyAudioEventData shadowRoomAmbienceEvent;

    /// <summary>
    /// One shadow room shared by every tutorial-door instance; Unity's overloaded null check makes
    /// a destroyed room read as null, so Start would then make a new one.
    /// </summary>
    private static GameObject staticShadowRoomGo;

    private DoorObject doorObject;
    private GameObject shadowRoomGo;
    private DoorObject shadowRoomDoorObject;

    private bool hasTriggered;
    private bool isDoorOpen;
    /// <summary>
    /// True when the player stands within 90 degrees of the door's forward axis; it decides whether
    /// the effects are mirrored and which side of the collider the pull aims at.
    /// </summary>
    private bool onLeftOfDoor;

    /// <summary>
    /// Both saved at click time and restored by ShadowRoomCompleteCo to bring the player and door
    /// back.
    /// </summary>
    private Vector3 positionBeforeTeleport;
    private Vector3 doorPositionBeforeTeleport;
    private Coroutine openDoorSequenceCoroutine;

    private GameObject cloneDarkSmokeGo;

    /// <summary>
    /// Suck-in state written by the click handlers and read each frame by Update.
    /// </summary>
    private bool isSuckingPlayerIn;
    private Transform suckInPlayerTransform;
    private Vector3 suckInCenterOfDoor;
    private float suckInDragSpeed;
    private float suckInElapsedTime;
    private bool hasTeleportedToShadowRoom;

    private AudioSource shadowRoomOpenAudioSource;
    private AudioSource shadowRoomAmbienceAudio;

    private bool hasCompletedShadowRoom;

    /// <summary>
    /// Runs as DoorObject.OnClickedCreakingDoor; kickedOpen makes OpenCreakingDoor receive 0.5
    /// instead of -1 as its third argument.
    /// </summary>
    private void OnClickedDoor(bool kickedOpen)
    {
        if (!isPortal)
        {
            sparkleParticlesGo.GetComponentInChildren<ParticleSystemDestroyer>().enabled = true;
        }
        else
        {
            onLeftOfDoor = Vector3.Angle(Singleton<PlayerController>.instance.transform.position - transform.position, transform.forward) < 90 ? true : false;

            // On the door's back side the collider is turned to a yaw of 180, the hider's z scale
            // negated and the smoke's z position negated, so all three face the player.
            if (!onLeftOfDoor)
            {
                shadowRoomCollider.transform.localEulerAngles = new Vector3(shadowRoomCollider.transform.localEulerAngles.x, 180, shadowRoomCollider.transform.localEulerAngles.z);
                shadowRoomHiderGo.transform.localScale = new Vector3(shadowRoomHiderGo.transform.localScale.x, shadowRoomHiderGo.transform.localScale.y, -shadowRoomHiderGo.transform.localScale.z);
                smokeDarkParticlesGo.transform.localPosition = new Vector3(smokeDarkParticlesGo.transform.localPosition.x, smokeDarkParticlesGo.transform.localPosition.y, smokeDarkParticlesGo.transform.localPosition.z * -1);
            }

            shadowRoomHiderGo.SetActive(true);
            smokeDarkParticlesGo.SetActive(true);
        }

        doorObject.HighlightDoor(false);

        // Treasure branch: the door opens without the shadow room, whose collider is switched off
        // so walking through cannot teleport.
        if (UnityEngine.Random.value < chanceForTreasure)
        {
            if (openDoorSequenceCoroutine != null)
            {
                StopCoroutine(openDoorSequenceCoroutine);
            }

            if (treasureSpawnEvent != null)
            {
                MyEventController.PlayAudioEvent(treasureSpawnEvent, Vector3.zero);
            }

            smokeDarkParticlesGo.GetComponent<ParticleSystemDestroyer>().enabled = true;
            shadowRoomCollider.gameObject.SetActive(false);

            doorObject.OpenCreakingDoor(Singleton<PlayerController>.instance.transform, 100f, kickedOpen ? 0.5f : -1, false);

            var roomsConnectedToDoor = Singleton<RoomController>.instance.GetRoomsConnectedToDoor(doorObject);

            // Drops the room the player stands in so First picks a room on the far side; First
            // throws if no other connected room remains.
            roomsConnectedToDoor.RemoveAll(room => room.GetRoomNumber() == Singleton<PlayerController>.instance.GetCurrentRoomNumber());

            var randomRoomToFillWithItems = roomsConnectedToDoor.First();

            randomRoomToFillWithItems.FillWithTreasure(treasureSpawnCount.GetRandom());
        }
        else
        {
            // Shadow-room branch: lights dim, the room is shown and dodging is blocked until
            // Update finishes braking the pull.
            Singleton<PlayerController>.instance.IsInShadowRoom(true);
            Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(lightIntensityMultiplier);

            shadowRoomGo.SetActive(true);

            if (openDoorSequenceCoroutine != null)
            {
                StopCoroutine(openDoorSequenceCoroutine);
            }

            if (shadowRoomOpenEvent != null)
            {
                shadowRoomOpenAudioSource = MyEventController.PlayAudioEvent(shadowRoomOpenEvent, Vector3.zero);
            }

            Singleton<PlayerController>.instance.CanDodge(false);
            shadowRoomCollider.gameObject.SetActive(true);

            // Captured before the door opens so ShadowRoomCompleteCo can put both back exactly.
            positionBeforeTeleport = Singleton<PlayerController>.instance.transform.position;
            doorPositionBeforeTeleport = doorObject.transform.position;
            doorObject.OpenCreakingDoor(Singleton<PlayerController>.instance.transform, 100f, kickedOpen ? 0.5f : -1, false);

            StartCoroutine(FadeLightsCo());

            // The pull target is the collider's position moved one unit along -forward when the
            // player is on the forward side, or +forward otherwise, so it lies past the doorway;
            // its y is the player's height, keeping the pull horizontal.
            isSuckingPlayerIn = true;
            suckInPlayerTransform = Singleton<PlayerController>.instance.transform;
            suckInCenterOfDoor = shadowRoomCollider.transform.position;
            suckInCenterOfDoor += onLeftOfDoor ? -transform.forward : transform.forward;
            suckInCenterOfDoor.y = suckInPlayerTransform.position.y;
            suckInDragSpeed = 0;
            suckInElapsedTime = 0;
        }
    }

    /// <summary>
    /// Tutorial click handler: if more than two unopened plain doors, excluding outside doors,
    /// remain, this door opens normally and a random one of them becomes the creaking door;
    /// otherwise the shadow room opens as in OnClickedDoor but without a treasure roll.
    /// </summary>
    private void OnClickedTutorial3CreakingDoor(bool kickedOpen, bool fromKick)
    {
        DoorObject creakingDoorObject = null;

            var allDoors = FindObjectsOfType<DoorObject>();
            var eligibleCreakingDoorList = allDoors.Where(x => !x.HasBeenOpened() && !x.IsLockedByKey() && !x.IsJammed() && !x.IsCreakingDoor() && !x.IsDoorMimic() && !x.IsDoubleDoors()).ToList();
            var exitDoors = Singleton<RoomController>.instance.GetAllOutsideDoors();

            // Outside doors are removed by Equals so the creaking state is never handed to an
            // exit.
            foreach (var outsideDoor in exitDoors)
            {
                eligibleCreakingDoorList.RemoveAll(x => x.Equals(outsideDoor));
            }

            if (eligibleCreakingDoorList.Count > 2)
            {
                creakingDoorObject = eligibleCreakingDoorList.RandomElement();
            }


        if (creakingDoorObject != null && eligibleCreakingDoorList.Count > 1)
        {
            // fromKick picks a sprint-style opening instead of a normal one.
            if (fromKick)
            {
                doorObject.OpenFromSprint(Singleton<PlayerController>.instance.transform);
            }
            else
            {
                doorObject.Open(Singleton<PlayerController>.instance.transform);
            }
            doorObject.RemoveCreakingDoor();
            creakingDoorObject.MakeCreakingDoor(false, -1);
            // The creaking state now lives on the other door, so this spawner's object is removed.
            Destroy(gameObject);
        }
        else
        {
            Singleton<PlayerController>.instance.IsInShadowRoom(true);
            Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(lightIntensityMultiplier);

            onLeftOfDoor = Vector3.Angle(Singleton<PlayerController>.instance.transform.position - transform.position, transform.forward) < 90 ? true : false;

            if (!onLeftOfDoor)
            {
                shadowRoomCollider.transform.localEulerAngles = new Vector3(shadowRoomCollider.transform.localEulerAngles.x, 180, shadowRoomCollider.transform.localEulerAngles.z);
                shadowRoomHiderGo.transform.localScale = new Vector3(shadowRoomHiderGo.transform.localScale.x, shadowRoomHiderGo.transform.localScale.y, -shadowRoomHiderGo.transform.localScale.z);
                smokeDarkParticlesGo.transform.localPosition = new Vector3(smokeDarkParticlesGo.transform.localPosition.x, smokeDarkParticlesGo.transform.localPosition.y, smokeDarkParticlesGo.transform.localPosition.z * -1);
            }

            shadowRoomHiderGo.SetActive(true);
            smokeDarkParticlesGo.SetActive(true);

            // Unlike OnClickedDoor, the smoke's destroyer is enabled right away here.
            smokeDarkParticlesGo.GetComponent<ParticleSystemDestroyer>().enabled = true;

            doorObject.HighlightDoor(false);

            shadowRoomGo.SetActive(true);

            if (openDoorSequenceCoroutine != null)
            {
                StopCoroutine(openDoorSequenceCoroutine);
            }

            if (shadowRoomOpenEvent != null)
            {
                shadowRoomOpenAudioSource = MyEventController.PlayAudioEvent(shadowRoomOpenEvent, Vector3.zero);
            }

            Singleton<PlayerController>.instance.CanDodge(false);
            shadowRoomCollider.gameObject.SetActive(true);

            positionBeforeTeleport = Singleton<PlayerController>.instance.transform.position;
            doorPositionBeforeTeleport = doorObject.transform.position;
            doorObject.OpenCreakingDoor(Singleton<PlayerController>.instance.transform, 100f, kickedOpen ? 0.5f : -1, false);

            StartCoroutine(FadeLightsCo());

            isSuckingPlayerIn = true;
            suckInPlayerTransform = Singleton<PlayerController>.instance.transform;
            suckInCenterOfDoor = shadowRoomCollider.transform.position;
            suckInCenterOfDoor += onLeftOfDoor ? -transform.forward : transform.forward;
            suckInCenterOfDoor.y = suckInPlayerTransform.position.y;
            suckInDragSpeed = 0;
            suckInElapsedTime = 0;
        }
    }

    /// <summary>
    /// Waits lightFadeOutDelay, stops the torch flicker, then fades the flashlight down to
    /// lightIntensityMultiplier over lightFadeOutTime.
    /// </summary>
    private IEnumerator FadeLightsCo()
    {
        yield return new WaitForSeconds(lightFadeOutDelay);

        var torchFlicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
        torchFlicker.Disable(false);

        var fader = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
        fader.FadeOut(lightFadeOutTime, lightIntensityMultiplier);
    }

    /// <summary>
    /// Started by the trigger; the collider is disabled at once so this runs only one time per
    /// click, and OnComplete is subscribed so the room's end reaches OnShadowRoomComplete.
    /// </summary>
    private IEnumerator TeleportToShadowRoomCo()
    {
        if(shadowRoomAmbienceEvent != null)
        {
            Singleton<SoundController>.instance.CrossFadeMusic(shadowRoomAmbienceEvent, shadowRoomAmbienceFadeInTime, 0, 0);
        }

        if (shadowRoomTeleportEvent != null)
        {
            MyEventController.PlayAudioEvent(shadowRoomTeleportEvent, Vector3.zero);
        }

        shadowRoomCollider.gameObject.SetActive(false);

        var roomSpawner = shadowRoomGo.GetComponent<ShadowRoomSpawner>();

        roomSpawner.SpawnEnemies(enemySpawnDelay, enemySpawnCount.GetRandom(), enemySpawnRate, packId);
        roomSpawner.OnComplete += OnShadowRoomComplete;

        // Offsets are taken before the door moves, so the player and camera keep the same
        // placement relative to the door once it jumps to the shadow room.
        Vector3 playerOffsetFromDoor = Singleton<PlayerController>.instance.transform.position - doorObject.transform.position;
        Vector3 cameraOffsetFromDoor = Singleton<CameraController>.instance.transform.position - doorObject.transform.position;

        // Copy of the smoke made at its current spot before the door moves; ShadowRoomCompleteCo
        // later enables its destroyer.
        cloneDarkSmokeGo = Instantiate(smokeDarkParticlesGo.gameObject, smokeDarkParticlesGo.transform.position, smokeDarkParticlesGo.transform.rotation);

        doorObject.transform.position = shadowRoomGo.transform.position;
        doorObject.HighlightDoor(false);

        doorObject.CanInteract(false);
        doorObject.gameObject.FindComponent<JammedDoorCollider>().CanInteract(false);

        shadowRoomHiderGo.SetActive(false);

        // A copy of the door is made at the new position, its hider and collider turned off, its
        // smoke unparented and set to be destroyed, and the copy itself deactivated.
        var doorClone = Instantiate(doorObject.gameObject, doorObject.transform.position, doorObject.transform.rotation);
        var creakingDoorSpawnerClone = doorClone.GetComponentInChildren<CreakingDoorSpawner>();
        creakingDoorSpawnerClone.shadowRoomHiderGo.SetActive(false);
        creakingDoorSpawnerClone.shadowRoomCollider.gameObject.SetActive(false);
        creakingDoorSpawnerClone.smokeDarkParticlesGo.transform.SetParent(null);
        creakingDoorSpawnerClone.smokeDarkParticlesGo.GetComponent<ParticleSystemDestroyer>().enabled = true;

        doorClone.gameObject.SetActive(false);

        Singleton<PlayerController>.instance.transform.position = doorObject.transform.position + playerOffsetFromDoor;
        Singleton<CameraController>.instance.transform.position = doorObject.transform.position + cameraOffsetFromDoor;

        // From the next frame Update switches from pulling to braking the pull.
        hasTeleportedToShadowRoom = true;

        yield return new WaitForSeconds(shadowRoomDoorCloseDelay);

        if (shadowRoomDoorCloseEvent != null)
        {
            MyEventController.PlayAudioEvent(shadowRoomDoorCloseEvent, Vector3.zero);
        }

        // After shadowRoomDoorCloseDelay seconds the door shuts over shadowRoomDoorCloseTime, with
        // shadowRoomDoorClosedEvent handed to the door.
        doorObject.CloseCreakingDoor(shadowRoomDoorCloseTime, shadowRoomDoorClosedEvent);
    }

    /// <summary>
    /// Registered in Awake; only colliders tagged as the player start the teleport.
    /// </summary>
    private void OnShadowRoomColliderHit(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            StartCoroutine(TeleportToShadowRoomCo());
        }
    }

    /// <summary>
    /// Setting the flag first makes Update return early from now on; the light multiplier goes back
    /// to 1 on both paths.
    /// </summary>
    private void OnShadowRoomComplete()
    {
        hasCompletedShadowRoom = true;

        if (IsTutorial3CreakingDoor)
        {
            StartCoroutine(KillPlayerWithBlackRainCo());
        }
        else
        {
            StartCoroutine(ShadowRoomCompleteCo());
        }

        Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(1);
    }

    /// <summary>
    /// Each fixed step deals ten times max health times fixedDeltaTime; with 100 health and a 0.02
    /// step that is 20 per step, checked for death after every step.
    /// </summary>
    private IEnumerator KillPlayerWithBlackRainCo()
    {
        while (Singleton<PlayerController>.instance.IsAlive())
        {
                Singleton<PlayerController>.instance.TakeDamage(Singleton<PlayerStats>.instance.GetMaxHealth() * 10 * Time.fixedDeltaTime);

            yield return new WaitForFixedUpdate();
        }
        yield break;
    }

    /// <summary>
    /// Control is taken away and a fixed step passes before the player and door are moved back, and
    /// the camera is disabled during the move and then snapped to its target.
    /// </summary>
    private IEnumerator ShadowRoomCompleteCo()
    {
        Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.InGameAmbience, shadowRoomAmbienceFadeOutTime, 0, 0);

        if (shadowRoomCompleteEvent != null)
        {
            MyEventController.PlayAudioEvent(shadowRoomCompleteEvent, Vector3.zero);
        }

        Singleton<PlayerController>.instance.CanControl(false, true);
        yield return new WaitForFixedUpdate();

        Singleton<CameraController>.instance.enabled = false;
        Singleton<PlayerController>.instance.transform.position = positionBeforeTeleport;
        doorObject.transform.position = doorPositionBeforeTeleport;

        doorObject.CanInteract(true);
        doorObject.gameObject.FindComponent<JammedDoorCollider>().CanInteract(true);

        Singleton<CameraController>.instance.SnapToTarget(Vector3.zero);
        Singleton<CameraController>.instance.enabled = true;

        var torchFlicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
        torchFlicker.Disable(false);

        var fader = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
        fader.FadeIn(shadowRoomCompleteLightFadeInTime);
        yield return new WaitForFixedUpdate();

        Singleton<PlayerController>.instance.IsInShadowRoom(false);
        Singleton<PlayerController>.instance.CanControl(true, true);

        // Guards against smoke objects that no longer exist, as Unity's null check also treats
        // destroyed objects as null.
        if (smokeDarkParticlesGo != null)
        {
            var psd = smokeDarkParticlesGo.GetComponent<ParticleSystemDestroyer>();

            if (psd != null)
            {
                psd.enabled = true;
            }
        }

        if (cloneDarkSmokeGo != null)
        {
            var psd = cloneDarkSmokeGo.GetComponent<ParticleSystemDestroyer>();

            if (psd != null)
            {
                psd.enabled = true;
            }
        }

        // Replaces the click handler with a lambda that does nothing, so later clicks no longer
        // run OnClickedDoor.
        doorObject.OnClickedCreakingDoor = (a) => { };
        doorObject.RemoveCreakingDoor();

        // The shadow room is removed and the door loses its creaking state once the player is
        // back.
        Destroy(shadowRoomGo);

        Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.CreakingDoor);
    }

    /// <summary>
    /// Binds this spawner to a given door; when called before Start, Start skips its own search and
    /// the MakeCreakingDoor call.
    /// </summary>
    public void Setup(DoorObject doorObject)
    {
        this.doorObject = doorObject;
        doorObject.OnClickedCreakingDoor = OnClickedDoor;

        if (IsTutorial3CreakingDoor)
        {
            doorObject.OnClickedTutorial3CreakingDoor = new DoorObject.OnClickedTutorial3CreakingDoorEvent(OnClickedTutorial3CreakingDoor);
        }
    }

    /// <summary>
    /// Before the teleport it pulls the player toward suckInCenterOfDoor; after it, it brakes that
    /// push to zero and then restores dodging and ends the suck-in.
    /// </summary>
    private void Update()
    {
        if (hasCompletedShadowRoom)
        {
            return;
        }

        if (isSuckingPlayerIn)
        {
            if (hasTeleportedToShadowRoom)
            {
                Vector3 currentForce = Singleton<PlayerController>.instance.GetExternalMoveForce();
                // The braking step is distance to the shadow room's origin times
                // shadowRoomSuckDeceleration times deltaTime; distance 4, deceleration 2 and a
                // 0.02 frame give 0.16, and MoveTowards lands exactly on zero, so the equality
                // test below ends the braking.
                currentForce = Vector3.MoveTowards(currentForce, Vector3.zero, Vector3.Distance(Singleton<PlayerController>.instance.transform.position, shadowRoomGo.transform.position) * shadowRoomSuckDeceleration * Time.deltaTime);
                Singleton<PlayerController>.instance.ApplyExternalMoveForce(currentForce);

                if (Singleton<PlayerController>.instance.GetExternalMoveForce() == Vector3.zero)
                {
                    isSuckingPlayerIn = false;

                    if(shadowRoomOpenAudioSource != null)
                    {
                        shadowRoomOpenAudioSource.Stop();
                    }

                    var psd = smokeDarkParticlesGo.GetComponent<ParticleSystemDestroyer>();

                    if (psd != null)
                    {
                        psd.enabled = true;
                    }

                    Singleton<PlayerController>.instance.CanDodge(true);
                }
            }
            else
            {
                // The force uses last frame's speed before it is updated, so on the first frame
                // the speed is 0 and no push is applied.
                Singleton<PlayerController>.instance.ApplyExternalMoveForce((suckInCenterOfDoor - suckInPlayerTransform.position).normalized * suckInDragSpeed * Time.deltaTime);
                suckInDragSpeed = Mathf.Lerp(minDragSpeed, maxDragSpeed, suckInElapsedTime / dragSpeedDuration);
                suckInElapsedTime += Time.deltaTime;
            }
        }

        // Also runs before any click, since isSuckingPlayerIn starts false.
        if(!isSuckingPlayerIn && isPortal)
        {
            doorObject.IsCreakingDoorActive(Singleton<HazardController>.instance.CanActivate(EnemyMinionType.CreakingDoor));
        }
    }

    private void Start()
    {
    	// When no Setup call came first, the door is found up the hierarchy, marked as creaking
    	// and given this spawner's handlers.
    	if(doorObject == null)
    	{
			doorObject = transform.gameObject.GetComponentInParentRecursive<DoorObject>();
			doorObject.MakeCreakingDoor(true, -1);
			doorObject.OnClickedCreakingDoor = OnClickedDoor;

    	    if (IsTutorial3CreakingDoor)
            {
                doorObject.OnClickedTutorial3CreakingDoor = new DoorObject.OnClickedTutorial3CreakingDoorEvent(OnClickedTutorial3CreakingDoor);
            }
    	}

        doorObject.AssignCreakingDoor(this);

        // Tutorial doors reuse the shared room, while each other door creates its own; every room
        // is placed at the same world position, (-200, 0, -200).
        if (IsTutorial3CreakingDoor)
        {
            if (staticShadowRoomGo == null)
            {
                shadowRoomGo = Instantiate(shadowRoomPrefab, new Vector3(-200, 0, -200), Quaternion.identity);
                staticShadowRoomGo = shadowRoomGo;
            }
            else
            {
                shadowRoomGo = staticShadowRoomGo;   
            }
        }
        else
        {
             shadowRoomGo = Instantiate(shadowRoomPrefab, new Vector3(-200, 0, -200), Quaternion.identity);
        }
    }

    /// <summary>
    /// Each instance adds a mission stat for CreakingDoor, and the trigger callback is hooked here,
    /// before any click handler enables the collider.
    /// </summary>
    private void Awake()
    {
        Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.CreakingDoor));
        shadowRoomCollider.AddOnTriggerEnterCallback(OnShadowRoomColliderHit);
    }
}
