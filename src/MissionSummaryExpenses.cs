/*
 * Measures how much of each consumable the player used during a mission by taking a snapshot of
 * item quantities when the object is built and subtracting what is left when MissionEnded runs.
 * The constructor reads quantities from the saved player data for the inventory and trunk.
 * MissionEnded reads the ammo loaded in guns and the items still held in the inventory and trunk
 * UI panels. Both steps sort items into the same five categories, so each dictionary ends up
 * holding the starting count minus the remaining count. The object has to be created before the
 * mission starts using up items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionSummaryExpenses
{
    /// <summary>
    /// Each dictionary maps an item stats id to a count; after construction it holds the starting
    /// quantity, and after MissionEnded it holds the quantity consumed.
    /// </summary>
    public Dictionary<string, int> ammoUsed;

    public Dictionary<string, int> countermeasuresUsed;

    public Dictionary<string, int> grenadesUsed;

    public Dictionary<string, int> trapsUsed;

    public Dictionary<string, int> baitsUsed;

    /// <summary>
    /// Reads player data at the moment it is called, so whatever was already used before
    /// construction is not counted.
    /// </summary>
    public MissionSummaryExpenses()
    {
        ammoUsed = new Dictionary<string, int>();
        countermeasuresUsed = new Dictionary<string, int>();
        grenadesUsed = new Dictionary<string, int>();
        trapsUsed = new Dictionary<string, int>();
        baitsUsed = new Dictionary<string, int>();

        // Inventory and trunk are scanned together, so an id held in both places is summed into
        // one entry.
        foreach (ItemData itemData in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory).Concat(Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Trunk)))
        {
            // The checks run in a fixed order, bullets first, and each item lands in at most one
            // category.
            if (itemData.itemStats.IsBulletItemType())
            {
                if (!ammoUsed.ContainsKey(itemData.itemStats.id))
                {
                    ammoUsed.Add(itemData.itemStats.id, 0);
                }
                // The key is guaranteed present here, so the compound add on the indexer cannot
                // throw.
                var reference = ammoUsed;
                var key = itemData.itemStats.id;
                reference[key] += itemData.quantity;
            }
            else if (itemData.itemStats.itemType == ItemType.Countermeasure)
            {
                if (!countermeasuresUsed.ContainsKey(itemData.itemStats.id))
                {
                    countermeasuresUsed.Add(itemData.itemStats.id, 0);
                }
                var reference = countermeasuresUsed;
                var key = itemData.itemStats.id;
                reference[key] += itemData.quantity;
            }
            else if (itemData.itemStats.GetType() == typeof(ExtraGearStats))
            {
                ExtraGearStats extraGearStats = (ExtraGearStats)itemData.itemStats;
                if (extraGearStats.extraGearType == ExtraGearType.Grenade)
                {
                    if (!grenadesUsed.ContainsKey(itemData.itemStats.id))
                    {
                        grenadesUsed.Add(itemData.itemStats.id, 0);
                    }
                    var reference = grenadesUsed;
                    var key = itemData.itemStats.id;
                    reference[key] += itemData.quantity;
                }
                else if (extraGearStats.extraGearType == ExtraGearType.Bait)
                {
                    if (!baitsUsed.ContainsKey(itemData.itemStats.id))
                    {
                        baitsUsed.Add(itemData.itemStats.id, 0);
                    }
                    var reference = baitsUsed;
                    var key = itemData.itemStats.id;
                    reference[key] += itemData.quantity;
                }
            }
            else if (itemData.itemStats.GetType() == typeof(TrapStats))
            {
                if (!trapsUsed.ContainsKey(itemData.itemStats.id))
                {
                    trapsUsed.Add(itemData.itemStats.id, 0);
                }
                var reference = trapsUsed;
                var key = itemData.itemStats.id;
                reference[key] += itemData.quantity;
            }
        }
    }

    /// <summary>
    /// Turns the starting snapshot into usage by subtracting leftovers; only ids recorded at
    /// construction are changed, and each call subtracts again, so it must run once per mission.
    /// </summary>
    public void MissionEnded()
    {
        // Ammo still loaded in the guns' clips counts as not used
        Dictionary<string, int> ammoFromGun = new Dictionary<string, int>();

        // GunItem.runtimeStats is static and holds stats for every gun item; entries with no stats
        // or no loaded bullet item are skipped.
        foreach (KeyValuePair<InventoryItem, GunItemRuntimeStats> kvp in GunItem.runtimeStats)
        {
            GunItemRuntimeStats gunItemRuntimeStats = kvp.Value;
            if (gunItemRuntimeStats != null && gunItemRuntimeStats.bulletInventoryItem != null)
            {
                if (!ammoFromGun.ContainsKey(gunItemRuntimeStats.bulletInventoryItem.itemStats.id))
                {
                    ammoFromGun.Add(gunItemRuntimeStats.bulletInventoryItem.itemStats.id, 0);
                }
                var reference = ammoFromGun;
                var key = gunItemRuntimeStats.bulletInventoryItem.itemStats.id;
                // Clip ammo from several guns that use the same bullet id is summed into one
                // entry.
                reference[key] += gunItemRuntimeStats.clipAmmo;
            }
        }

        foreach (KeyValuePair<string, int> kvp in ammoFromGun)
        {
            // Ammo ids that were not in the starting snapshot are dropped rather than added.
            if (ammoUsed.ContainsKey(kvp.Key))
            {
                var reference = ammoUsed;
                var key = kvp.Key;
                reference[key] -= kvp.Value;
            }
        }

        {
            // Leftovers come from the UI panels' slots, not from playerData. For example, if 30
            // rounds of one id were held at the start, 5 remain in a clip and 10 in slots, the
            // final value is 30 - 5 - 10 = 15.
            List<InventorySlot> allInventorySlots = new List<InventorySlot>();

            allInventorySlots.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
            allInventorySlots.AddRange(Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots());

            foreach (InventorySlot inventorySlot in allInventorySlots)
            {
                // Empty slots have no item to read and are skipped.
                if (!inventorySlot.IsEmpty())
                {
                    InventoryItem inventoryItem = inventorySlot.inventorySlotItem.inventoryItem;

                    if (inventoryItem.itemStats.IsBulletItemType())
                    {
                        if (ammoUsed.ContainsKey(inventoryItem.itemStats.id))
                        {
                            var reference = ammoUsed;
                            var key = inventoryItem.itemStats.id;
                            reference[key] -= inventoryItem.quantity;
                        }
                    }
                    else if (inventoryItem.itemStats.itemType == ItemType.Countermeasure)
                    {
                        if (countermeasuresUsed.ContainsKey(inventoryItem.itemStats.id))
                        {
                            var reference = countermeasuresUsed;
                            var key = inventoryItem.itemStats.id;
                            reference[key] -= inventoryItem.quantity;
                        }
                    }
                    else if (inventoryItem.itemStats.GetType() == typeof(ExtraGearStats))
                    {
                        ExtraGearStats extraGearStats = (ExtraGearStats)inventoryItem.itemStats;
                        // Uses the same exact-type and subtype rules as the constructor so that a
                        // subtraction hits the same category as the matching starting count.
                        if (extraGearStats.extraGearType == ExtraGearType.Grenade)
                        {
                            if (grenadesUsed.ContainsKey(inventoryItem.itemStats.id))
                            {
                                var reference = grenadesUsed;
                                var key = inventoryItem.itemStats.id;
                                reference[key] -= inventoryItem.quantity;
                            }
                        }
                        else if (extraGearStats.extraGearType == ExtraGearType.Bait)
                        {
                            if (baitsUsed.ContainsKey(inventoryItem.itemStats.id))
                            {
                                var reference = baitsUsed;
                                var key = inventoryItem.itemStats.id;
                                reference[key] -= inventoryItem.quantity;
                            }
                        }
                    }
                    else if (inventoryItem.itemStats.GetType() == typeof(TrapStats))
                    {
                        if (trapsUsed.ContainsKey(inventoryItem.itemStats.id))
                        {
                            var reference = trapsUsed;
                            var key = inventoryItem.itemStats.id;
                            reference[key] -= inventoryItem.quantity;
                        }
                    }
                }
            }
        }
    }
}
