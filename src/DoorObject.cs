/*
 * Runs one swinging door, or one leaf of a double door, by turning doorTransform about its local Y
 * axis in coroutines that step once per fixed update. Shared flags decide what happens first: ward
 * (charm), jam, key lock, kick-only, door mimic and creaking door. Clicks arrive through Toggle,
 * kicks through OnCombatAction and OnKickedDoor, hover through OnSelected and OnUnselected, and
 * forced opens from the player or an enemy; double doors pass these to DoubleDoorObject. The
 * moving and open flags, plus the doorActionCoroutine handle, keep animations from overlapping.
 * Setup must run before any interaction: it records the starting position and layer, wires the
 * combat events and registers the door with nearby rooms.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DoorObject : MonoBehaviour
{
    /// <summary>
    /// Shared by all doors. CreateLockedDoor takes the current value as the key id and then
    /// increments it, so the first key gets id 0 and the next gets 1. Nothing in this class resets
    /// it.
    /// </summary>
    public static int LockedDoorKeyId = 0;

    public delegate void OnJammedDoorRattleEvent();
    /// <summary>
    /// Raised by RattleFromJammedKickCo after both rattle phases finish. It starts as an empty
    /// delegate, so Invoke works with no subscribers.
    /// </summary>
    public static OnJammedDoorRattleEvent OnJammedDoorRattle = delegate { };

    public delegate void OnKickedDoorOpenEvent(DoorObject doorObject);
    /// <summary>
    /// Raised with the kicked door only when a kick reaches the normal sprint-open branch of
    /// OnKickedDoor.
    /// </summary>
    public static OnKickedDoorOpenEvent OnKickedDoorOpen = delegate { };

    public delegate void OnClickedCreakingDoorEvent(bool kickedOpen);
    /// <summary>
    /// Raised for an active creaking door. Toggle passes false and OnKickedDoor passes true, so
    /// listeners can tell a click from a kick.
    /// </summary>
    public OnClickedCreakingDoorEvent OnClickedCreakingDoor = delegate { };

    public delegate void OnClickedTutorial3CreakingDoorEvent(bool kickedOpen, bool fromKick);
    /// <summary>
    /// Both callers pass true as the first argument. The second argument is false from Toggle and
    /// true from OnKickedDoor.
    /// </summary>
    public OnClickedTutorial3CreakingDoorEvent OnClickedTutorial3CreakingDoor = delegate { };


    /// <summary>
    /// The hinge that every open and close coroutine rotates. HasBeenDestroyed also treats it
    /// becoming null as destroyed, and double-door room checks compare doors by its GameObject.
    /// </summary>
    public Transform doorTransform;
    /// <summary>
    /// Its layer is swapped when highlighting, and it is destroyed when a forced open shatters the
    /// door. The DoorObject itself stays in place.
    /// </summary>
    public GameObject doorMeshGo;
    /// <summary>
    /// Loaded from the mesh in SetDoorMeshGo. It supplies the ward symbol, jam collider, lock
    /// chains and mimic attach point used throughout.
    /// </summary>
    public DoorProperties doorProperties;

    /// <summary>
    /// Set true only by MakeCreakingDoor. Together with isCreakingDoorActive it sends clicks and
    /// kicks to OnClickedCreakingDoor instead of opening the door.
    /// </summary>
    public bool isCreakingDoor { get; private set; }
    public bool isCreakingDoorActive { get; private set; }
    public CreakingDoorSpawner creakingDoorSpawner { get; private set; }

    public bool canSpawnMimic;

    #region inspector assigned - DoorOverrides
    /// <summary>
    /// Read only in Setup. forceJammed has no effect on double doors. forceLockedByKeyWithoutKey
    /// locks the door with no key object, so IsCorrectKey stays false and only LockedByKey(false)
    /// can unlock it.
    /// </summary>
    [SerializeField] bool forceJammed;
    [SerializeField] bool forceLockedByKeyWithoutKey;

    [Space]
    [SerializeField] float openTime;
    [SerializeField] float closeTime;
    [SerializeField] float openAngle;

    [Space]
    [SerializeField] float openTimeSprinting;
    [SerializeField] float openAngleSprinting;


    [Space]
    [SerializeField] AnimationCurve openCurve;
    [SerializeField] AnimationCurve openCurveSprinting;
    [SerializeField] DoubleDoorObject doubleDoorObject;
    [SerializeField] AnimationCurve closeCurve;
    #endregion

    bool isJammed;
    bool isLockedByKey;
    LockedDoorKey lockedDoorKey;
    /// <summary>
    /// moving is true while an animation runs. open only becomes true when an opening animation
    /// finishes and false when a close finishes.
    /// </summary>
    bool moving;
    bool open;
    /// <summary>
    /// Counts only while the door is closed (see IsProtectedFromAttacks()). charmItem is the ward
    /// handed back to the inventory when it is removed.
    /// </summary>
    bool isProtectedFromAttacks;
    CharmItem charmItem;
    bool hasBeenDestroyed;
    bool hasBeenOpened;
    bool isDoorMimic;
    bool isDoorMimicActive;
    DoorMimicSpawner doorMimicSpawner;
    bool canInteract = true;
    bool canOnlyBeKickedOpen;
    /// <summary>
    /// Once true, both forced-open paths ignore this door for good, and the door still reports
    /// closed.
    /// </summary>
    bool hasDoorShattered;
    /// <summary>
    /// Each blocks both forced-open paths until its coroutine completes, so a player and an enemy
    /// cannot force the same door at once.
    /// </summary>
    bool beingForcedOpenByPlayer;
    bool beingForcedOpenByEnemy;
    /// <summary>
    /// Taken from doorTransform in Setup and written back to doorMeshGo when the highlight is
    /// cleared.
    /// </summary>
    int startingDoorTransformLayer;
    InteractableCombatObject combatObject;
    /// <summary>
    /// The most recent animation started. Only Close stops it, so other entry points can start a
    /// second coroutine beside a running one.
    /// </summary>
    Coroutine doorActionCoroutine;
    /// <summary>
    /// Kept so that a new rattle stops the previous one instead of stacking movement.
    /// </summary>
    Coroutine rattleFromJammedKickCoroutine;

    #region Set
    /// <summary>
    /// Replaces the mesh and reloads DoorProperties from it. The new mesh needs that component,
    /// because most other members read doorProperties.
    /// </summary>
    public void SetDoorMeshGo(GameObject doorMesh)
    {
        doorMeshGo = doorMesh;
        doorProperties = doorMesh.GetComponent<DoorProperties>();
    }
    #endregion

    #region Get
    public bool HasBeenOpened() => hasBeenOpened;
    /// <summary>
    /// A Unity object compares equal to null once destroyed, so removing the hinge by any route
    /// also counts as destroyed.
    /// </summary>
    public bool HasBeenDestroyed() => hasBeenDestroyed || doorTransform == null;
    /// <summary>
    /// Shows the ward symbol to match the state and keeps the charm so Update can return it.
    /// Calling with false and no charm also clears the stored charm.
    /// </summary>
    public void IsProtectedFromAttacks(bool state, CharmItem charmItem = null)
    {
        isProtectedFromAttacks = state;
        doorProperties.enchantedSymbol.SetActive(isProtectedFromAttacks);
        this.charmItem = charmItem;
    }

    public bool IsProtectedFromAttacks()
    {
        return isProtectedFromAttacks && !open;
    }
    public bool IsDoubleDoors()
    {
        return doubleDoorObject != null;
    }

    public DoubleDoorObject GetDoubleDoorObject() => doubleDoorObject;

    public bool IsOpen() => open;
    /// <summary>
    /// True only while an opening runs. During a close, open stays true until the end, so this
    /// returns false.
    /// </summary>
    public bool IsOpening() => moving && open == false;
    public void IsJammed(bool state)
    {
        isJammed = state;
        doorProperties.jammedDoorCollider.SetAsJammed(isJammed);
    }
    public bool IsCorrectKey(LockedDoorKey key)
    {
        // A door with no key object, such as one locked through forceLockedByKeyWithoutKey, never
        // matches any key.
        return lockedDoorKey != null && lockedDoorKey.Id == key.Id;
    }
    /// <summary>
    /// Locks the door and returns a fresh key with the next global id. Any earlier key object for
    /// this door is replaced, so that key no longer matches.
    /// </summary>
    public LockedDoorKey CreateLockedDoor()
    {
        isLockedByKey = true;
        lockedDoorKey = new LockedDoorKey(DoorObject.LockedDoorKeyId++);
        doorProperties.lockedDoorChains.SetActive(true);

        return lockedDoorKey;
    }

    /// <summary>
    /// Changes only the flag and the chains; lockedDoorKey is left as it is. If a door is relocked
    /// this way, its old key still opens it.
    /// </summary>
    public void LockedByKey(bool state)
    {
        isLockedByKey = state;
        doorProperties.lockedDoorChains.SetActive(state);
    }

    /// <summary>
    /// Blocks only Open, the click path. OpenFromSprint, kicks and forced opens ignore this flag.
    /// </summary>
    public void CanOnlyBeKickedOpen(bool state)
    {
        canOnlyBeKickedOpen = state;
    }

    public bool IsLockedByKey() => isLockedByKey;

    public bool IsJammed()
    {
        return isJammed;
    }

    /// <summary>
    /// Stores the spawner only. isCreakingDoor is set by MakeCreakingDoor, and Toggle and
    /// OnKickedDoor read isPortal from this reference.
    /// </summary>
    public void AssignCreakingDoor(CreakingDoorSpawner creakingDoorSpawner)
    {
        this.creakingDoorSpawner = creakingDoorSpawner;
    }

    /// <summary>
    /// Clears the flags and the reference but leaves the spawner object alive.
    /// Hack_RemoveCreakingDoorSpawner destroys it as well.
    /// </summary>
    public void RemoveCreakingDoor()
    {
        isCreakingDoor = false;
        isCreakingDoorActive = false;
        this.creakingDoorSpawner = null;
    }

    public void IsCreakingDoorActive(bool state)
    {
        isCreakingDoorActive = state;
    }

    public bool IsCreakingDoorActive() => isCreakingDoorActive;
    public bool IsCreakingDoor() => isCreakingDoor;

    public bool IsDoorMimic() => isDoorMimic;
    public bool IsDoorMimicActive() => isDoorMimicActive;

    /// <summary>
    /// The highlight is cleared before the flag changes because HighlightDoor does nothing while a
    /// mimic is active. On activation this still removes the highlight; on deactivation the call
    /// returns early.
    /// </summary>
    public void IsDoorMimicActive(bool state)
    {
        HighlightDoor(false);
        isDoorMimicActive = state;

    }
    /// <summary>
    /// Unhighlights before disabling interaction, because HighlightDoor is a no-op once canInteract
    /// is false.
    /// </summary>
    public void LockFromFurnitureThrow(bool state)
    {
        if (state) HighlightDoor(false);
        canInteract = !state;
    }
    /// <summary>
    /// In test mode only the flag is set and no spawner is created. Otherwise an enemy object is
    /// spawned, parented to this door with a zeroed local transform, bound to it and given the pack
    /// id, which defaults to -1.
    /// </summary>
    public void MakeCreakingDoor(bool isTestMode = false, int packId = -1)
    {
        isCreakingDoor = true;
        if (!isTestMode)
        {
            GameObject parentObject = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(EnemyMinionType.CreakingDoor);
            parentObject.transform.SetParent(transform);
            MyExtensions.ZeroOut(parentObject.transform);
            CreakingDoorSpawner mimic = parentObject.GetComponent<CreakingDoorSpawner>();
            mimic.Setup(this);
            mimic.SetPackId(packId);
        }
    }

    public void Hack_RemoveCreakingDoorSpawner()
    {
        if (creakingDoorSpawner != null)
        {
            Destroy(creakingDoorSpawner.gameObject);
        }
        RemoveCreakingDoor();
    }
    /// <summary>
    /// The mimic spawner is parented to doorMimicAttacherGo, which Setup may mirror for front
    /// doors. In test mode it uses whatever DoorMimicSpawner is already a child, and that can be
    /// null.
    /// </summary>
    public void MakeDoorMimic(bool isTestMode = false, int packId = -1)
    {
        isDoorMimic = true;
        isDoorMimicActive = false;

        if (!isTestMode)
        {
            GameObject parentObject = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(EnemyMinionType.DoorMimic);
            parentObject.transform.SetParent(doorProperties.doorMimicAttacherGo.transform);
            MyExtensions.ZeroOut(parentObject.transform);
            doorMimicSpawner = parentObject.GetComponent<DoorMimicSpawner>();
            doorMimicSpawner.Setup(this);
            doorMimicSpawner.SetPackId(packId);
        }
        else
        {
            doorMimicSpawner = GetComponentInChildren<DoorMimicSpawner>();
        }
    }
    public void Hack_RemoveDoorMimic()
    {
        RemoveDoorMimic();
    }

    /// <summary>
    /// Every open and forced-open coroutine calls this first, so any way of opening the door
    /// removes its mimic at once. The flags are cleared even when there is no spawner.
    /// </summary>
    void RemoveDoorMimic()
    {
        if (isDoorMimic && doorMimicSpawner != null)
        {
            doorMimicSpawner.DestroyMimic(0f);
            doorMimicSpawner = null;
        }

        isDoorMimic = false;
        isDoorMimicActive = false;
    }

    public void CanInteract(bool state) => canInteract = state;
    public bool CanInteract() => canInteract;

    /// <summary>
    /// Moves the mesh to the Highlight layer, and back to the layer recorded from doorTransform in
    /// Setup. Nothing changes while interaction is off or a mimic is active.
    /// </summary>
    public void HighlightDoor(bool state)
    {
        if (!CanInteract() || isDoorMimicActive) return;

        if (state) doorMeshGo.layer = LayerMask.NameToLayer(Layers.Highlight);
        else doorMeshGo.layer = startingDoorTransformLayer;
    }

    /// <summary>
    /// Shatters the nearest DefaultObject found by GetComponentInParentRecursive, then destroys
    /// this door. hasBeenDestroyed is set first because Unity's Destroy only takes effect at the
    /// end of the frame.
    /// </summary>
    public void ShatterWallAndDoor(Vector3 direction)
    {
        DefaultObject defaultObject = gameObject.GetComponentInParentRecursive<DefaultObject>();
        if (defaultObject != null)
        {
            defaultObject.Shatter(direction);
        }

        hasBeenDestroyed = true;
        Destroy(gameObject);
    }

    #endregion

    #region Actions - toggle, open, closed, open from sprint


    /// <summary>
    /// Checks run in a fixed order: the mimic and interaction gate, then the tutorial creaking
    /// door, then an active creaking door, then a plain toggle. An active creaking door that is a
    /// portal only takes the creaking branch while closed; once open it toggles like a normal door.
    /// A plain toggle is ignored while moving.
    /// </summary>
    public void Toggle(Transform transThatOpened)
    {
        if (isDoorMimicActive || !CanInteract()) return;

        if (creakingDoorSpawner != null && creakingDoorSpawner.IsTutorial3CreakingDoor)
        {
            OnClickedTutorial3CreakingDoor?.Invoke(true, false);
        }
        else if (isCreakingDoor && isCreakingDoorActive && !creakingDoorSpawner.isPortal || (isCreakingDoor && isCreakingDoorActive && !IsOpen() && creakingDoorSpawner.isPortal))
        {
            OnClickedCreakingDoor?.Invoke(false);
        }
        else
        {
            if (!moving)
            {
                if (open)
                {
                    Close(closeTime);
                }
                else
                {
                    Open(transThatOpened);
                }
            }
        }
    }
    /// <summary>
    /// Freezes the player and raises isRemovingCharm only after the end of the frame. Because of
    /// that, Update never sees the flag in the same frame as the click that may have started it.
    /// The removal then completes after RemoveWardTime seconds unless it is cancelled.
    /// </summary>
    IEnumerator RemoveCharmCo()
    {
        Singleton<PlayerController>.instance.CanControl(false);
        yield return new WaitForEndOfFrame();
        isRemovingCharm = true;
        removeCharmTimer = Time.time + Singleton<GameSettings>.instance.RemoveWardTime;
        Singleton<PlayerController>.instance.GetAnimationController().RemoveCharmFromDoor();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowInteractionTimer(gameObject, Singleton<GameSettings>.instance.RemoveWardTime);
        Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject();
    }

    /// <summary>
    /// Places a temporary object 100 units past the player along the direction from the opener to
    /// the door, then passes it to OpenCo. The side test therefore sees the opener on the far side.
    /// This skips all of Open's checks and the moving guard.
    /// </summary>
    public void OpenInwards(Transform transThatOpened)
    {
        var dir = (transform.position - transThatOpened.position).normalized;

        GameObject obj = new GameObject("open door hack trans");
        obj.transform.position = Singleton<PlayerController>.instance.transform.position + dir * 100;

        doorActionCoroutine = StartCoroutine(OpenCo(obj.transform));
    }

    /// <summary>
    /// Only one outcome happens per call, in this order: ward removal, jam rattle, then key check,
    /// then the actual opening. A matching key removes every collected key with this id and unlocks
    /// the door but does not open it, so a second Open is needed.
    /// </summary>
    public void Open(Transform transThatOpened)
    {
        if (canOnlyBeKickedOpen) return;

        if (IsProtectedFromAttacks())
        {
            StartCoroutine(RemoveCharmCo());
        }
        else if (IsJammed())
        {
            RattleFromJammedKick();
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorJammed, transform.position);
        }
        else if (IsLockedByKey())
        {
            if (Singleton<PlayerController>.instance.GetInventory().LockedDoorKeysCollected.Exists(x => IsCorrectKey(x)))
            {
                Singleton<PlayerController>.instance.GetInventory().LockedDoorKeysCollected.RemoveAll(x => x.Id == lockedDoorKey.Id);
                isLockedByKey = false;
                lockedDoorKey = null;
                doorProperties.lockedDoorChains.SetActive(false);
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorUnlockedByKey, transform.position);
            }
            else
            {
                RattleFromJammedKick();
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorJammed, transform.position);
            }
        }
        else
        {
            if (IsDoubleDoors())
            {
                doubleDoorObject.OpenDoorsManually(transThatOpened);
            }
            else
            {
                doorActionCoroutine = StartCoroutine(OpenCo(transThatOpened));
            }
        }
    }

    /// <summary>
    /// Does work only during ward removal. When the timer expires, the charm goes back into the
    /// inventory, the ward is cleared and control returns. A left click cancels the removal, hides
    /// the timer and keeps the ward.
    /// </summary>
    void Update()
    {
        if (isRemovingCharm)
        {
            if (removeCharmTimer < Time.time)
            {
                isRemovingCharm = false;
                Singleton<PlayerController>.instance.GetAnimationController().EndRemoveCharmFromDoor();
                charmItem.inventoryItem.quantity++;
                charmItem.UpdateQuantity(charmItem.inventoryItem.quantity, charmItem.inventoryItem.startingQuantity);
                charmItem = null;
                IsProtectedFromAttacks(false);
                Singleton<PlayerController>.instance.CanControl(true);
            }

            if (Input.GetMouseButtonDown(0))
            {
                isRemovingCharm = false;
                Singleton<PlayerController>.instance.GetAnimationController().EndRemoveCharmFromDoor();
                Singleton<PlayerController>.instance.CanControl(true);
                Singleton<UIController>.instance.GetPanel<GameUIPanel>().HideInteractionTimer();
            }
        }
    }

    /// <summary>
    /// These bypass the double-door delegation in Open and Close and animate this leaf directly.
    /// </summary>
    public void OpenAsDoubleDoor(Transform transThatOpened)
    {
        doorActionCoroutine = StartCoroutine(OpenCo(transThatOpened));
    }

    public void CloseAsDoubleDoor(float closeTime)
    {
        doorActionCoroutine = StartCoroutine(CloseCo(closeTime));
    }

    /// <summary>
    /// Ignores the ward and the kick-only flag. It rattles if the door is jammed or locked, and
    /// only starts an opening when the door is idle and closed.
    /// </summary>
    public void OpenFromSprint(Transform transThatOpened)
    {
        if (IsJammed() || IsLockedByKey())
        {
            RattleFromJammedKick();
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorJammed, transform.position);
        }
        else
        {
            if (moving == false && open == false)
            {
                doorActionCoroutine = StartCoroutine(OpenFromSprintCo(transThatOpened));
            }
        }
    }

    /// <summary>
    /// Has no guard, so each shot starts a new coroutine from the door's current angle. See
    /// OpenFromBreachingCo for how angles build up.
    /// </summary>
    public void OpenFromBreaching(Transform transThatOpened, DoorBreachingOpenOverTime doorOpenOverTime)
    {
        doorActionCoroutine = StartCoroutine(OpenFromBreachingCo(transThatOpened, doorOpenOverTime.openAngle, doorOpenOverTime.duration, doorOpenOverTime.isFinalShot));
    }

    /// <summary>
    /// fromDoubleDoorScript is true when DoubleDoorObject calls back, which stops the call being
    /// forwarded again. Random.value is in [0,1], so with ChanceDoorShatterOnForceOpen at 0.25
    /// about one force in four destroys the mesh instead of swinging the door.
    /// </summary>
    public void ForceDoorOpenByPlayer(Transform playerTransform, bool fromDoubleDoorScript = false)
    {
        if (IsDoubleDoors() && fromDoubleDoorScript == false)
        {
            doubleDoorObject.ForceDoorOpenByPlayer(playerTransform);
        }
        else if (hasDoorShattered == false && beingForcedOpenByEnemy == false && beingForcedOpenByPlayer == false && open == false && moving == false)
        {
            if (Random.value < Singleton<GameSettings>.instance.ChanceDoorShatterOnForceOpen)
            {
                hasDoorShattered = true;
                GameObject shatterDoor = Instantiate(Singleton<Prefabs>.instance.DoorShatter, transform.position, transform.rotation);
                shatterDoor.GetComponent<MyShatter>().ShatterExplode(5f, playerTransform.position, 2f);
                Destroy(doorMeshGo);
            }
            else
            {
                beingForcedOpenByPlayer = true;
                StartCoroutine(ForceDoorOpenByPlayerCo(playerTransform));
            }
        }
    }

    /// <summary>
    /// Same rules as the player path, except that shattering is only possible while the enemy is in
    /// an attacking node.
    /// </summary>
    public void ForceDoorOpenByEnemy(Transform enemyTransform, Enemy enemy, bool fromDoubleDoorScript = false)
    {
        if (IsDoubleDoors() && fromDoubleDoorScript == false)
        {
            doubleDoorObject.ForceDoorOpenByEnemy(enemyTransform, enemy);
        }
        else if (hasDoorShattered == false && beingForcedOpenByPlayer == false && beingForcedOpenByEnemy == false && open == false && moving == false)
        {
            if (enemy.isInAttackingNode && Random.value < Singleton<GameSettings>.instance.ChanceDoorShatterOnForceOpen)
            {
                hasDoorShattered = true;
                GameObject shatterDoor = Instantiate(Singleton<Prefabs>.instance.DoorShatter, transform.position, transform.rotation);
                shatterDoor.GetComponent<MyShatter>().ShatterExplode(5f, enemyTransform.position, 2f);
                Destroy(doorMeshGo);
            }
            else
            {
                beingForcedOpenByEnemy = true;
                StartCoroutine(ForceDoorOpenByEnemyCo(enemyTransform));
            }
        }
    }

    /// <summary>
    /// Stops the current animation so the close does not fight it; CloseCo then starts from
    /// whatever angle the door has reached. With the default closeTime of -1, CloseCo skips its
    /// loop and snaps straight to 0°.
    /// </summary>
    public void Close(float closeTime = -1, MyAudioEventData closeAudioEvent = null)
    {
        if (doorActionCoroutine != null) StopCoroutine(doorActionCoroutine);

        if (IsDoubleDoors())
        {
            doubleDoorObject.CloseDoorsManually(closeTime);
        }
        else
        {
            doorActionCoroutine = StartCoroutine(CloseCo(closeTime, closeAudioEvent));
        }
    }

    IEnumerator OpenCo(Transform transThatOpened, float localTargetAngle = 0f, float localOpenTime = -1, bool isCreakingDoor = false)
    {
        // The collider's position is read now because the collider may be destroyed at the end,
        // and the graph update still needs its location.
        var enemyHackColliderPosition = transform.position;
        var enemyHackCollider = MyExtensions.FindByName(this.transform, "HackColliderForEnemy");
        if (enemyHackCollider)
        {
            enemyHackColliderPosition = enemyHackCollider.transform.position;
        }

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorOpen, transform.position);
        RemoveDoorMimic();



        moving = true;



        // An angle under 90° between the door's forward and the opener means the opener is on the
        // forward side. For example, with openAngle 90 and the opener at 120°, the target is -90;
        // a localTargetAngle of 30 keeps that sign and gives -30.
        bool onLeftSideOfDoor = Vector3.Angle(transThatOpened.position - transform.position, transform.forward) < 90;

        float startAngle = doorTransform.localEulerAngles.y;
        float targetAngle = onLeftSideOfDoor == true ? openAngle : -openAngle;
        if (localTargetAngle != 0)
        {
            targetAngle = Mathf.Sign(targetAngle) * localTargetAngle;
        }

        float elapsedTime = 0;
        float openDuration = localOpenTime > 0 ? localOpenTime : openTime;
        // The loop advances by fixedDeltaTime each fixed step. With openTime 0.5 and a 0.02 step
        // it writes about 25 frames, then snaps to the exact target. LerpAngle takes the shortest
        // way round, so a start read as 0 and a target of -90 turns 90° and not 270°.
        while (doorTransform != null && elapsedTime <= openDuration)
        {
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, openCurve.Evaluate(elapsedTime / openDuration)), 0);
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, targetAngle, 0);



        moving = false;
        open = true;
        hasBeenOpened = true;


        // Only an opening by the player removes the enemy collider and rescans pathfinding. When
        // anyone else opens the door, the collider stays.
        if (transThatOpened == Singleton<PlayerController>.instance.transform && enemyHackCollider)
        {
            Destroy(enemyHackCollider.gameObject);
            RecalculateAstarGraph(enemyHackColliderPosition);
        }
    }

    IEnumerator OpenFromBreachingCo(Transform transThatOpened, float localOpenAngle, float localOpenDuration, bool isFinalShot)
    {
        var enemyHackColliderPosition = transform.position;
        var enemyHackCollider = MyExtensions.FindByName(this.transform, "HackColliderForEnemy");
        if (enemyHackCollider)
        {
            enemyHackColliderPosition = enemyHackCollider.transform.position;
        }

        if (isFinalShot)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorOpen, transform.position);
        }
        RemoveDoorMimic();



        moving = true;



        bool onLeftSideOfDoor = Vector3.Angle(transThatOpened.position - transform.position, transform.forward) < 90;

        float startAngle = doorTransform.localEulerAngles.y;
        float targetAngle = onLeftSideOfDoor == true ? openAngle : -openAngle;
        // On the final shot the angle is raised to at least openAngle: with openAngle 90, a final
        // shot of 40 becomes 90, while a non-final 40 stays ±40. Until the final shot, moving
        // stays true and open stays false.
        if (isFinalShot && localOpenAngle < openAngle)
        {
            localOpenAngle = openAngle;
        }
        targetAngle = Mathf.Sign(targetAngle) * localOpenAngle;

        float elapsedTime = 0;
        float openDuration = localOpenDuration;
        while (doorTransform != null && elapsedTime <= openDuration)
        {
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, openCurve.Evaluate(elapsedTime / openDuration)), 0);
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, targetAngle, 0);

        if (isFinalShot)
        {
            moving = false;
            open = true;
            hasBeenOpened = true;


            if (transThatOpened == Singleton<PlayerController>.instance.transform && enemyHackCollider)
            {
                Destroy(enemyHackCollider.gameObject);
                RecalculateAstarGraph(enemyHackColliderPosition);
            }
        }
    }

    /// <summary>
    /// A targetAngle of 0 keeps the full openAngle, and a localOpenTime of 0 or less falls back to
    /// openTime (see OpenCo).
    /// </summary>
    public void OpenCreakingDoor(Transform transThatOpened, float targetAngle, float localOpenTime, bool creakOpen)
    {
        doorActionCoroutine = StartCoroutine(OpenCo(transThatOpened, targetAngle, localOpenTime, creakOpen));
    }

    public void CloseCreakingDoor(float closeTime, MyAudioEventData closeAudioEvent)
    {
        doorActionCoroutine = StartCoroutine(CloseCreakingDoorCo(closeTime, closeAudioEvent));
    }

    IEnumerator CloseCreakingDoorFromOpenCo()
    {
        moving = true;
        float elapsedTime = 0;
        float startAngle = doorTransform.localEulerAngles.y;
        float targetAngle = 30;
        float closeTime = 0.35f;
        while (elapsedTime < closeTime)
        {
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, elapsedTime / closeTime), 0);
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, targetAngle, 0);
        moving = false;
        open = false;
    }

    /// <summary>
    /// Closes linearly to 0°, without closeCurve. A closeTime of 0 or less snaps straight shut, and
    /// the sound plays only if one is given.
    /// </summary>
    IEnumerator CloseCreakingDoorCo(float closeTime, MyAudioEventData closeAudioEvent)
    {
        moving = true;
        float elapsedTime = 0;
        float startAngle = doorTransform.localEulerAngles.y;
        float targetAngle = 0;
        while (elapsedTime < closeTime)
        {
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, elapsedTime / closeTime), 0);
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, 0, 0);
        moving = false;
        open = false;

        if (closeAudioEvent)
        {
            MyEventController.PlayAudioEvent(closeAudioEvent, transform.position);
        }
    }

    void RecalculateAstarGraph(Vector3 position)
    {
        StartCoroutine(RecalculateAstarGraphCo(position));
    }

    /// <summary>
    /// Waits one fixed step, then rescans a 4×4×4 box around the collider position. The rescan
    /// covers only the graph at the GridGraphBigPhysical index, and updatePhysics makes A* recheck
    /// walkability against colliders.
    /// </summary>
    IEnumerator RecalculateAstarGraphCo(Vector3 position)
    {
        yield return new WaitForFixedUpdate();

        Pathfinding.GraphUpdateObject guo = new Pathfinding.GraphUpdateObject(new Bounds(position, new Vector3(4, 4, 4)));
        guo.nnConstraint.graphMask = 1 << AStarSettings.GridGraphBigPhysical;
        guo.updatePhysics = true;

        AstarPath.active.UpdateGraphs(guo);
    }

    /// <summary>
    /// Same side test as OpenCo, but it uses the sprint angle and curve. timePerc is recomputed
    /// after each step, and the loop runs until it passes 1.
    /// </summary>
    IEnumerator OpenFromSprintCo(Transform transThatOpened)
    {
        var enemyHackColliderPosition = transform.position;
        var enemyHackCollider = MyExtensions.FindByName(this.transform, "HackColliderForEnemy");
        if (enemyHackCollider)
        {
            enemyHackColliderPosition = enemyHackCollider.transform.position;
        }

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorOpen, transform.position);
        RemoveDoorMimic();



        moving = true;



        float elapsedTime = 0;
        float timePerc = 0;
        bool onLeftSideOfDoor = Vector3.Angle(transThatOpened.position - transform.position, transform.forward) < 90;
        float startAngle = doorTransform.localEulerAngles.y;

        float targetAngle = onLeftSideOfDoor == true ? openAngleSprinting : -openAngleSprinting;
        while (doorTransform != null && timePerc <= 1)
        {
            float perc = openCurveSprinting.Evaluate(timePerc);
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, perc), 0);
            elapsedTime += Time.fixedDeltaTime;
            timePerc = elapsedTime / openTimeSprinting;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, targetAngle, 0);



        moving = false;
        open = true;
        hasBeenOpened = true;


        if (transThatOpened == Singleton<PlayerController>.instance.transform && enemyHackCollider)
        {
            Destroy(enemyHackCollider.gameObject);
            RecalculateAstarGraph(enemyHackColliderPosition);
        }
    }

    /// <summary>
    /// Like the sprint open, but with the kicked sound. It also clears beingForcedOpenByPlayer and
    /// removes the enemy collider whatever the opener.
    /// </summary>
    IEnumerator ForceDoorOpenByPlayerCo(Transform playerTransform)
    {
        var enemyHackColliderPosition = transform.position;
        var enemyHackCollider = MyExtensions.FindByName(this.transform, "HackColliderForEnemy");
        if (enemyHackCollider)
        {
            enemyHackColliderPosition = enemyHackCollider.transform.position;
        }

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorKickedOpen, transform.position);
        RemoveDoorMimic();



        moving = true;



        float elapsedTime = 0;
        float timePerc = 0;
        bool onLeftSideOfDoor = Vector3.Angle(playerTransform.position - transform.position, transform.forward) < 90;
        float startAngle = doorTransform.localEulerAngles.y;

        float targetAngle = onLeftSideOfDoor == true ? openAngleSprinting : -openAngleSprinting;
        while (doorTransform != null && timePerc <= 1)
        {
            float perc = openCurveSprinting.Evaluate(timePerc);
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, perc), 0);
            elapsedTime += Time.fixedDeltaTime;
            timePerc = elapsedTime / openTimeSprinting;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, targetAngle, 0);



        moving = false;
        open = true;
        hasBeenOpened = true;
        beingForcedOpenByPlayer = false;


        if (enemyHackCollider)
        {
            Destroy(enemyHackCollider.gameObject);
            RecalculateAstarGraph(enemyHackColliderPosition);
        }
    }


    /// <summary>
    /// Same as the player version, but it clears beingForcedOpenByEnemy at the end.
    /// </summary>
    IEnumerator ForceDoorOpenByEnemyCo(Transform enemyTransform)
    {
        var enemyHackColliderPosition = transform.position;
        var enemyHackCollider = MyExtensions.FindByName(this.transform, "HackColliderForEnemy");
        if (enemyHackCollider)
        {
            enemyHackColliderPosition = enemyHackCollider.transform.position;
        }

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorKickedOpen, transform.position);
        RemoveDoorMimic();



        moving = true;



        float elapsedTime = 0;
        float timePerc = 0;
        bool onLeftSideOfDoor = Vector3.Angle(enemyTransform.position - transform.position, transform.forward) < 90;
        float startAngle = doorTransform.localEulerAngles.y;

        float targetAngle = onLeftSideOfDoor == true ? openAngleSprinting : -openAngleSprinting;
        while (doorTransform != null && timePerc <= 1)
        {
            float perc = openCurveSprinting.Evaluate(timePerc);
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(startAngle, targetAngle, perc), 0);
            elapsedTime += Time.fixedDeltaTime;
            timePerc = elapsedTime / openTimeSprinting;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, targetAngle, 0);



        moving = false;
        open = true;
        hasBeenOpened = true;
        beingForcedOpenByEnemy = false;

        if (enemyHackCollider)
        {
            Destroy(enemyHackCollider.gameObject);
            RecalculateAstarGraph(enemyHackColliderPosition);
        }
    }

    /// <summary>
    /// For example, with a start angle of 90 and a closeCurve value of 0.25, the door sits at
    /// 22.5°. DoorClosed plays unless the caller supplies another sound.
    /// </summary>
    IEnumerator CloseCo(float closeTime, MyAudioEventData closeAudioEvent = null)
    {
        moving = true;



        float startAngle = doorTransform.localEulerAngles.y;
        float targetAngle = 0;
        float elapsedTime = 0;
        float closeDuration = closeTime;
        while (elapsedTime <= closeDuration)
        {
            doorTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(targetAngle, startAngle, closeCurve.Evaluate(elapsedTime / closeDuration)), 0);
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        doorTransform.localEulerAngles = new Vector3(0, 0, 0);



        moving = false;
        open = false;


        if (closeAudioEvent == null)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorClosed, transform.position);
        }
        else
        {
            MyEventController.PlayAudioEvent(closeAudioEvent, transform.position);
        }
    }
    #endregion


    #region Combat
    /// <summary>
    /// Recorded in Setup. Each rattle first resets local z to it, so a rattle that restarts
    /// mid-movement does not leave the door drifting.
    /// </summary>
    Vector3 startingLocalPosition;
    public void RattleFromJammedKick()
    {
        if (rattleFromJammedKickCoroutine != null) StopCoroutine(rattleFromJammedKickCoroutine);
        rattleFromJammedKickCoroutine = StartCoroutine(RattleFromJammedKickCo());
    }

    Coroutine RemoveCharmCoroutine;
    bool isRemovingCharm;
    float removeCharmTimer;
    /// <summary>
    /// Moves 0.03 units forward over 0.05 s, a speed of 0.6 units per second, then back the same
    /// way. At a 0.02 step each phase runs three fixed steps. A rattle stopped by a restart never
    /// raises OnJammedDoorRattle.
    /// </summary>
    IEnumerator RattleFromJammedKickCo()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, startingLocalPosition.z);
        float duration = 0.05f;
        float distance = 0.03f;
        float speed = distance / duration;
        while (duration >= 0)
        {
            transform.Translate(Vector3.forward * speed * Time.fixedDeltaTime, Space.Self);
            duration -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        duration = 0.05f;
        while (duration >= 0)
        {
            transform.Translate(Vector3.back * speed * Time.fixedDeltaTime, Space.Self);
            duration -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        OnJammedDoorRattle.Invoke();
    }

    /// <summary>
    /// Returns whether the kick was accepted. It checks the player, the gun, then the horizontal
    /// distance from the door's parent, using x and z only. Inside a room, the door must appear in
    /// that room's list, matched by hinge GameObject. An open door is rejected unless it is an
    /// active creaking door; otherwise OnKickedDoor runs when the kick animation calls back.
    /// </summary>
    public bool OnCombatAction()
    {
        if (!Singleton<PlayerController>.instance.CanKickDoorsOpen()) return false;
        if (!Singleton<PlayerController>.instance.CanControl() || !CanInteract()) return false;
        if (Singleton<PlayerController>.instance.GetEquippedGun().IsReloading() || !Singleton<PlayerController>.instance.GetEquippedGun().CanFireRound()) return false;

        Vector3 doorPosition = transform.parent.position;
        float distanceToPlayer = Vector2.Distance(new Vector2(doorPosition.x, doorPosition.z), new Vector2(Singleton<PlayerController>.instance.transform.position.x, Singleton<PlayerController>.instance.transform.position.z));
        if (distanceToPlayer > Singleton<GameSettings>.instance.CombatDoorKickDistance) return false;

        var isDoorInRoomsList = !Singleton<PlayerController>.instance.IsPlayerInside() || Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).GetDoors().Exists(door => door != null && !door.HasBeenDestroyed() && door.doorTransform.gameObject == doorTransform.gameObject);
        if ((open && isCreakingDoorActive == false) || isDoorInRoomsList == false) return false;

        Singleton<PlayerController>.instance.DoKickDoorAnimation(() => { OnKickedDoor(); });
        return true;
    }

    /// <summary>
    /// Checks run in priority order: a jammed, locked or warded door rattles, except double doors,
    /// which only get the sound; an active mimic ignores the kick; then the tutorial and creaking
    /// doors; then a sprint-style opening. Kicks never use up keys.
    /// </summary>
    void OnKickedDoor()
    {
        if (IsJammed() || IsLockedByKey() || IsProtectedFromAttacks())
        {
            if (IsDoubleDoors() == false)
            {
                RattleFromJammedKick();
            }
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorJammed, transform.position);
        }
        else if (isDoorMimicActive)
        {
            return;
        }
        else if (creakingDoorSpawner != null && creakingDoorSpawner.IsTutorial3CreakingDoor)
        {
            OnClickedTutorial3CreakingDoor?.Invoke(true, true);
        }
        else if (isCreakingDoor && isCreakingDoorActive && !creakingDoorSpawner.isPortal || (isCreakingDoor && isCreakingDoorActive && !IsOpen() && creakingDoorSpawner.isPortal))
        {
            OnClickedCreakingDoor?.Invoke(true);
        }
        else
        {
            if (IsDoubleDoors())
            {
                doubleDoorObject.OpenFromSprint(Singleton<PlayerController>.instance.transform);
            }
            else
            {
                OpenFromSprint(Singleton<PlayerController>.instance.transform);
            }
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorKickedOpen, transform.position);
            OnKickedDoorOpen.Invoke(this);
        }
    }

    /// <summary>
    /// The enemy cursor and highlight appear only when the door is closed, or open as an active
    /// creaking door, and also in the player's room and within kick distance. Anything else gets
    /// the plain combat cursor and the highlight cleared.
    /// </summary>
    public void OnSelected()
    {
        if (!CanInteract()) return;

        var isDoorInRoomsList = !Singleton<PlayerController>.instance.IsPlayerInside() || Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).GetDoors().Exists(door => door != null && !door.HasBeenDestroyed() && door.doorTransform != null && door.doorTransform.gameObject == doorTransform.gameObject);
        Vector3 doorPosition = transform.parent.position;
        float distanceToPlayer = Vector2.Distance(new Vector2(doorPosition.x, doorPosition.z), new Vector2(Singleton<PlayerController>.instance.transform.position.x, Singleton<PlayerController>.instance.transform.position.z));
        if (!open || (open && isCreakingDoorActive))
        {
            if (isDoorInRoomsList && distanceToPlayer < Singleton<GameSettings>.instance.CombatDoorKickDistance)
            {
                MouseCursors.UpdateMouseIcon(CursorType.CombatEnemy);
                if (IsDoubleDoors())
                {
                    doubleDoorObject.HighlightDoors(true);
                }
                else
                {
                    HighlightDoor(true);
                }
                return;
            }
        }

        MouseCursors.UpdateMouseIcon(CursorType.Combat);

        if (IsDoubleDoors())
        {
            doubleDoorObject.HighlightDoors(false);
        }
        else
        {
            HighlightDoor(false);
        }
    }

    public void OnUnselected()
    {
        MouseCursors.UpdateMouseIcon(CursorType.Combat);
        if (IsDoubleDoors())
        {
            doubleDoorObject.HighlightDoors(false);
        }
        else
        {
            HighlightDoor(false);
        }
    }
    #endregion
    /// <summary>
    /// Must run once, after doorProperties is set. Each call adds another InteractableCombatObject
    /// and another set of subscriptions.
    /// </summary>
    public void Setup()
    {
        startingLocalPosition = transform.localPosition;

        // Vector3 equality in Unity is approximate, so this matches doors whose forward is within
        // a tiny tolerance of world left. For those doors the mimic attach point is mirrored in z
        // and turned 180°.
        bool isFrontDoor = transform.forward == Vector3.left;

        if (isFrontDoor)
        {
            doorProperties.doorMimicAttacherGo.transform.localPosition = new Vector3(doorProperties.doorMimicAttacherGo.transform.localPosition.x, doorProperties.doorMimicAttacherGo.transform.localPosition.y, doorProperties.doorMimicAttacherGo.transform.localPosition.z * -1);
            doorProperties.doorMimicAttacherGo.transform.localEulerAngles = new Vector3(0, 180, 0);
        }

        doorProperties.jammedDoorCollider.SetDoorObject(this);

        if (forceJammed && !IsDoubleDoors())
        {
            IsJammed(true);
        }

        if (forceLockedByKeyWithoutKey)
        {
            isLockedByKey = true;
            doorProperties.lockedDoorChains.SetActive(true);
        }

        startingDoorTransformLayer = doorTransform.gameObject.layer;

        // The combat component's own highlight is turned off because OnSelected and OnUnselected
        // handle highlighting here.
        combatObject = doorTransform.gameObject.AddComponent<InteractableCombatObject>();
        combatObject.ShouldHighlight(false);
        combatObject.OnCombatAction += OnCombatAction;
        combatObject.OnSelected += OnSelected;
        combatObject.OnUnselected += OnUnselected;

        HashSet<RaycastHit> hits = new HashSet<RaycastHit>();
        float rayLength = 2;

        // Four casts of 2 units start 2 units above the pivot: forward, then back from the far
        // end, and the same pair behind the door. Unity raycasts miss colliders that contain their
        // origin, so the reverse casts catch room volumes the door stands inside. Triggers are
        // included.
        var ray = new Ray(transform.position + Vector3.up * 2, transform.forward);
        var raycast = Physics.RaycastAll(ray, rayLength, ~LayerMask.NameToLayer(Layers.RoomColliders), QueryTriggerInteraction.Collide);
        raycast.ToList().ForEach(hit => hits.Add(hit));

        ray.origin = ray.origin + ray.direction * rayLength;
        ray.direction = -ray.direction;
        raycast = Physics.RaycastAll(ray, rayLength, ~LayerMask.NameToLayer(Layers.RoomColliders), QueryTriggerInteraction.Collide);
        raycast.ToList().ForEach(hit => hits.Add(hit));

        ray = new Ray(transform.position + Vector3.up * 2, -transform.forward);
        raycast = Physics.RaycastAll(ray, rayLength, ~LayerMask.NameToLayer(Layers.RoomColliders), QueryTriggerInteraction.Collide);
        raycast.ToList().ForEach(hit => hits.Add(hit));

        ray.origin = ray.origin + ray.direction * rayLength;
        ray.direction = -ray.direction;
        raycast = Physics.RaycastAll(ray, rayLength, ~LayerMask.NameToLayer(Layers.RoomColliders), QueryTriggerInteraction.Collide);
        raycast.ToList().ForEach(hit => hits.Add(hit));

        // Each hit carrying RoomInfo registers this door, so a door between two rooms ends up in
        // both rooms' lists, which OnCombatAction and OnSelected check.
        foreach (RaycastHit hit in hits)
        {
            if (hit.transform.GetComponent<RoomInfo>() != null)
            {
                RoomInfo roomInfo = hit.transform.GetComponent<RoomInfo>();
                roomInfo.AddDoor(this);
            }
        }
    }
}
