/*
 * Handles medkits that heal over time while held and stimpacks that act once. Equipping subscribes
 * to player damage and starts a normal medkit at once. When a required skill is missing but not
 * needed for use, equipping also adds the item's debuff stats and keeps their ids. A normal medkit
 * heals in Update after a start delay, draining juiceLeft by the amount healed. A stimpack is
 * started by UseStimpack, whose coroutine heals or drains, uses one charge and ends with the
 * unequip callback. Damage with a non-default feedback type interrupts either kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Object;

public class MedkitItem : BaseItem
{
    /// <summary>
    /// Was this Medkit or Stimpack.
    /// </summary>
    public MedkitType medkitType { get; protected set; }

    /// <summary>
    /// Time.time at which healing may start; together with shouldHeal it gates both ShouldHeal and
    /// Update.
    /// </summary>
    private float beginHealTimer;
    private bool shouldHeal;
    private MedkitStats medKitStats;
    /// <summary>
    /// Ids of debuffs added on equip, so Unequipped removes exactly those.
    /// </summary>
    List<int> bonusStatsEffectIds = new List<int>();
    Coroutine stimpackCoroutine;

    public bool ShouldHeal()
    {
        // A delay of 1.5 s started at time 10 makes this true only after 11.5.
        return shouldHeal && beginHealTimer < Time.time;
    }

    public override void Equipped()
    {
        Singleton<PlayerController>.instance.OnPlayerDamage += OnPlayerTookDamage;
        medKitStats = (MedkitStats)inventoryItem.itemStats;

        // If its Stimpack we will wait to use.
        if (medKitStats.medkitType != MedkitType.Stimpack)
        {
            UseNormalMedkit();
        }

        if(inventoryItem.itemStats.HasSkillRequirement())
        {
            // A missing skill that is required to use the item adds no debuffs here.
            if (!Singleton<GameDataController>.instance.IsSkillUnlocked(inventoryItem.itemStats.requiredSkill)
                && !inventoryItem.itemStats.HasSkillRequirementToUse())
            {
                foreach(var debuffStat in inventoryItem.itemStats.requiredSkillDebuffs)
                {
                    var bonusStat = new BonusStat(debuffStat);
                    Singleton<PlayerStats>.instance.AddBonusStatFromEffect(bonusStat);
                    bonusStatsEffectIds.Add(bonusStat.id);
                }
            }
        }

        base.Equipped();
    }

    bool HasJuiceLeft()
    {
        if (medKitStats == null)
        {
            return false;
        }
        return medKitStats.juiceLeft > 0;
    }

    void UseNormalMedkit()
    {
        // Re-reads the stats when the inventory item holds a different stats object, so juiceLeft
        // comes from the current one.
        if (medKitStats != inventoryItem.itemStats)
        {
            medKitStats = (MedkitStats)inventoryItem.itemStats;
        }
        // juiceLeft is a float, so the shown quantity is truncated: 37.8 displays as 37.
        UpdateQuantity((int)medKitStats.juiceLeft);
        go = Instantiate(medKitStats.handModelPrefab);
        Singleton<PlayerController>.instance.GetAnimationController().UseMedkit(medKitStats.medkitType);

        shouldHeal = true;
        beginHealTimer = Time.time + ((MedkitStats)inventoryItem.itemStats).beginHealDelay;

        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateMedkitIcon(inventoryItem);

        AnalyticsController.StartedUsingMedkit(medKitStats);
    }

    /// <summary>
    /// Called with the left-hand animation transform; the model is parented to it and zeroed so it
    /// sits in the hand. The equipped callback fires before the model exists.
    /// </summary>
    public void UseStimpack(Transform lHandAnimObject)
    {
        Singleton<PlayerController>.instance.OnPlayerDamage += OnPlayerTookDamage;

        medKitStats = (MedkitStats)inventoryItem.itemStats;
        onEquippedCallback(this);
        go = Instantiate(medKitStats.handModelPrefab);
        go.transform.SetParent(lHandAnimObject);
        go.transform.ZeroOut();
        if (medKitStats != inventoryItem.itemStats)
        {
            medKitStats = (MedkitStats)inventoryItem.itemStats;
        }
        UpdateQuantity((int)medKitStats.juiceLeft);
        Singleton<PlayerController>.instance.GetAnimationController().UseMedkit(medKitStats.medkitType);
        // Runs on PlayerController, and its handle is kept so OnPlayerTookDamage can stop it
        // mid-use.
        stimpackCoroutine = Singleton<PlayerController>.instance.StartCoroutine(HealWithStimpackCo());
    }

    IEnumerator HealWithStimpackCo()
    {
        const float endHealTimeOffsetAfterHeal = 0.5f;

        Singleton<PlayerController>.instance.GetInventory().TurnTorchHaloOn(false, true);

        if (medKitStats.stimpackActivationSound)
        {
            MyEventController.PlayAudioEvent(medKitStats.stimpackActivationSound, Vector3.zero);
        }

        // Damage during this wait can stop the coroutine before any health or charge changes.
        yield return new WaitForSeconds(medKitStats.beginHealDelay);

        if (medKitStats.stimpackSound)
        {
            MyEventController.PlayAudioEvent(medKitStats.stimpackSound, Vector3.zero);
        }

        if (medKitStats.stimpackType == StimpackType.Normal)
        {
            GameController.missionSummaryContainer.stats.stimsUsed++;

            AnalyticsController.UsedStimpack(medKitStats);
            float maxHealth = Singleton<PlayerStats>.instance.GetMaxHealth();
            // The heal is a percentage of max health: 25 on a max of 120 heals 30. Each use then
            // lowers max health by the amount from GetStimpackMaxHealthReduction.
            float healAmount = maxHealth * (medKitStats.stimpackHealPercentage / 100f);
            Singleton<PlayerController>.instance.AddHealth(healAmount);
            medKitStats.juiceLeft--;
            
            // Once the last charge is used, the slot hides its quantity.
            if(medKitStats.juiceLeft <= 0)
            {
                var inventorySlot = Singleton<ItemDatabase>.instance.GetPlayerItemInventorySlot(ItemType.Stimpack);
                inventorySlot.ShowItemQuantity(false, inventorySlot.inventorySlotItem.inventoryItem);
            }
            UpdateQuantity((int)medKitStats.juiceLeft);

            float healthReduction = Singleton<PlayerStats>.instance.GetStimpackMaxHealthReduction(medKitStats);
            Singleton<PlayerController>.instance.ReduceMaxHealth(healthReduction);
        }
        else if (medKitStats.stimpackType == StimpackType.VampiricSyringe)
        {
            // stimpackHealPercentage is passed to TakeDamage as is. Unless the syringe may kill,
            // it is capped at current health minus 0.5, so a health of 10 and a value of 25 give
            // 9.5. The effect then returns health over vampiricDuration.
            float healCalculationPercentage = medKitStats.stimpackHealPercentage;
            if(!medKitStats.vampiricCanKillPlayer)
            {
                // So we don't die keep minimum of 0.5 left
                healCalculationPercentage = Mathf.Min(Singleton<PlayerStats>.instance.GetCurrentHealth() - 0.5f, healCalculationPercentage);
            }
            // Apply damage
            Singleton<PlayerController>.instance.TakeDamage(healCalculationPercentage, null, true, ignoreInvincibility: true);
            // Give health back to player in time
            var vampireEffect = Singleton<PlayerController>.instance.ApplyEffect<VampireBloodSyringeEffect>(medKitStats.vampiricDuration);
            vampireEffect.Configure(medKitStats);

            // Track usage.
            medKitStats.juiceLeft--;
            if (medKitStats.juiceLeft <= 0)
            {
                var inventorySlot = Singleton<ItemDatabase>.instance.GetPlayerItemInventorySlot(ItemType.Stimpack);
                inventorySlot.ShowItemQuantity(false, inventorySlot.inventorySlotItem.inventoryItem);
            }
            UpdateQuantity((int)medKitStats.juiceLeft);
        }

        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateStimpackIcon(inventoryItem);

        // A short tail after the heal, before the model is destroyed and the torch halo restored;
        // removing the damage handler and firing the callback then ends this use.
        yield return new WaitForSeconds(endHealTimeOffsetAfterHeal);

        Singleton<PlayerController>.instance.StopUsingMedkit(medKitStats.medkitType);
        Destroy(go);
        Singleton<PlayerController>.instance.GetInventory().TurnTorchHaloOn(true, true);

        Singleton<PlayerController>.instance.OnPlayerDamage -= OnPlayerTookDamage;
        onUnequippedCallback(this);
    }

    public override void Unequipped(bool skipUnequipAnimation = false)
    {
        foreach(int bonusStatId in bonusStatsEffectIds)
        {
            Singleton<PlayerStats>.instance.RemoveBonusStatFromEffect(bonusStatId);
        }

        Singleton<PlayerController>.instance.OnPlayerDamage -= OnPlayerTookDamage;
        Singleton<PlayerController>.instance.GetAnimationController().UnequipMedkit();
        shouldHeal = false;
        // This is the only path that checks the callback for null before calling it.
        if (onUnequippedCallback != null)
        {
            onUnequippedCallback(this);
        }
    }

    public override void Update()
    {
        // Only UseNormalMedkit sets shouldHeal, so stimpacks never heal here, and nothing happens
        // until the start delay has passed.
        if (!shouldHeal || beginHealTimer >= Time.time)
        {
            return;
        }

        // Use stops on empty or at full health, and this check repeats each frame that shouldHeal
        // stays set.
        if (!HasJuiceLeft() || Singleton<PlayerStats>.instance.GetCurrentHealth() >= Singleton<PlayerStats>.instance.GetMaxHealth())
        {
            AnalyticsController.StoppedUsingMedkit(medKitStats);
            Singleton<PlayerController>.instance.StopUsingMedkit(medKitStats.medkitType);

            if (!HasJuiceLeft())
            {
                var inventorySlot = Singleton<ItemDatabase>.instance.GetPlayerItemInventorySlot(ItemType.Medkit);
                inventorySlot.ShowItemQuantity(false, inventorySlot.inventorySlotItem.inventoryItem);
            }
            return;
        }

        // At 10 per second and 50 fps, each frame heals 0.2 and drains the same from juiceLeft, so
        // 30 juice gives 30 health over 3 s.
        float healChunk = Singleton<PlayerStats>.instance.GetMedkitHealSpeedPerSecond(medKitStats) * Time.deltaTime;
        Singleton<PlayerController>.instance.AddHealth(healChunk);
        medKitStats.juiceLeft -= healChunk;

        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateMedkitIcon(inventoryItem);
        UpdateQuantity((int)medKitStats.juiceLeft);
    }
    /// <summary>
    /// Default feedback is ignored; any other type unsubscribes and stops the item. For a stimpack,
    /// it also stops the coroutine (restoring the torch halo), destroys the model and fires the
    /// unequip callback, so no charge is spent if this happens before the heal.
    /// </summary>
    void OnPlayerTookDamage(MeleeAttackPlayerFeedbackType feedbackType)
    {
        if(feedbackType != MeleeAttackPlayerFeedbackType.Default)
        {
            Singleton<PlayerController>.instance.OnPlayerDamage -= OnPlayerTookDamage;
            if (medKitStats.medkitType == MedkitType.Stimpack)
            {
                if (stimpackCoroutine != null)
                {
                    Singleton<PlayerController>.instance.StopCoroutine(stimpackCoroutine);
                    Singleton<PlayerController>.instance.GetInventory().TurnTorchHaloOn(true, true);
                }
                Destroy(go);
                onUnequippedCallback(this);
            }
            Singleton<PlayerController>.instance.StopUsingMedkit(medKitStats.medkitType);
        }
    }
}
