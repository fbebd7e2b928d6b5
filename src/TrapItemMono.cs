/*
 * Runs a trap placed in the level: its stats, its trigger collider, its activation and the effects
 * it applies. SetTrapStats must be called first, because it stores the stats, finds the child
 * TrapColliderMono, scales it by the player's trap range bonus and subscribes MyOnTriggerEnter. A
 * trap fires manually through ActivatedManually or, for Auto triggers, through CaughtSomething;
 * both run WasActivated once and schedule DeactivateTrapCollider after the trap's duration.
 * MyOnTriggerEnter damages the player for gas canisters and C4, and catches each eligible enemy at
 * most once after a line-of-sight check.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class TrapItemMono : ItemMono
{
    public delegate void OnTriggerEnterEvent(Collider coll, TrapItemMono trapItemMono, TrapStats trapStats);

    public TrapStats trapStats { get; private set; }
    /// <summary>
    /// Starts as an empty delegate, so handlers can be added with += and invoking it never meets
    /// null.
    /// </summary>
    public OnTriggerEnterEvent onTriggerEnter = (coll, trapMono, trapStats) => { };

    /// <summary>
    /// Set on the first activation and never cleared, so the activation side effects run only once.
    /// </summary>
    public bool hasBeenActivated { get; private set; }
    public bool showArrowIndicator;

    public GameObject onTrapActivatedGo;
    public GameObject onTrapDeactivatedGo;

    /// <summary>
    /// The instance of trapStats.activatedPrefab spawned by WasActivated; a gas canister hides it
    /// again when its collider is turned off.
    /// </summary>
    private GameObject activatedGo;
    private float activationTime;
    private bool wasActivatedManually;
    private bool canBeActivated;

    private TrapColliderMono trapCollider;

    private ArrowIndicatorUI arrowIndicator;


    /// <summary>
    /// Enemies this trap has already caught, so repeated trigger entries by the same enemy do not
    /// catch it again.
    /// </summary>
    List<Enemy> enemiesAlreadyHitByTrap = new List<Enemy>();



    /// <summary>
    /// Only stores the item; the trap's behaviour also needs SetTrapStats.
    /// </summary>
    public override void Setup(BaseItem item)
    {
        this.item = item;
    }

    public void ShowArrowIndicator(bool state)
    {
        if (arrowIndicator)
        {
            arrowIndicator.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Enabling is ignored once the trap has fired, so a used trap cannot be re-armed; disabling
    /// always applies.
    /// </summary>
    public void CanBeActivated(bool state)
    {
        if (state && hasBeenActivated)
        {
            return;
        }

        canBeActivated = state;

        // Electric levers show their electricity effect only while they can be activated.
        if (trapStats.trapType == TrapType.ElectricLever)
        {
            transform.FindChild("electricityeffect").gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// For electric levers, this also requires a clear line from just in front of the lever to the
    /// player's chest height, unless the stats allow seeing through walls; hitWall stays true only
    /// when nothing on the listed layers blocks that line.
    /// </summary>
    public bool CanBeActivated()
    {
        bool hitWall = true;

        if (trapStats.trapType == TrapType.ElectricLever)
        {
            RaycastHit raycastHit;
            if (!trapStats.canSeeThroughWalls && Physics.Linecast(transform.position + transform.forward, Singleton<PlayerController>.instance.transform.position + Vector3.up  * 1f, out raycastHit, LayerMask.GetMask(Layers.Floor, Layers.Furniture, Layers.Walls, Layers.Doors, Layers.Highlight)))
            {
                hitWall = false;
            }
        }

        return hitWall && canBeActivated;
    }

    /// <summary>
    /// Returns the fraction of the trap's duration still left, from 1 at activation towards 0. With
    /// a 10 s duration and 4 s elapsed it returns 0.6, and it drops below 0 once the duration has
    /// passed.
    /// </summary>
    public float GetActivationTimePercentage()
    {
        float trapDuration = Singleton<PlayerStats>.instance.GetTrapDuration(trapStats);
        return 1 - ((Time.time - activationTime)) / trapDuration;
    }

    /// <summary>
    /// Ignored after the first activation. WasActivated runs before the collider is enabled, and
    /// the collider is switched off after the trap duration, or on the next scheduled call when the
    /// stats ask for instant activation.
    /// </summary>
    public void ActivatedManually()
    {
        if (hasBeenActivated)
        {
            return;
        }

        hasBeenActivated = true;

        WasActivated();

        activationTime = Time.time;

        ActivateTrapCollider();
        this.ExecuteAfter(trapStats.instantActivation ? 0f : Singleton<PlayerStats>.instance.GetTrapDuration(trapStats), () =>
        {
            DeactivateTrapCollider();                       
        });       
    }

    public void ActivateTrapCollider()
    {
        trapCollider.EnableTrapCollider();
    }

    /// <summary>
    /// Besides disabling the trigger, this shows the optional deactivated object and hides a gas
    /// canister's spawned activation object.
    /// </summary>
    public void DeactivateTrapCollider()
    {
        trapCollider.DisableTrapCollider();

        if (onTrapDeactivatedGo != null)
        {
            onTrapDeactivatedGo.SetActive(true);
        }

        if (trapStats.trapType == TrapType.GasCanister)
        {
            activatedGo.SetActive(false);            
        }
    }

    /// <summary>
    /// Auto traps restart their timer on every catch and schedule a further deactivation each time,
    /// while WasActivated runs only on the first catch. Other trigger types only pass the catch on
    /// to the enemy.
    /// </summary>
    public void CaughtSomething(Enemy enemy)
    {
        if (trapStats.trapTriggerType == TrapTriggerType.Auto)
        {
            if (!hasBeenActivated)
            {
                WasActivated();
            }
                  
            activationTime = Time.time;     
            hasBeenActivated = true;

            this.ExecuteAfter(trapStats.instantActivation ? 0f : Singleton<PlayerStats>.instance.GetTrapDuration(trapStats), () =>
            {
                DeactivateTrapCollider();
            });
        }

        // A null enemy means a gas canister caught the player; only real enemies are told, with a
        // direction pointing from the trap to them.
        if (enemy != null)
        {
            Vector3 direction = (enemy.transform.position - transform.position).normalized;
            enemy.GotCaughtInTrap(trapStats, this, direction);
        }

     }

    /// <summary>
    /// Runs the one-time activation side effects: it spawns the activated prefab, plays the audio,
    /// enables an attached SequenceActivator, removes the arrow indicator and the child Indicator,
    /// and shows the activated object.
    /// </summary>
    private void WasActivated()
    {
        if (trapStats.activatedPrefab)
        {
            activatedGo = GameObject.Instantiate(trapStats.activatedPrefab, transform.position, transform.rotation);
        }

        MyEventController.PlayAudioEvent(trapStats.activatedAudio);

        var sequenceActivator = base.GetComponent<SequenceActivator>();

        if (sequenceActivator)
        {
            sequenceActivator.enabled = true;
        }

        if (arrowIndicator != null)
        {
             GameObject.Destroy(arrowIndicator.gameObject);
        }

        if (onTrapActivatedGo != null)
        {
            onTrapActivatedGo.SetActive(true);
        }

        var indicator = transform.FindByName("Indicator");

        if (indicator != null)
        {
            indicator.gameObject.SetActive(false);
        }


        // An electric lever shocks the player. Control is taken away, the player is made
        // invulnerable, the lever is disabled, nightmare mode ends, an optional nightmare
        // invulnerability buff is applied with the buff's value, and electrocution lasts for the
        // trap duration.
        if (trapStats.trapType == TrapType.ElectricLever)
        {
            Singleton<PlayerController>.instance.CanControl(false, true);
            Singleton<PlayerController>.instance.Invulnerable(true);   

            this.CanBeActivated(false);

            Singleton<NightmareModeController>.instance.DeactiveNightmareMode();

            if (trapStats.buffs.Exists(x => x.bonusStatType == BonusStatType.NightmareModeInvulnerability))
            {
                Singleton<PlayerController>.instance.ApplyEffect<NightmareInvulerabilityEffect>(trapStats.buffs.FirstOrDefault(x => x.bonusStatType == BonusStatType.NightmareModeInvulnerability).value);
            }
                   
            Singleton<PlayerController>.instance.SetElectrocutedValues(Singleton<PlayerStats>.instance.GetTrapDuration(trapStats), 0f);
            // Past the invulnerability set above, so the shock lands and its recovery gives control back.
            Singleton<PlayerController>.instance.TakeDamage(Singleton<PlayerStats>.instance.GetTrapDamage(trapStats) * trapStats.selfDamageMutliplier, null, true, this.trapStats.playerDamageFeedback, ignoreInvincibility: true);

        }
        else if (trapStats.trapType == TrapType.C4)
        {
            // A triggered C4 leaves the shared AllTraps list.
            TrapItem.AllTraps.Remove(this);
        }

        // The trap's own collider is destroyed. A BoxCollider is first copied, with its center,
        // size and trigger flag, onto a new sibling object at the same position and rotation, so
        // the volume stays in the level. Other collider types are not copied.
        if (GetComponent<Collider>() != null)
        {
            var coll = GetComponent<BoxCollider>();

            if (coll)
            {
                var go = new GameObject("trap collider hack");
                go.transform.position = this.transform.position;
                go.transform.rotation = this.transform.rotation;
                go.transform.SetParent(this.transform.parent);
                var boxColl = go.AddComponent<BoxCollider>();
                boxColl.center = coll.center;
                boxColl.size = coll.size;
                boxColl.isTrigger = coll.isTrigger;
            }

            Destroy(GetComponent<Collider>());
        }
    }


    public void SetTrapStats(TrapStats trapStats)
    {
        this.trapStats = trapStats;
        trapCollider = GetComponentInChildren<TrapColliderMono>();
        // The range bonus multiplies the collider's scale; for example, a bonus of 1.25 turns a
        // scale of 2 into 2.5. The floor graphic below is scaled the same way.
        trapCollider.transform.localScale *= Singleton<PlayerStats>.instance.GetTrapRangeIncrease();
        trapCollider.onTriggerEnter += MyOnTriggerEnter;

        var lightTransform = this.transform.FindByName("floor_graphic");

        if (lightTransform != null)
        {
            lightTransform.localScale *= Singleton<PlayerStats>.instance.GetTrapRangeIncrease();
        }

        if (trapStats.trapType == TrapType.GasCanister)
        {
            this.arrowIndicator = Singleton<UIController>.instance.GetPanel<GameUIPanel>().SetupArrowIndicator(this.gameObject);
        }

        // Electric levers start disabled and need CanBeActivated(true); every other trap type
        // starts enabled.
        this.CanBeActivated(trapStats.trapType != TrapType.ElectricLever);
    }

    /// <summary>
    /// The arrow indicator is created through the game UI panel, so it is destroyed explicitly
    /// along with the trap.
    /// </summary>
    void OnDestroy()
    {
        if (arrowIndicator != null)
        {
            GameObject.Destroy(arrowIndicator.gameObject);
        }
    }

    bool HasAlreadyHitEnemy(Enemy enemy)
    {
        return enemiesAlreadyHitByTrap.Exists(x => x == enemy);
    }

    /// <summary>
    /// Handles one trigger contact. A gas canister hurts and burns the player only with a clear
    /// line of sight, and C4 damages the player with a direction pointing away from the trap. For
    /// every trap type, an enemy on an enemy layer is caught once, if the trap is effective against
    /// it and has a clear line to it.
    /// </summary>
    void MyOnTriggerEnter(Collider coll)
    {
        if (trapStats.trapType == TrapType.GasCanister)
        {
            if (coll.CompareTag(Tags.Player))
            {
                bool hitWall = true;

                RaycastHit raycastHit;
                if (!trapStats.canSeeThroughWalls && Physics.Linecast(transform.position + Vector3.up * 1f, Singleton<PlayerController>.instance.transform.position + Vector3.up * 1f, out raycastHit, LayerMask.GetMask(Layers.Floor, Layers.Furniture, Layers.Walls, Layers.Doors, Layers.Highlight)))
                {
                    hitWall = false;
                }

                if (hitWall)
                {
                    if (trapStats.damage > 0f)
                    {
                        // Player damage is the trap damage scaled by selfDamageMutliplier, and it
                        // is skipped when the base damage is 0.
                        Singleton<PlayerController>.instance.TakeDamage(Singleton<PlayerStats>.instance.GetTrapDamage(trapStats) * trapStats.selfDamageMutliplier, null, true, trapStats.playerDamageFeedback);
                    }

                    if (trapStats.trapType == TrapType.GasCanister)
                    {
                        // Catching null starts the Auto timer without addressing any enemy.
                        this.CaughtSomething(null);

                        // A player who is already burning keeps the existing burn and only has its
                        // duration reset; the damage and interval it was configured with stay
                        // unchanged.
                        if (!Singleton<PlayerController>.instance.GetCurrentEffects().Exists(effects => effects.effectType == EffectType.Burn))
                        {
                            var burnEffect = Singleton<PlayerController>.instance.ApplyEffect<BurnEffect>(Singleton<PlayerStats>.instance.GetTrapEffectDuration(trapStats));
                            burnEffect.Configure(trapStats.timedDamage * trapStats.selfDamageMutliplier, trapStats.timedDamageInterval);
                        }
                        else
                        {
                            BurnEffect burnEffect = (BurnEffect)Singleton<PlayerController>.instance.GetCurrentEffects().FirstOrDefault(effects => effects.effectType == EffectType.Burn);
                            burnEffect.ResetDuration(Singleton<PlayerStats>.instance.GetTrapEffectDuration(trapStats));
                        }
                    }
                }
            }
        }
        else if (trapStats.trapType == TrapType.C4)
        {
            if (coll.CompareTag(Tags.Player))
            {
                if (trapStats.damage > 0f)
                {
                    Singleton<PlayerController>.instance.TakeDamage(Singleton<PlayerStats>.instance.GetTrapDamage(trapStats, false) * trapStats.selfDamageMutliplier, null, true, trapStats.playerDamageFeedback, (Singleton<PlayerController>.instance.transform.position - transform.position).normalized);
                }
            }
        }
        
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors) || coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints))
        {
            Enemy enemy = coll.gameObject.GetEnemyComponent();

            if (enemy != null && trapStats.IsEffectiveAgainst(enemy.enemyStats) && !HasAlreadyHitEnemy(enemy))
            {
                bool hitWall = true;

                RaycastHit raycastHit;
                // Unlike the player checks, this enemy line-of-sight check leaves Furniture out of
                // its mask, so furniture does not shield enemies.
                if (!trapStats.canSeeThroughWalls && Physics.Linecast(transform.position + Vector3.up * 1f, enemy.transform.position + Vector3.up * 1f, out raycastHit, LayerMask.GetMask(Layers.Floor, Layers.Walls, Layers.Doors, Layers.Highlight)))
                {
                    hitWall = false;
                }

                if (hitWall)
                {
                    CaughtSomething(enemy);
                    // An enemy is recorded only once it is caught, so an enemy blocked by a wall
                    // can still be caught by a later contact.
                    enemiesAlreadyHitByTrap.Add(enemy);
                }
            }
        }
    }
}
