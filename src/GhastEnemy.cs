/*
 * Gives an enemy a timed attack cycle: it starts passive, counts down a random number of minutes,
 * then rushes the player. Update runs the countdown and switches the blackboard's IsInPassiveMode
 * off when it expires. DoAttackWave sends the enemy at double speed toward the player, and
 * reaching the player starts DoAttackSequenceCo, which tests the doors of the player's room. If
 * the room holds, the enemy turns passive again with a new countdown; otherwise the player takes a
 * 100000-damage hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GhastEnemy : Enemy {

    public bool IsInPassiveMove {
        get;
        private set;
    }

    public float TimeLeftBeforeAttack {
        get; private set;
    }
    /// <summary>
    /// Starting length of the current countdown, kept alongside the remaining time.
    /// </summary>
    public float TotalTimeLeftBeforeAttack {
        get; private set;
    }

    protected override void Update() {
        if (GameController.HasEndedMission) {
            return;
        }
        base.Update();
        if (IsInPassiveMove) {
            // The countdown pauses while the player is in a neutral zone, but once it falls below
            // WardEnchantingTime it keeps running anyway: with WardEnchantingTime 30 and 29
            // seconds left, the neutral zone no longer stops it.
            if (!Singleton<PlayerController>.instance.IsPlayerInNeutralZone() || TimeLeftBeforeAttack < Singleton<GameSettings>.instance.WardEnchantingTime) {
                TimeLeftBeforeAttack -= Time.deltaTime;
                if (TimeLeftBeforeAttack <= 0) {
                    IsInPassiveMove = false;
                    blackboard.SetValue("IsInPassiveMode", IsInPassiveMove);
                }
            }
        }
    }


    public void ThrowObjectsAtPlayer() {
    }

    private Coroutine AttackWaveCoroutine;
    /// <summary>
    /// Calling again restarts an approach that is still pending.
    /// </summary>
    public void DoAttackWave() {
        if (AttackWaveCoroutine != null) {
            StopCoroutine(AttackWaveCoroutine);
        }
        AttackWaveCoroutine = StartCoroutine(DoAttackWaveCo());
    }

    private IEnumerator DoAttackWaveCo() {
        StopPatrol();
        // The speed is doubled here and halved again only when the attack finds the room
        // protected.
        enemyAiPath.speed *= 2;
        enemyAiPath.target = Singleton<PlayerController>.instance.transform;
        yield return new WaitForEndOfFrame();
        // The reach handler is attached after the end of the frame, once the new target is set,
        // and it removes itself on the first reach.
        enemyAiPath.onTargetReached += AttackWaveOnTargetReached;
    }

    private void AttackWaveOnTargetReached() {
        enemyAiPath.onTargetReached -= AttackWaveOnTargetReached;
        if (AttackWaveCoroutine != null) {
            StopCoroutine(AttackWaveCoroutine);
            AttackWaveCoroutine = null;
        }
        StartCoroutine(DoAttackSequenceCo());
    }

    private IEnumerator DoAttackSequenceCo() {
        bool isProtected = true;
        // A neutral zone, an outside room or a room that can't be sealed with wards is never
        // protected.
        if (Singleton<PlayerController>.instance.IsPlayerInNeutralZone() || Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).IsOutside || !Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).CanSealWithWards) {
            isProtected = false;
        } else {
            RoomInfo currentPlayersRoom = Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber());
            List<DoorObject> doors = new List<DoorObject>(currentPlayersRoom.GetDoors());
            int count = doors.Count;
            // A room with no doors counts as unprotected.
            isProtected = count > 0;

            int attempts = 0;
            // Each pass either rechecks that the room can be sealed or tests one random door and
            // removes it from the list. Any failure ends the check as unprotected, and attempts
            // caps the passes at 100.
            while (doors.Count > 0 && attempts < 100) {
                if (Random.value < 0.5f) {
                    if (!currentPlayersRoom.CanSealWithWards) {
                        isProtected = false;
                        break;
                    }
                } else {
                    int randIndex = Random.Range(0, doors.Count);
                    DoorObject randomDoor = doors[randIndex];
                    doors.RemoveAt(randIndex);
                    if (!randomDoor.IsProtectedFromAttacks()) {
                        isProtected = false;
                        break;
                    }

                    // A door that holds is rattled three times with jammed-door sounds, 0.5 to 1
                    // second apart.
                    for (int i = 0; i < 3; i++) {
                        randomDoor.RattleFromJammedKick();
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorJammed, randomDoor.transform.position);
                        yield return new WaitForSeconds(Random.Range(0.5f, 1f));
                    }
                    // The door then loses its protection, so each wave uses up one door's
                    // protection, and a 4 second pause comes before the next door.
                    randomDoor.IsProtectedFromAttacks(false, null);

                    if (doors.Count > 0) {
                        yield return new WaitForSeconds(4f);
                    }
                }
                attempts++;
            }
        }

        if (isProtected) {
            IsInPassiveMove = true;
            blackboard.SetValue("IsInPassiveMode", IsInPassiveMove);
            enemyAiPath.speed /= 2;
            // The settings are in minutes: a minimum of 2 and a maximum of 4 give 120 to 240
            // seconds.
            TimeLeftBeforeAttack = Random.Range(Singleton<GameSettings>.instance.MinTimeBetweenAttackWaves, Singleton<GameSettings>.instance.MaxTimeBetweenAttackWaves) * 60;
            TotalTimeLeftBeforeAttack = TimeLeftBeforeAttack;
            Patrol(false);
        } else {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CursedDollExplode, transform.position);
            Singleton<PlayerController>.instance.TakeDamage(100000, this, false, MeleeAttackPlayerFeedbackType.Throw, (Singleton<PlayerController>.instance.transform.position - transform.position).normalized, -1, false, 0, null, false, false);
        }
    }

    protected override void Start() {
        base.Start();
        name = enemyStats.name + " (Ghast)";
        IsInPassiveMove = true;
        blackboard.SetValue("IsInPassiveMode", IsInPassiveMove);
        // The enemy starts passive, with the same kind of random countdown that a protected attack
        // sets.
        TimeLeftBeforeAttack = UnityEngine.Random.Range(Singleton<GameSettings>.instance.MinTimeBetweenAttackWaves, Singleton<GameSettings>.instance.MaxTimeBetweenAttackWaves) * 60;
        TotalTimeLeftBeforeAttack = TimeLeftBeforeAttack;
    }

}
