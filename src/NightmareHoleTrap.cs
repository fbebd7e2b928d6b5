/*
 * Drops the player through a hole into a random spot in the house as soon as this object starts.
 * The coroutine plays a smash hit, removes player control and camera follow, and lets the
 * rigidbody fall for fallThroughHoleTime. It then moves the player fallHeight above a random house
 * point, spawns a portal there, and waits until the player descends to the floor. There it snaps
 * the player onto the floor and deals damage credited to the boss. The player's animator mode and
 * rigidbody constraints are saved first and restored along the way. Awake caches the boss before
 * Start launches the coroutine.
 */
using System;
using System.Collections;
using NodeCanvas.Framework;
using UnityEngine;

public class NightmareHoleTrap : MonoBehaviour
{
    public GameObject portalPrefab;

    public float activateDelay;

    public float damage;

    public float fallThroughHoleGravityMutli;

    public float fallThroughHoleGravity;

    public float fallThroughHoleTime;

    public float fallHeight;

    public float fallSmashRecoveryDuration;

    public MyAudioEventData teleportAudio;

    public MyAudioEventData impactAudio;

    private Vector3 newPosition;

    private bool isTeleporting;

    private bool hasTakenDamage;

    private float activateTimer;

    private Enemy nightmareBossEnemy;

    private IEnumerator TeleportToRandomRoomCo()
    {
        Singleton<PlayerController>.instance.GetAnimationController().GetHitSmash();
        // These values are saved before the takeover so they can be restored after landing.
        int oldAnimatorMode = Singleton<PlayerController>.instance.GetAnimationController().GetAnimatorMode();
        RigidbodyConstraints oldConstraints = Singleton<PlayerController>.instance.GetComponent<Rigidbody>().constraints;
        this.hasTakenDamage = false;
        this.isTeleporting = true;
        this.newPosition = Singleton<RoomController>.instance.GetRandomPositionInHouseUsingCircle(1.5f, 20f, 50f, false, -2, null, false, false);
        // Raising the target by fallHeight makes the player reappear in the air and fall into the
        // new room.
        this.newPosition.y = this.newPosition.y + this.fallHeight;
        Singleton<CameraController>.instance.enabled = false;
        // This stops every coroutine running on the player object before its movement is taken
        // over.
        Singleton<PlayerController>.instance.StopAllCoroutines();
        Singleton<PlayerController>.instance.ForceStopDodge();
        Singleton<PlayerController>.instance.GetAnimationController().SetAnimatorMode(0);
        Singleton<PlayerController>.instance.CanControl(false, true);
        // With the CharacterController off and the rigidbody non-kinematic, physics moves the
        // player. The player falls at fallThroughHoleGravity, and all rotation axes are frozen so
        // the body does not tumble.
        Singleton<PlayerController>.instance.GetComponent<CharacterController>().enabled = false;
        Singleton<PlayerController>.instance.GetComponent<Rigidbody>().isKinematic = false;
        Singleton<PlayerController>.instance.GetComponent<Rigidbody>().velocity = Vector3.down * this.fallThroughHoleGravity;
        Singleton<PlayerController>.instance.GetComponent<Rigidbody>().constraints = (RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX);
        // This pushes the next tentacle back a full interval and spawns floaters around the
        // destination.
        Singleton<NightmareModeController>.instance.ResetTentacleTimer();
        Singleton<NightmareModeController>.instance.SpawnFloatersAtPosition(this.newPosition);
        yield return new WaitForSeconds(this.fallThroughHoleTime);
        this.isTeleporting = false;
        UnityEngine.Object.Instantiate<GameObject>(this.portalPrefab, this.newPosition, Quaternion.identity);
        if (this.teleportAudio != null)
        {
            MyEventController.PlayAudioEvent(this.teleportAudio, base.transform.position);
        }
        // The CharacterController is re-enabled before the move. The camera is turned back on and
        // snapped, and then the player is placed at the raised point.
        Singleton<PlayerController>.instance.GetComponent<CharacterController>().enabled = true;
        Singleton<CameraController>.instance.enabled = true;
        Singleton<CameraController>.instance.SnapToTarget(default(Vector3));
        Singleton<PlayerController>.instance.transform.position = this.newPosition;
        Singleton<PlayerController>.instance.GetComponent<Rigidbody>().constraints = oldConstraints;
        // A downward external force pulls the player toward the floor. It is cleared to zero at
        // the end of the coroutine.
        Singleton<PlayerController>.instance.ApplyExternalMoveForce(Vector3.down * this.fallThroughHoleGravityMutli);
        // If the 5-unit ray from the raised point finds no floor, the landing height stays 0.
        // Example: house point y 0 with fallHeight 3 casts from y 3 and hits at y 0.
        float floorPositionY = 0f;
        RaycastHit rayInfo;
        if (Physics.Raycast(this.newPosition, Vector3.down, out rayInfo, 5f, LayerMask.GetMask(new string[]
        {
            Layers.Floor
        })))
        {
            floorPositionY = rayInfo.point.y;
        }
        // Checks once per frame until the player is no longer above the landing height.
        while (Singleton<PlayerController>.instance.transform.position.y > floorPositionY)
        {
            yield return null;
        }
        // Player coroutines are stopped again. The player is then snapped exactly onto the floor
        // height, since the last frame of falling can finish below it.
        Singleton<PlayerController>.instance.StopAllCoroutines();
        Transform transform = Singleton<PlayerController>.instance.transform;
        float x = Singleton<PlayerController>.instance.transform.position.x;
        float y = floorPositionY;
        Vector3 position = Singleton<PlayerController>.instance.transform.position;
        transform.position = new Vector3(x, y, position.z);
        Singleton<PlayerController>.instance.GetComponent<Rigidbody>().isKinematic = true;
        if (this.impactAudio != null)
        {
            MyEventController.PlayAudioEvent(this.impactAudio, base.transform.position);
        }
        Singleton<PlayerController>.instance.GetAnimationController().SetAnimatorMode(oldAnimatorMode);
        // Damage is credited to the boss enemy cached in Awake and uses Smash feedback.
        Singleton<PlayerController>.instance.TakeDamage(this.damage, this.nightmareBossEnemy, true, MeleeAttackPlayerFeedbackType.Smash, default(Vector3), -1f, false, 0f, null, false, false);
        Singleton<PlayerController>.instance.ApplyExternalMoveForce(Vector3.zero);
        yield break;
    }

    private void Awake()
    {
        this.activateTimer = Time.time + this.activateDelay;
        this.nightmareBossEnemy = Singleton<GameController>.instance.GetBossEnemy();
    }

    private void Start()
    {
        base.StartCoroutine(this.TeleportToRandomRoomCo());
    }
}
