/*
 * Singleton that runs a timed nightmare mode. Activation switches on the camera effect, with a
 * separate value when a gas mask is worn. It also starts the level floaters, sets the child
 * Enemy's blackboard value, and re-fires the activate event object. While the mode is active,
 * Update spawns tentacles on an interval after a delay, unlocks electric lever traps once after
 * trapActivationDelay, and deactivates the mode when effectTimer passes. Deactivation reverses
 * each step and tells every spawned tentacle to retreat. All timers are absolute Time.time
 * deadlines. NightmareHoleTrap uses ResetTentacleTimer and SpawnFloatersAtPosition to adjust a
 * running mode.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

public class NightmareModeController : Singleton<NightmareModeController>
{
    public GameObject tentaclePrefab;

    public bool shouldStackEffect;

    public float trapActivationDelay;

    public float effectDuration;

    public float tentacleSpawnDelay;

    public float tentacleSpawnRate;

    public GameObject activateEvent;

    public GameObject deactivateEvent;

    public bool hasGasMaskEquipped;

    private NightmareModeLevelFloater levelFloater;

    private float effectTimer;

    private float tentacleSpawnDelayTimer;

    private float tentacleSpawnTimer;

    private float trapActivateDelayTimer;

    private bool hasAllowedZapTrapsToActivate;

    private List<GameObject> tentacleGos = new List<GameObject>();

    public bool IsNightmareModeActive { get; private set; }

    public void ActivateNightmareMode()
    {
        // While the player has the nightmare invulnerability effect, activation is ignored
        // entirely.
        if (Singleton<PlayerController>.instance.GetCurrentEffects().Exists((EffectStatus es) => es.effectType == EffectType.NightmareModeInvulnerability))
        {
            return;
        }
        if (this.shouldStackEffect)
        {
            // Stacking resets the end time to now plus the duration rather than adding to it.
            // Example: duration 30, called at t 100 with 10 s left, ends at 130. Without stacking,
            // repeat calls while active change nothing.
            this.effectTimer = Time.time + this.effectDuration;
        }
        if (this.IsNightmareModeActive)
        {
            return;
        }
        this.ActivateEffect();
    }

    private void ActivateEffect()
    {
        InventoryItem playerItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Headgear);
        // The gas-mask flag or equipped Gasmask headgear selects camera mode value 1 instead of 0.
        bool flag = this.hasGasMaskEquipped || (playerItem != null && ((HeadgearStats)(object)playerItem.itemStats).headgearType == HeadgearType.Gasmask);
        Singleton<CameraController>.instance.EnableNightmareMode(true, (!flag) ? 0 : 1);
        base.GetComponent<NightmareModeLevelFloater>().StartSpawning();
        base.GetComponentInChildren<Enemy>().blackboard.SetValue("NightmareMode", (object)1);
        if (this.activateEvent)
        {
            // Switching the object off and then on re-triggers its enable logic even when it is
            // already active.
            this.activateEvent.SetActive(false);
            this.activateEvent.SetActive(true);
        }
        // A tentacle needs both this delay and tentacleSpawnTimer to have passed.
        // tentacleSpawnTimer is not reset here, so an old deadline lets the first tentacle spawn
        // right after the delay. Example: delay 5 and rate 8 from t 100 spawn near 105 and then
        // near 113.
        this.tentacleSpawnDelayTimer = Time.time + this.tentacleSpawnDelay;
        this.hasAllowedZapTrapsToActivate = false;
        this.trapActivateDelayTimer = Time.time + this.trapActivationDelay;
        // Lever traps are locked straight away. Update unlocks them once, after
        // trapActivationDelay.
        this.AllowZapTrapsToBeActivated(false);
        this.effectTimer = Time.time + this.effectDuration;
        this.IsNightmareModeActive = true;
        Debug.Log("Nightmare mode on: tentacles from " + this.tentacleSpawnDelay + " s, every " + this.tentacleSpawnRate + " s, for " + this.effectDuration + " s");
    }

    public void DeactiveNightmareMode()
    {
        Enemy componentInChildren = base.GetComponentInChildren<Enemy>();
        if (componentInChildren)
        {
            componentInChildren.blackboard.SetValue("NightmareMode", (object)3);
        }
        base.GetComponent<NightmareModeLevelFloater>().StopSpawning();
        this.IsNightmareModeActive = false;
        Debug.Log("Nightmare mode off");
        Singleton<CameraController>.instance.EnableNightmareMode(false, 0f);
        this.AllowZapTrapsToBeActivated(false);
        // Each tentacle is signalled to retreat rather than destroyed. The list is then cleared,
        // so a later deactivation does not signal them again.
        this.tentacleGos.ForEach(delegate (GameObject x)
        {
            x.GetComponentInChildren<Blackboard>().SetValue("Retreat", (object)true);
        });
        this.tentacleGos.Clear();
        if (this.deactivateEvent)
        {
            this.deactivateEvent.SetActive(false);
            this.deactivateEvent.SetActive(true);
        }
        // The activate event object is left switched off until the next activation re-fires it.
        if (this.activateEvent)
        {
            this.activateEvent.SetActive(false);
        }
    }

    public void DeactiveNightmareModeFromTrap()
    {
        this.DeactiveNightmareMode();
    }

    public void SpawnFloatersAtPosition(Vector3 pos)
    {
        // This uses the NightmareModeLevelFloater cached in Awake.
        this.levelFloater.SpawnAroundPosition(pos, 5);
    }

    public void ResetTentacleTimer()
    {
        // This pushes the next tentacle spawn a full interval past now.
        this.tentacleSpawnTimer = Time.time + this.tentacleSpawnRate;
    }

    private void Update()
    {
        if (this.IsNightmareModeActive)
        {
            if (this.tentacleSpawnDelayTimer < Time.time && this.tentacleSpawnTimer < Time.time)
            {
                this.tentacleSpawnTimer = Time.time + this.tentacleSpawnRate;
                this.SpawnTentacle();
            }
            if (!this.hasAllowedZapTrapsToActivate && this.trapActivateDelayTimer < Time.time)
            {
                this.hasAllowedZapTrapsToActivate = true;
                this.AllowZapTrapsToBeActivated(true);
            }
            // The end check runs last, so this frame's tentacle spawn and trap unlock still happen
            // before deactivation.
            if (this.effectTimer < Time.time)
            {
                this.DeactiveNightmareMode();
            }
        }
    }

    private void AllowZapTrapsToBeActivated(bool state)
    {
        // Of all registered traps, only ElectricLever traps are locked or unlocked.
        foreach (TrapItemMono trapItemMono in TrapItem.AllTraps)
        {
            if (trapItemMono.trapStats.trapType == TrapType.ElectricLever)
            {
                trapItemMono.CanBeActivated(state);
            }
        }
    }

    private void SpawnTentacle()
    {
        // With no prefab set, nothing is spawned or tracked. The instance uses the prefab's own
        // position.
        if (this.tentaclePrefab)
        {
            GameObject item = UnityEngine.Object.Instantiate<GameObject>(this.tentaclePrefab);
            this.tentacleGos.Add(item);
            Debug.Log("Spawned: " + item.name);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this.levelFloater = base.GetComponent<NightmareModeLevelFloater>();
    }
}
