/*
 * Drops trap objects at this object's position on a fixed interval, optionally with a world-space
 * trail following it. While the player stays in a trap, it slows and damages the player. Setup
 * must run before the first Update, since it stores the owning agent, the timings and the effect
 * values. A trap with a collider event calls OnPlayerStayInTrap directly. A trap without one is
 * registered with a distance-checking TrapSpawnerDamageUpdater on the agent, which makes the same
 * call. All traps from one spawner share a single damage timer, so overlapping traps do not raise
 * the hit rate.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Flag values let a spawner slow, damage or do both; Damage | Slow equals 3.
/// </summary>
[System.Flags]
public enum TrapSpawnerDamageType {
    None = 0,
    Damage = (1 << 0),
    Slow  = (1 << 1),
}

public class TrapSpawner : MonoBehaviour {
    public GameObject trapTrailRendererPrefab;
    public GameObject trapPrefab;

    bool undodgable;
    MeleeAttackPlayerFeedbackType feedbackType;
    TrapSpawnerDamageType damageType;
    float spawnInterval, duration, damage, damageInterval, movespeedSlowPercentage, dodgeSpeedSlowPercentage;
    MyEvent impactEvent;
    bool isDamagingPlayer;
    Enemy enemy;
    Transform agentTransform;

    /// <summary>
    /// These are Time.time deadlines: the next spawn, the next hit, and when hits may begin.
    /// spawnTimer and damageTimer start at 0, so the first trap spawns on the first Update and the
    /// first eligible stay hits at once.
    /// </summary>
    float spawnTimer, damageTimer, damageBeginTimer;
    TrailRenderer trailRenderer;

    public void Setup(Transform agentTransform, bool undodgable, MeleeAttackPlayerFeedbackType feedbackType, TrapSpawnerDamageType damageType, float spawnInterval, float duration, float damage, float damageInterval, float delayBeforeDamage, float movespeedSlowPercentage, float dodgeSpeedSlowPercentage, MyEvent impactEvent) {
        enemy = agentTransform.GetComponentInChildren<Enemy>();
        this.agentTransform = agentTransform;

        this.feedbackType = feedbackType;
        this.undodgable = undodgable;
        this.damageType = damageType;
        this.spawnInterval = spawnInterval;
        this.duration = duration;
        this.damage = damage;
        this.damageInterval = damageInterval;
        this.movespeedSlowPercentage = movespeedSlowPercentage;
        this.dodgeSpeedSlowPercentage = dodgeSpeedSlowPercentage;
        this.impactEvent = impactEvent;

        // Damage is held off until delayBeforeDamage seconds after Setup. Slowing is not delayed.
        this.damageBeginTimer = Time.time + delayBeforeDamage;

        if(trapTrailRendererPrefab != null) {
            this.trailRenderer = Instantiate(trapTrailRendererPrefab).GetComponent<TrailRenderer>();
            // The trail's time matches the trap lifetime, so the trail length spans the traps
            // still alive.
            this.trailRenderer.time = this.duration;
            Destroy(this.trailRenderer, this.duration);
        }
    }

    void Update() {
        // trail renderers have no local space setting, use world space
        if(this.trailRenderer != null) {
            this.trailRenderer.transform.position = this.transform.position;
        }

        // At most one trap spawns per frame, so an interval shorter than a frame spawns at the
        // frame rate and does not catch up.
        if(this.spawnTimer < Time.time) {
            this.spawnTimer = Time.time + this.spawnInterval;
            this.SpawnTrap();
        }
    }

    void SpawnTrap() {
        GameObject trap = Instantiate(this.trapPrefab);
        trap.transform.position = this.transform.position;
        Destroy(trap, this.duration);

        HackTrapSpawnerDamageCollider damageCollider = trap.GetComponentInChildren<HackTrapSpawnerDamageCollider>();
        if(damageCollider != null) {
            damageCollider.OnTrapSpawnerColliderStay += this.OnPlayerStayInTrap;
        } else {
            // A trap without the collider component relies on the agent's updater, which is added
            // on first need and reused after that.
            TrapSpawnerDamageUpdater damageUpdater = this.agentTransform.gameObject.GetOrAddComponent<TrapSpawnerDamageUpdater>();
            damageUpdater.AddTrap(trap.GetComponentInChildren<HackTrapSpawnerDamageArea>(), this.OnPlayerStayInTrap);
        }
    }

    /// <summary>
    /// coll is not read here, so callers may pass null, as the updater does.
    /// </summary>
    void OnPlayerStayInTrap(Collider coll) {
        if(this.damageType.HasFlag(TrapSpawnerDamageType.Slow)) {
            // Ice protection scales the slow down. For example, a 0.4 slow reduction leaves 0.6,
            // so a 50% movespeed slow becomes 30%.
            float slowEffectReduction = 1.0f;
            if(PlayerStats.instance.HasIceProtection()) {
                slowEffectReduction = 1.0f - PlayerStats.instance.GetIceProtectionSlowReduction();
            }

            // An existing Kelpie slow only has its 0.25 s duration refreshed and keeps its earlier
            // strengths. Otherwise a new slow is applied and configured. Staying in a trap keeps
            // the slow alive, and it lapses about 0.25 s after the calls stop.
            if(PlayerController.instance.GetCurrentEffects().Exists((effect) => { return effect.effectType == EffectType.KelpieSlowEffect; })) {
                KelpieSlowEffect slowEffect = (KelpieSlowEffect)PlayerController.instance.GetCurrentEffects().FirstOrDefault((effect) => { return effect.effectType == EffectType.KelpieSlowEffect; });
                slowEffect.ResetDuration(0.25f);
            } else {
                KelpieSlowEffect slowEffect = PlayerController.instance.ApplyEffect<KelpieSlowEffect>(0.25f);
                slowEffect.Configure(this.movespeedSlowPercentage * slowEffectReduction, this.dodgeSpeedSlowPercentage * slowEffectReduction);
            }
        }

        if(this.damageBeginTimer < Time.time) {
            if(this.damageTimer < Time.time) {
                this.damageTimer = Time.time + this.damageInterval;
                // The impact event plays on every damage tick, even when the Damage flag is off.
                this.agentTransform.GetComponent<MyEventController>().PlayEvent(this.impactEvent);
                if(this.damageType.HasFlag(TrapSpawnerDamageType.Damage)) {
                    float damageReduction = 1.0f;
                    if(PlayerStats.instance.HasIceProtection()) {
                        // Damage is scaled the same way, so a damage of 20 with a 0.25 reduction
                        // deals 15.
                        damageReduction = 1.0f - PlayerStats.instance.GetIceProtectionDamageReduction();
                    }
                    PlayerController.instance.TakeDamage(this.damage * damageReduction, this.enemy, this.undodgable, this.feedbackType);
                }
            }
        }
    }
}
