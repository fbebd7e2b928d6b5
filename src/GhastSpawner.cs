/*
 * Drives a ghost enemy's attack waves from how much of the house's inside rooms the player has
 * explored. Each frame, time spent in an inside room adds to a per-room explored amount, capped at
 * that room's normalized size. The summed total, as a fraction of all inside room sizes, sets how
 * strong and how frequent the presence glitches are. Whenever another roomExplorationPercentage
 * slice is reached, a state machine moves Idle → Approaching → Appearing and spawns the ghast at
 * the player. After attackWaves attacks, only post-wave glitches remain, and they scale with the
 * exploration left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GhastSpawner : MonoBehaviour
{
    [SerializeField] GameObject ghastEnemyPrefab;
    /// <summary>
    /// Number of attacks before the spawner switches to post-wave glitches only.
    /// </summary>
    [SerializeField] int attackWaves;
    /// <summary>
    /// Fraction of total inside exploration needed per wave, as a 0..1 value.
    /// </summary>
    [SerializeField] float roomExplorationPercentage;
    [SerializeField] FloatRange timeBeforeActive;
    [SerializeField] FloatRange timeUntilAttack;
    [SerializeField] float freezePlayerDuration;
    /// <summary>
    /// Rolled once in Awake, so the same distance applies to every wave.
    /// </summary>
    [SerializeField] FloatRange minDistanceFromTrap;

    [ReadOnly]
    [SerializeField] float insideExploredPercentage;
    [SerializeField] float exploreRoomSpeed;
    [SerializeField] float showTrapIndicatorStrength;
    [SerializeField] float appearDuration;

    [SerializeField] MyAudioEventData warningSound;
    [SerializeField] MyAudioEventData appearSound;
    [SerializeField] MyAudioEventData ambienceSound;

    [SerializeField] FloatRange glitchRate;
    [SerializeField] AnimationCurve glitchCurve;

    [Header("After Attack Wave")]
    [SerializeField] FloatRange postGlitchRate;
    [SerializeField] AnimationCurve postGlitchCurve;
    [SerializeField] FloatRange postStrengthRange;

    [SerializeField] [ReadOnly] float postExploredPercentage;
    [SerializeField] [ReadOnly] float postGlitchStrength;

    float timerBeforeActive;
    GhastStates ghastState;
    /// <summary>
    /// Per inside room, how much of its normalized size the player has explored. It is filled only
    /// when the RoomController raises OnRoomsSetup.
    /// </summary>
    Dictionary<int, float> maxRoomExplorationValues = new Dictionary<int, float>();
    /// <summary>
    /// Sum of all per-room explored amounts, clamped to 1.
    /// </summary>
    float playerExploredPercentage;
    float attackTimer;
    float appearTimer;
    float timesHasAttacked;
    Enemy ghastEnemy;
    AudioSource ambienceAudioSource;
    int lastRoomNumberPlayerWasIn = -1;
    float insideHouseExplorationTotal;
    float targetMinDistanceFromTrap;
    float glitchTimeElapsed;
    GhastPresenceEffects glitchEffects;
    RoomInfo currentPlayerRoomInfo;

    void Awake()
    {
        // Rooms are read only after setup finishes. Until then the dictionary is empty, and
        // looking up an inside room in HandlePlayerStayingInRoom would throw KeyNotFoundException.
        Singleton<RoomController>.instance.OnRoomsSetup += delegate
        {
            foreach (RoomInfo room in Singleton<RoomController>.instance.GetInsideRooms())
            {
                maxRoomExplorationValues.Add(room.GetRoomNumber(), 0);
                insideHouseExplorationTotal += room.GetNormalizedSize();
            }
            // Makes the divisor slightly smaller than the summed sizes, so a fully explored house
            // gives a ratio at or just above 1 before clamping.
            insideHouseExplorationTotal -= .000001f;
        };

        glitchEffects = GetComponentInChildren<GhastPresenceEffects>();
        targetMinDistanceFromTrap = minDistanceFromTrap.GetRandom();
        // An absolute deadline. Update pushes it forward by deltaTime while the player is outside,
        // so only time spent inside counts toward activation.
        timerBeforeActive = Time.time + timeBeforeActive.GetRandom();
    }    

    /// <summary>
    /// Adds exploration for the room the player stands in. Room -1 means no room and adds nothing.
    /// </summary>
    void HandlePlayerStayingInRoom()
    {
        if(Singleton<PlayerController>.instance.GetCurrentRoomNumber() == -1)
        {
            return;
        }

        // Looks the room up again only when the room number changes; otherwise it reuses the
        // cached RoomInfo.
        if(currentPlayerRoomInfo == null || lastRoomNumberPlayerWasIn != Singleton<PlayerController>.instance.GetCurrentRoomNumber())
        {
            lastRoomNumberPlayerWasIn = Singleton<PlayerController>.instance.GetCurrentRoomNumber();
            currentPlayerRoomInfo = Singleton<RoomController>.instance.GetRoom(lastRoomNumberPlayerWasIn);
        }

        // Growth is at most exploreRoomSpeed per second and stops at the room's size. Example: a
        // room of size 0.2 with speed 0.05 is fully explored after 4 seconds and gives nothing
        // more on later visits.
        if (!currentPlayerRoomInfo.IsOutside && 
            maxRoomExplorationValues[currentPlayerRoomInfo.GetRoomNumber()] <= currentPlayerRoomInfo.GetNormalizedSize())
        {
            float roomExplorationDelta = Mathf.Min(currentPlayerRoomInfo.GetNormalizedSize() - maxRoomExplorationValues[currentPlayerRoomInfo.GetRoomNumber()], exploreRoomSpeed * Time.deltaTime);
            maxRoomExplorationValues[currentPlayerRoomInfo.GetRoomNumber()] += roomExplorationDelta;
            playerExploredPercentage += roomExplorationDelta;
            playerExploredPercentage = Mathf.Clamp01(playerExploredPercentage);
        }
    }

    /// <summary>
    /// strength is progress toward the next wave, from 0 to 1.
    /// </summary>
    void HandleGlitches(float strength)
    {
        // Before the first attack, once progress passes the threshold, the approaching warning is
        // shown if the inventory has no ghast trap and the player is not in combat. It is hidden
        // if a trap exists.
        if(timesHasAttacked == 0 && strength > showTrapIndicatorStrength)
        {
            TrapItemMono trap = Singleton<PlayerController>.instance.GetInventory().GetClosestGhastTrapToPosition(Singleton<PlayerController>.instance.transform.position);
            if (trap == null)
            {
                if (PlayerController.IsPlayerInCombat() == false)
                {
                    Singleton<ScreenWarningController>.instance.ShowGhastApproachingWarning(true);
                }
            }
            else
            {
                Singleton<ScreenWarningController>.instance.ShowGhastApproachingWarning(false);
            }
        }

        if (PlayerController.IsPlayerInCombat() == false)
        {
            glitchTimeElapsed += Time.deltaTime;
            float lerp = 0;
            if (strength > 0f)
            {
                lerp = glitchCurve.Evaluate(strength);
            }
            // The interval runs from glitchRate.max at zero strength to glitchRate.min when the
            // curve gives 1. Example: a range of 2..10 with a curve value of 0.5 gives a glitch
            // every 6 seconds.
            if(glitchTimeElapsed > Mathf.Lerp(glitchRate.max, glitchRate.min, lerp))
            {
                glitchTimeElapsed = 0;
                // The timer resets even when the player is outside, so that glitch is skipped
                // rather than delayed.
                if(Singleton<PlayerController>.instance.IsPlayerInside())
                {
                    glitchEffects.strength = strength;
                    glitchEffects.Activate();
                }
            }
        }
    }

    /// <summary>
    /// Same timing scheme as HandleGlitches, using the post-wave rate and curve. It has no trap
    /// warning and no inside check.
    /// </summary>
    void HandlePostGlitches(float strength)
    {
        if (PlayerController.IsPlayerInCombat() == false)
        {
            glitchTimeElapsed += Time.deltaTime;
            float lerp = 0;
            if (strength > 0f)
            {
                lerp = postGlitchCurve.Evaluate(strength);
            }
            if (glitchTimeElapsed > Mathf.Lerp(postGlitchRate.max, postGlitchRate.min, lerp))
            {
                glitchTimeElapsed = 0;
                glitchEffects.strength = strength;
                glitchEffects.Activate();
            }
        }
    }

    void Update()
    {
        // Once the boss is summoned, exploration, glitches and attacks all stop.
        if(Singleton<GameController>.instance.hasSummonedBoss)
        {
            return;
        }

        HandlePlayerStayingInRoom();

        if (timesHasAttacked >= attackWaves)
        {
            insideExploredPercentage = playerExploredPercentage / insideHouseExplorationTotal;
            insideExploredPercentage = Mathf.Clamp01(insideExploredPercentage);
            // Remaps exploration past the first slice onto 0..1. Example: with a slice of 0.25 and
            // 0.625 explored, (0.625-0.25)/0.75 = 0.5, which gives a strength midway through
            // postStrengthRange.
            postExploredPercentage = (insideExploredPercentage - roomExplorationPercentage) / (1 - roomExplorationPercentage);
            postExploredPercentage = Mathf.Clamp01(postExploredPercentage);
            postGlitchStrength = Mathf.Lerp(postStrengthRange.min, postStrengthRange.max, postExploredPercentage);
            HandlePostGlitches(postGlitchStrength);
            return;
        }

        //Calculae how far we are between explorations
        insideExploredPercentage = playerExploredPercentage / insideHouseExplorationTotal;
        insideExploredPercentage = Mathf.Clamp01(insideExploredPercentage);
        // Progress within the current slice. Example: with a slice of 0.25, one attack done and
        // 0.4 explored, (0.4-0.25)/0.25 = 0.6. It reaches 1 at 0.5 explored.
        float lastExplorePercentage = (insideExploredPercentage - (timesHasAttacked) * roomExplorationPercentage) / roomExplorationPercentage;
        lastExplorePercentage = Mathf.Clamp01(lastExplorePercentage);
        HandleGlitches(lastExplorePercentage);

        // Glitches above still run while outside; only the attack state machine waits.
        if (Singleton<PlayerController>.instance.IsPlayerInside() == false)
        {
            timerBeforeActive += Time.deltaTime;
            return;
        }

        if (timerBeforeActive > Time.time)
        {
            return;
        }

        if (Singleton<PlayerController>.instance.IsPlacingSummonCircle())
        {
            return;
        }        

        if (ghastState == GhastStates.Idle)
        {
            if (timesHasAttacked < attackWaves && lastExplorePercentage >= 1)
            {
                // The attack countdown starts here; the glitch coroutine waits for combat to end.
                ghastState = GhastStates.Approaching;
                if (warningSound != null)
                {
                    MyEventController.PlayAudioEvent(warningSound, Vector3.zero);
                }
                StartCoroutine(TriggerAttackGlitchCo());
                attackTimer = Time.time + timeUntilAttack.GetRandom();
            }
        }
        //this means between room explorations
        else if (ghastState == GhastStates.Approaching)
        {
            TrapItemMono closestTrap = Singleton<PlayerController>.instance.GetInventory().GetClosestGhastTrapToPosition(Singleton<PlayerController>.instance.transform.position);
            // With no trap, 99999 always counts as far enough from a trap.
            float distance = (closestTrap != null) ? Vector3.Distance(Singleton<PlayerController>.instance.transform.position, closestTrap.transform.position) : 99999f;
            if (PlayerController.IsPlayerInCombat() == false &&
                Singleton<PlayerController>.instance.IsPlayerInside() &&
                distance > targetMinDistanceFromTrap)
            {
                if (attackTimer < Time.time)
                {
                    ghastState = GhastStates.Appearing;
                    appearTimer = Time.time + appearDuration;
                }
            }
            else
            {
                // Pushing the deadline back by the frame time pauses the countdown while the
                // player is in combat, outside, or near a trap.
                attackTimer += Time.deltaTime;
            }

        }

        else if (ghastState == GhastStates.Appearing)
        {
            if (appearTimer < Time.time)
            {
                // Arrow indicators are switched on for every ghast tripwire trap so the player can
                // find them during the attack.
                TrapItem.AllTraps.Where(trap => trap.trapStats.trapType == TrapType.GhastTripWire).ToList().ForEach(x => x.ShowArrowIndicator(true));
                if (ambienceSound != null)
                {
                    ambienceAudioSource = MyEventController.PlayAudioEventLooped(ambienceSound, Vector3.zero);
                }
                if (appearSound != null)
                {
                    MyEventController.PlayAudioEvent(appearSound, Vector3.zero);
                }
                Singleton<ScreenWarningController>.instance.ShowGhastAttackWarning(true, true);
                Singleton<ScreenWarningController>.instance.ShowGhastApproachingWarning(false);
                // Counted when the ghast appears, so the next wave's progress is measured from the
                // following slice.
                timesHasAttacked++;
                GameObject ghastGo = Instantiate(ghastEnemyPrefab, Singleton<PlayerController>.instance.transform.position, Quaternion.identity);
                if(Singleton<PlayerController>.instance.IsUsingScanner() || Singleton<PlayerController>.instance.IsUsingBlacklight())
                {
                    Singleton<PlayerController>.instance.UnequipItems();
                }
                ghastEnemy = ghastGo.GetComponentInChildren<Enemy>();
                ghastEnemy.SetPackId(Enemy.PackId_Ghast);
                ghastEnemy.OnDeath += OnGhastDied;
                // Returning to Idle here means the next wave can begin while this ghast is still
                // alive.
                ghastState = GhastStates.Idle;
                StartCoroutine(FreezePlayerCo());
            }
        }
    }

    void OnGhastDied()
    {
        StartCoroutine(EndEffectCo());
    }

    IEnumerator TriggerAttackGlitchCo()
    {
        // Waits until the player is out of combat, then fires one glitch at full strength.
        yield return new WaitUntil(() => PlayerController.IsPlayerInCombat() == false);
        glitchEffects.strength = 1f;
        glitchEffects.Activate();
    }

    /// <summary>
    /// Undoes the attack cues. It hides the arrows and warning, flickers the flashlight for 0.5 s
    /// and fades it back in, then stops the looped ambience 0.9 s later.
    /// </summary>
    IEnumerator EndEffectCo()
    {
        TrapItem.AllTraps.Where(trap => trap.trapStats.trapType == TrapType.GhastTripWire).ToList().ForEach(x => x.ShowArrowIndicator(false));
        Singleton<ScreenWarningController>.instance.ShowGhastAttackWarning(false, false);
        TorchFlicker flicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
        flicker.duration = .5f;
        flicker.enabled = true;
        yield return new WaitForSeconds(.5f);
        flicker.Disable();
        FlashlightFader flashlightFader = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
        flashlightFader.FadeIn(.5f);
        yield return new WaitForSeconds(.9f);
        if(ambienceAudioSource != null)
        {
            ambienceAudioSource.Stop();
        }
    }

    /// <summary>
    /// Takes control away for freezePlayerDuration seconds, then gives it back.
    /// </summary>
    IEnumerator FreezePlayerCo()
    {
        Singleton<PlayerController>.instance.CanControl(false, true);
        yield return new WaitForSeconds(freezePlayerDuration);
        Singleton<PlayerController>.instance.CanControl(true, true);
    }
}
