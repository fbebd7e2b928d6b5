/*
 * Turns a door's collider into a breach target in precision combat mode. Start adds an
 * InteractableCombatObject and routes its action and selection delegates here. Outside precision
 * mode, these events pass through to the DoorObject. Inside it, selecting a closed door of the
 * room being breached shows this collider's mesh as a highlighted preview. Clicking checks lock,
 * reload, distance and clip ammo, then runs a coroutine that unjams the door and opens it in timed
 * steps, one per shot, with player control locked meanwhile. Creaking doors skip the shot steps
 * and use the door's own creaking-door handling.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class JammedDoorCollider : MonoBehaviour
{
    public delegate void OnUnlockedJammedDoorEvent();
    /// <summary>
    /// Static and shared by all instances. It starts as an empty delegate, so invoking it needs no
    /// null check.
    /// </summary>
    public static OnUnlockedJammedDoorEvent OnUnlockedJammedDoor = delegate {};

    private DoorObject doorObject;
    private MeshRenderer meshRenderer = null;
    private int startingLayer;
    private bool isJammedDoor = false;
    private bool canInteract = true;

    public void SetDoorObject(DoorObject doorObject)
    {
        this.doorObject = doorObject;
    }

    public void SetAsJammed(bool isJammed)
    {
        isJammedDoor = isJammed;
    }

    public void CanInteract(bool state)
    {
        canInteract = state;
    }

    public bool CanInteract()
    {
        return canInteract;
    }

    /// <summary>
    /// The result goes back through PerformCombatAction. It is true after a message is shown, or
    /// when the door handled the action outside precision mode; otherwise it is false, including
    /// after a breach starts.
    /// </summary>
    private bool OnCombatAction()
    {
        if (!Singleton<PlayerController>.instance.CanControl() || !CanInteract() || !Singleton<PlayerController>.instance.precisionCombatMode)
        {
            // Outside precision mode, the action passes to the door's own handler. In precision
            // mode with control or interaction switched off, the result is false.
            return !Singleton<PlayerController>.instance.precisionCombatMode && doorObject.OnCombatAction();
        }
        else if (doorObject.IsLockedByKey())
        {
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Can't breach locked doors");
            return true;
        }
        // The door counts as part of the room to breach when the player is outside. It also counts
        // when the current room's door list holds a door whose doorTransform is the same
        // GameObject as this door's.
        bool damagingRoom = !Singleton<PlayerController>.instance.IsPlayerInside() || Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber())
        .GetDoors().Exists(door => door != null && door.doorTransform.gameObject == doorObject.doorTransform.gameObject);
        // A gun with single-round reloading may breach mid-reload; guns with other reload types
        // must finish reloading first.
        if (!Singleton<PlayerController>.instance.GetEquippedGun().IsReloading() || Singleton<PlayerController>.instance.GetEquippedGun().GetGunStats().gunReloadType == GunReloadType.Single)
        {
            if (Singleton<PlayerController>.instance.GetEquippedGun().CanFireRound() && !doorObject.IsOpen() && !doorObject.IsOpening())
            {
                if (damagingRoom)
                {
                    Vector3 doorPos = transform.parent.position;
                    // Distance is measured on the XZ plane only, so any height difference between
                    // door and player is ignored.
                    float distance = Vector2.Distance(new Vector2(doorPos.x, doorPos.z), new Vector2(Singleton<PlayerController>.instance.transform.position.x, Singleton<PlayerController>.instance.transform.position.z));
                    if (distance > Singleton<GameSettings>.instance.doorBreachMinDistance)
                    {
                        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Get closer to Breach room");
                        return true;
                    }

                    DoorBreachingStats doorBreachingStats = Singleton<GameSettings>.instance.GetDoorBreachingConfigForGun(Singleton<PlayerController>.instance.GetEquippedGun().GetGunStats().gunType);
                    // The clip must already hold every shot the sequence will fire. For example, a
                    // gun needing 3 shots with 2 in the clip gets only the reload message.
                    if (Singleton<PlayerController>.instance.GetEquippedGun().GetClipAmmo() < doorBreachingStats.shotsRequired)
                    {
                        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Reload to Breach room");
                        return true;
                    }

                    DoBreachingSequence(doorBreachingStats);
                }
            }
        }
        return false;
    }

    private void OnSelected()
    {

        // An active door mimic also blocks the breach preview.
        if (!Singleton<PlayerController>.instance.CanControl() || !CanInteract() || !Singleton<PlayerController>.instance.precisionCombatMode || doorObject.IsDoorMimicActive())
        {
            if (!Singleton<PlayerController>.instance.precisionCombatMode)
            {
                doorObject.OnSelected();
            }
            return;
        }

        bool damagingRoom = !Singleton<PlayerController>.instance.IsPlayerInside() || Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber())
        .GetDoors().Exists(door => door != null && door.doorTransform.gameObject == doorObject.doorTransform.gameObject);

        // A closed door of the room being breached shows the preview mesh on the Highlight layer
        // with the enemy combat cursor. Any other door gets the plain combat cursor and a hidden
        // mesh.
        if (!doorObject.IsOpen() && damagingRoom)
        {
            MouseCursors.UpdateMouseIcon(CursorType.CombatEnemy);
            meshRenderer.enabled = true;
            meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
        }
        else
        {
            MouseCursors.UpdateMouseIcon(CursorType.Combat);
            meshRenderer.enabled = false;
            meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            gameObject.layer = startingLayer;
        }
    }

    private void OnUnselected()
    {
        if (!Singleton<PlayerController>.instance.precisionCombatMode)
        {
            doorObject.OnUnselected();
        }

        // Cursor, mesh and layer are reset whatever the mode, so a preview shown in OnSelected
        // never outlasts the selection.
        MouseCursors.UpdateMouseIcon(CursorType.Combat);
        meshRenderer.enabled = false;
        gameObject.layer = startingLayer;
    }

    private void DoBreachingSequence(DoorBreachingStats doorBreachingStats)
    {
        // Control is removed before the coroutine starts and given back at the end of each of its
        // branches.
        Singleton<PlayerController>.instance.CanControl(false, true);
        // The coroutine runs on GameController, so its lifetime follows that object rather than
        // this collider.
        Singleton<GameController>.instance.StartCoroutine(DoBreachingSequenceCo(doorBreachingStats));
    }

    private IEnumerator DoBreachingSequenceCo(DoorBreachingStats doorBreachingStats)
    {
        // Deselecting first clears the preview before the door starts to move.
        Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject(true);
        UnlockJammedDoor();
        // Creaking doors skip the shot steps: control comes back at once and the door's own
        // creaking-door handling runs.
        if (doorObject.creakingDoorSpawner != null && doorObject.creakingDoorSpawner.IsTutorial3CreakingDoor)
        {
            Singleton<PlayerController>.instance.CanControl(true, true);
            doorObject.OnClickedTutorial3CreakingDoor(true, false);
        }
        else if (doorObject.isCreakingDoor && doorObject.isCreakingDoorActive && !doorObject.creakingDoorSpawner.isPortal
        || (doorObject.isCreakingDoor && doorObject.isCreakingDoorActive && !doorObject.IsOpen() && doorObject.creakingDoorSpawner.isPortal))
        {
            Singleton<PlayerController>.instance.CanControl(true, true);

            doorObject.OnClickedCreakingDoor(false);
        }
        else
        {
            // Example with shotsRequired 3: entry 0 opens the door at once. The loop then runs
            // twice, each time waiting the longer of fireRate and the previous entry's duration,
            // and the last pass marks entry 2 as the final shot. doorOpenPerShot needs at least
            // shotsRequired entries.
            int shotsRemaining = doorBreachingStats.shotsRequired - 1;
            // With one shot, entry 0 is the final one and the loop does not run.
            if (doorBreachingStats.shotsRequired == 1)
            {
                doorBreachingStats.doorOpenPerShot[0].isFinalShot = true;
            }

            doorObject.OpenFromBreaching(Singleton<PlayerController>.instance.transform, doorBreachingStats.doorOpenPerShot[0]);
            int doorAnimationIndex = 1;
            for (int i = 0; i < shotsRemaining; i++)
            {
                yield return new WaitForSeconds(Mathf.Max(Singleton<PlayerController>.instance.GetEquippedGun().GetGunStats().fireRate, doorBreachingStats.doorOpenPerShot[doorAnimationIndex - 1].duration));
                if (i >= shotsRemaining - 1)
                {
                    doorBreachingStats.doorOpenPerShot[doorAnimationIndex].isFinalShot = true;
                }
                // Only the shots after the first play this sound and force the gun to fire. The
                // first shot's sound comes from UnlockJammedDoor.
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorHandleShot, transform.position);
                Singleton<PlayerController>.instance.GetEquippedGun().ForceShootFromBreaching();
                doorObject.OpenFromBreaching(Singleton<PlayerController>.instance.transform, doorBreachingStats.doorOpenPerShot[doorAnimationIndex++]);
            }
            Singleton<PlayerController>.instance.CanControl(true, true);
        }
    }

    private void UnlockJammedDoor()
    {
        // The flag is cleared here, so the static event fires at most once per jammed door.
        if (isJammedDoor)
        {
            doorObject.IsJammed(false);
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorGotUnjammed, transform.position);
            isJammedDoor = false;
            OnUnlockedJammedDoor();
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorHandleShot, transform.position);
        }
        meshRenderer.enabled = false;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        gameObject.layer = startingLayer;
    }

    private void Start()
    {
        // Because OnSelected and OnUnselected become non-null here, the added component's own
        // highlight fallback never runs for this object.
        startingLayer = gameObject.layer;
        meshRenderer = GetComponent<MeshRenderer>();
        InteractableCombatObject interactableObject = gameObject.AddComponent<InteractableCombatObject>();
        interactableObject.OnCombatAction += OnCombatAction;
        interactableObject.OnSelected += OnSelected;
        interactableObject.OnUnselected += OnUnselected;
    }
}
