/*
 * Drives the player inventory panel: it builds the list of child InventorySlot components, places
 * the player's items into them, locks trap slots whose item is still laid out in the world, and
 * runs drag-and-drop. While an item is dragged, IsDraggingItem checks every player slot, and every
 * trunk slot when the trunk panel is open. It lights the slots that may take the item and
 * remembers the nearest one in closestSlotWhileDragging. DroppedItem then reads that field to
 * move, stack or swap, so a non-hover IsDraggingItem call must come before each drop. Initialize
 * must run before the panel is shown, since OnShow relies on the stats controller and slot list it
 * fills.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class PlayerInventoryUIPanel : UIPanel
{
    /// <summary>
    /// Drop target chosen by the last non-hover IsDraggingItem call; it is either a lit slot within
    /// 200 units of the cursor or the dragged item's own slot.
    /// </summary>
    InventorySlot closestSlotWhileDragging;
    PlayerStatsUIController playerStatsController;

    /// <summary>
    /// Glow for a slot that can accept the dragged item; the hover variant is used when
    /// IsDraggingItem is called with isHover.
    /// </summary>
    public Color slotGlowColor = new Color(1, 1, 1, 0.4f);
    public Color slotGlowHoverColor = new Color(1, 1, 1, 0.2f);
    /// <summary>
    /// Drop colour marks the dragged item's origin slot and the slot the item will land in.
    /// </summary>
    public Color slotGlowDropColor = new Color(1, 0, 0, 0.4f);
    public float slotShadowedItemAlpha = 0.4f;

    /// <summary>
    /// Filled once by SetupInventory; GetInventorySlots hands out this same list, so callers see
    /// later changes to it.
    /// </summary>
    System.Collections.Generic.List<InventorySlot> inventorySlots = new System.Collections.Generic.List<InventorySlot>();
    public System.Collections.Generic.List<InventorySlot> GetInventorySlots() { return inventorySlots; }

    public void CheckSkillRequirementsForAllGunAttachments()
    {
        // The player's equipped gun is looked up once and passed to each attachment and sight slot
        // so they can apply skill locks against it.
        InventoryItem gunItem = ItemDatabase.instance.GetPlayerItem(ItemType.Gun);
        foreach (InventorySlot inventorySlot in inventorySlots)
        {
            if (inventorySlot.itemType == ItemType.GunAttachment || inventorySlot.itemType == ItemType.GunSight)
            {
                inventorySlot.CheckGunAttachmentSlotsForSkillLocks(gunItem);
            }
        }
    }

    public override void Initialize(bool useRealPlayerConfigs)
    {
        // The wrench and toolbox icons are mutually exclusive, and the piece counter reads "1/14
        // pcs" with the toolbox and "0/14 pcs" without it.
        transform.FindChild("Utilities/ToolsButton/wrench").gameObject.SetActive(!GameDataController.instance.HasFakeItem(FakeItemType.Toolbox));
        transform.FindChild("Utilities/ToolsButton/toolbox").gameObject.SetActive(GameDataController.instance.HasFakeItem(FakeItemType.Toolbox));
        transform.FindChild("Utilities/ToolsPieces").GetComponent<Text>().text = string.Format("{0}/{1} pcs", GameDataController.instance.HasFakeItem(FakeItemType.Toolbox) ? "1" : "0", 14);
        playerStatsController = GetComponentInChildren<PlayerStatsUIController>(true);
        // Slots must be filled before the skill check below, since that check walks
        // inventorySlots.
        SetupInventory(useRealPlayerConfigs);
        CheckSkillRequirementsForAllGunAttachments();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Each time the panel opens, stats are refreshed first and then trap slots are locked or
        // unlocked against the current trap list.
        playerStatsController.UpdatePlayerStats();
        HandleCountermeasureTrapSlot();
        HandleBossTrapSlot();
        HandleExtraGearTrapSlots();
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Clears the tools button hover highlight so it is not still lit the next time the panel
        // opens.
        transform.FindChild("Utilities/ToolsButton/hover").gameObject.SetActive(false);
    }

    private void HandleCountermeasureTrapSlot()
    {
        // Only the first slot typed Countermeasure is handled; a slot that is missing leaves
        // nothing to do.
        InventorySlot countermeasureTrapSlot = inventorySlots.FirstOrDefault(inventorySlot => inventorySlot.itemType == ItemType.Countermeasure);
        if (countermeasureTrapSlot != null && !countermeasureTrapSlot.IsEmpty())
        {
            // A trap in TrapItem.AllTraps that points to this slot's InventoryItem and has not
            // been activated locks the slot; otherwise it is unlocked.
            if (TrapItem.AllTraps.Exists(trap => trap != null && trap.item != null && trap.item.inventoryItem != null && trap.item.inventoryItem == countermeasureTrapSlot.inventorySlotItem.inventoryItem && !trap.hasBeenActivated))
            {
                countermeasureTrapSlot.DisableSlot(true);
            }
            else
            {
                countermeasureTrapSlot.DisableSlot(false);
            }
        }
        else if (countermeasureTrapSlot != null)
        {
            // This branch is skipped when no countermeasure slot exists.
            countermeasureTrapSlot.DisableSlot(false);
        }
    }

    private void HandleBossTrapSlot()
    {
        // Same lock rule as the countermeasure slot, applied to the first BossTrap slot.
        InventorySlot bossTrapSlot = inventorySlots.FirstOrDefault(inventorySlot => inventorySlot.itemType == ItemType.BossTrap);
        if (bossTrapSlot != null && !bossTrapSlot.IsEmpty())
        {
            if (TrapItem.AllTraps.Exists(trap => trap != null && trap.item != null && trap.item.inventoryItem != null && trap.item.inventoryItem == bossTrapSlot.inventorySlotItem.inventoryItem && !trap.hasBeenActivated))
            {
                bossTrapSlot.DisableSlot(true);
            }
            else
            {
                bossTrapSlot.DisableSlot(false);
            }
        }
        else if (bossTrapSlot != null)
        {
            // Same as the countermeasure slot: if no boss trap slot exists, this call is skipped.
            bossTrapSlot.DisableSlot(false);
        }
    }

    private void HandleExtraGearTrapSlots()
    {
        System.Collections.Generic.List<InventorySlot> extraGearTrapSlots = inventorySlots.Where(inventorySlot => inventorySlot.itemType == ItemType.ExtraGear).ToList();
        foreach (InventorySlot trapSlot in extraGearTrapSlots)
        {
            // Only ExtraGear slots holding an item whose stats are exactly TrapStats can be
            // locked; empty slots and slots holding other gear are always unlocked.
            if (trapSlot != null && !trapSlot.IsEmpty() && trapSlot.itemType == ItemType.ExtraGear && trapSlot.inventorySlotItem.inventoryItem.itemStats.GetType() == typeof(TrapStats))
            {
                if (TrapItem.AllTraps.Exists(trap => trap != null && trap.item != null && trap.item.inventoryItem != null && trap.item.inventoryItem == trapSlot.inventorySlotItem.inventoryItem && !trap.hasBeenActivated))
                {
                    trapSlot.DisableSlot(true);
                }
                else
                {
                    trapSlot.DisableSlot(false);
                }
            }
            else
            {
                trapSlot.DisableSlot(false);
            }
        }
    }

    /// <summary>
    /// Lights the slots that may take the dragged item; when isHover is false it also picks the
    /// nearest lit slot as the drop target, and addTrunkInventory=false keeps trunk slots out even
    /// while the trunk panel is open.
    /// </summary>
    public void IsDraggingItem(InventorySlotItem inventorySlotItem, bool isHover = false, bool addTrunkInventory = true)
    {
        inventorySlotItem.GetSlot().ShowGlow(true, slotGlowDropColor);

        System.Collections.Generic.List<InventorySlot> slots = new System.Collections.Generic.List<InventorySlot>();
        slots.AddRange(inventorySlots);

        // Trunk slots are candidates only while the trunk panel is showing, so items can be
        // dragged across panels.
        if (addTrunkInventory && UIController.instance.IsShowingPanel<TrunkInventoryUIPanel>())
        {
            slots.AddRange(UIController.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots());
        }

        // Start value larger than any screen distance, so the first lit slot always becomes the
        // nearest.
        float closestDistance = 999999;

        foreach (InventorySlot slot in slots)
        {
            // Hidden or disabled slots have their glow turned off and are never targets.
            if (!slot.IsSlotShowing() || slot.IsSlotDisabled())
            {
                slot.ShowGlow(false, isHover ? slotGlowHoverColor : slotGlowColor);
                continue;
            }

            // Slots that are inactive in the hierarchy are skipped without touching their glow.
            if (!slot.gameObject.activeInHierarchy)
            {
                continue;
            }

            // Blocks items the player's skills cannot use from going into player slots, and blocks
            // player items from going into slots in the can't-use state.
            if ((inventorySlotItem.itemSkillRequirementImage.skillRequirementState == ItemSkillRequirementsState.CantUse && slot.inventoryType == InventoryType.Player) || (inventorySlotItem.inventoryItem.inventoryType == InventoryType.Player && slot.IsSlotInCantUseState()))
            {
                slot.ShowGlow(false, isHover ? slotGlowHoverColor : slotGlowColor);
                continue;
            }

            bool showGlow = false;

            // Medkits and stimpacks never light any slot.
            if (inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Medkit || inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Stimpack)
            {
                showGlow = false;
            }
            else if (inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Gun || inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Sidearm || inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.BossTrap)
            {
                if (inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Gun || inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Sidearm)
                {
                    // An empty target takes a Gun only if it is a Gun slot; a Sidearm may go into
                    // a trunk Gun slot or a player Sidearm slot.
                    if (slot.IsEmpty())
                    {
                        if (inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.Gun)
                        {
                            if (slot.GetItemType() == inventorySlotItem.inventoryItem.itemStats.itemType)
                            {
                                showGlow = true;
                            }
                        }
                        else
                        {
                            if ((slot.GetInventoryType() == InventoryType.Trunk && slot.GetItemType() == ItemType.Gun) || (slot.GetInventoryType() == InventoryType.Player && slot.GetItemType() == ItemType.Sidearm))
                            {
                                showGlow = true;
                            }
                        }
                    }
                    else
                    {
                        // An occupied target lights only when it holds an item of the same type,
                        // which leads to a swap or stack on drop.
                        if (slot.inventorySlotItem.inventoryItem.itemStats.itemType == inventorySlotItem.inventoryItem.itemStats.itemType)
                        {
                            showGlow = true;
                        }
                    }
                }
                else
                {
                    // A boss trap lights only slots typed BossTrap, whether empty or filled.
                    if (slot.GetItemType() == inventorySlotItem.inventoryItem.itemStats.itemType)
                    {
                        showGlow = true;
                    }
                }
            }
            else if (slot.IsEmpty() && (slot.GetItemType() == ItemType.Misc || slot.GetItemType() == inventorySlotItem.inventoryItem.itemStats.itemType) || !slot.IsEmpty() && (slot.inventorySlotItem.inventoryItem.itemStats.itemType == inventorySlotItem.inventoryItem.itemStats.itemType || slot.GetItemType() == inventorySlotItem.GetSlot().GetItemType()))
            {
                // Ammo and attachments light only ammo/attachment slots; the magical talisman
                // instead lights any slot that got this far, but only while health is at its
                // maximum.
                if (inventorySlotItem.inventoryItem.itemStats.IsBulletItemType() || inventorySlotItem.inventoryItem.itemStats.IsAttachmentItemType())
                {
                    if (inventorySlotItem.inventoryItem.itemStats.IsEqualTo(ItemConfigs.so.magicalTalismanItem))
                    {

                        if (PlayerStats.instance.GetCurrentHealth() >= PlayerStats.instance.GetMaxHealth())
                        {
                            showGlow = true;
                        }
                    }
                    else if (slot.isAmmoAndAttachmentSlot)
                    {
                        showGlow = true;
                    }
                }
                else if (slot.itemType == ItemType.ExtraGear && inventorySlotItem.inventoryItem.itemStats.GetType() == typeof(TrapStats))
                {
                    // A trap may go into an ExtraGear slot only if no player ExtraGear slot
                    // already holds a trap with equal stats; that includes the dragged trap's own
                    // slot when it sits in one.
                    bool isTrapSlotOccupied = inventorySlots.Exists(x => x != null && !x.IsEmpty() && x.itemType == ItemType.ExtraGear && x.inventorySlotItem.inventoryItem.itemStats.IsEqualTo(inventorySlotItem.inventoryItem.itemStats));
                    if (!isTrapSlotOccupied)
                    {
                        showGlow = true;
                    }
                }
                else if (inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.ExtraGear && inventorySlotItem.inventoryItem.itemLocation == PlayerInventoryItemLocation.Inventory)
                {
                    if (slot.itemType == ItemType.Misc && !slot.isAmmoAndAttachmentSlot)
                    {
                        // Starts true and is cleared only when the target Misc slot holds a
                        // different item whose stats match a trap already in an ExtraGear slot.
                        bool isTrapItemTypeAlreadyInInventory = true;
                        System.Collections.Generic.List<InventorySlot> extraGearTrapSlots = inventorySlots.Where(x => x != null && !x.IsEmpty() && x.itemType == ItemType.ExtraGear && x.inventorySlotItem.inventoryItem.itemStats.GetType() == typeof(TrapStats)).ToList();

                        foreach (InventorySlot gearTrapSlot in extraGearTrapSlots)
                        {
                            if (!slot.IsEmpty() && (!slot.inventorySlotItem.inventoryItem.itemStats.IsEqualTo(inventorySlotItem.inventoryItem.itemStats) && slot.inventorySlotItem.inventoryItem.itemStats.IsEqualTo(gearTrapSlot.inventorySlotItem.inventoryItem.itemStats)))
                            {
                                isTrapItemTypeAlreadyInInventory = false;
                                break;
                            }
                        }

                        showGlow = isTrapItemTypeAlreadyInInventory;
                    }
                }
                else if (!slot.isAmmoAndAttachmentSlot)
                {
                    // Any other item lights every slot that passed the type test, except
                    // ammo/attachment slots.
                    showGlow = true;
                }
            }

            // The dragged item's attachments must fit into empty trunk ammo/attachment slots; for
            // example a gun with a sight and loaded bullets counts 2, so with only 1 such empty
            // trunk slot no slot lights, player slots included.
            int numberOfAttachments = GetNumberOfAttachmentsOnItem(inventorySlotItem);
            System.Collections.Generic.List<InventorySlot> trunkSlots = UIController.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots();

            int maxUsableTrunkSlots = trunkSlots.Count(x => x.isAmmoAndAttachmentSlot && x.IsEmpty());
            if (numberOfAttachments > maxUsableTrunkSlots)
            {
                showGlow = false;
            }

            if (showGlow)
            {
                slot.ShowGlow(true, isHover ? slotGlowHoverColor : slotGlowColor);

                if (!isHover)
                {
                    // Distance is measured between the slot's position and the mouse position in
                    // screen units, without depth.
                    float distance = Vector2.Distance(slot.transform.position, Input.mousePosition);
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestSlotWhileDragging = slot;
                    }
                }
            }
            else
            {
                slot.ShowGlow(false, isHover ? slotGlowHoverColor : slotGlowColor);
            }
        }

        if (!isHover)
        {
            // When no lit slot is within 200 units, or none lit at all and closestDistance is
            // still 999999, the item's own slot becomes the target, so the drop returns it to
            // where it was.
            if (closestDistance > 200)
            {
                closestSlotWhileDragging = inventorySlotItem.GetSlot();
            }

            closestSlotWhileDragging.ShowGlow(true, slotGlowDropColor);
        }
    }

    /// <summary>
    /// Counts filled bullet, sight and attachment slots linked to the item's slot, plus a filled
    /// bullet slot on that attachment, so the result ranges from 0 to 4.
    /// </summary>
    private int GetNumberOfAttachmentsOnItem(InventorySlotItem inventorySlotItem)
    {
        int numberOfAttachments = 0;

        InventorySlot slot = inventorySlotItem.GetSlot();
        if (slot.bulletInventorySlot != null && !slot.bulletInventorySlot.IsEmpty())
        {
            numberOfAttachments += 1;
        }

        if (slot.sightInventorySlot != null && !slot.sightInventorySlot.IsEmpty())
        {
            numberOfAttachments += 1;
        }

        if (slot.attachmentInventorySlot != null && !slot.attachmentInventorySlot.IsEmpty())
        {
            if (slot.attachmentInventorySlot.bulletInventorySlot != null && !slot.attachmentInventorySlot.bulletInventorySlot.IsEmpty())
            {
                numberOfAttachments += 1;
            }
            numberOfAttachments += 1;
        }

        return numberOfAttachments;
    }

    /// <summary>
    /// Returns false when the item goes back to its own slot or is only partly stacked, and true
    /// after a move, a full stack or a swap.
    /// </summary>
    public bool DroppedItem(InventorySlotItem inventorySlotItem)
    {
        // Glow is cleared first, so the panel is reset whatever the outcome.
        RemoveGlowFromAllSlots();

        if (inventorySlotItem.GetSlot() == closestSlotWhileDragging)
        {
            return false;
        }

        if (closestSlotWhileDragging.IsEmpty())
        {
            ItemDatabase.instance.MoveItem(inventorySlotItem, closestSlotWhileDragging);
        }
        else
        {
            InventorySlot inventorySlot = inventorySlotItem.GetSlot();
            InventorySlotItem inventorySlotItemReal = closestSlotWhileDragging.inventorySlotItem;

            // Equal stats alone do not stack: the target must also be stackable and below its
            // stack limit, otherwise the two items swap.
            if (inventorySlotItemReal.inventoryItem.itemStats.IsEqualTo(inventorySlotItem.inventoryItem.itemStats))
            {
                if (inventorySlotItemReal.inventoryItem.CanStackInInventory() && inventorySlotItemReal.inventoryItem.quantity < inventorySlotItemReal.inventoryItem.GetStackLimit())
                {
                    // Full stack only when the sum stays strictly below the limit; for example
                    // with limit 10, target 7 and dragged 5, the sum 12 fails, so 3 are moved and
                    // the rest stays in the source slot.
                    if (inventorySlotItemReal.inventoryItem.quantity + inventorySlotItem.inventoryItem.quantity < inventorySlotItemReal.inventoryItem.GetStackLimit())
                    {
                        ItemDatabase.instance.StackItem(inventorySlot, closestSlotWhileDragging);
                    }
                    else
                    {
                        // When the sum exactly equals the limit, this partial branch still runs;
                        // it moves the whole amount but returns false.
                        int quantityToAddFromCurrentSlot = inventorySlotItemReal.inventoryItem.GetStackLimit() - inventorySlotItemReal.inventoryItem.quantity;

                        ItemDatabase.instance.StackItem(inventorySlot, closestSlotWhileDragging, quantityToAddFromCurrentSlot);
                        return false;
                    }
                }
                else
                {
                    ItemDatabase.instance.SwitchItem(inventorySlotItem, closestSlotWhileDragging, inventorySlotItemReal, inventorySlot);
                }
            }
            else
            {
                ItemDatabase.instance.SwitchItem(inventorySlotItem, closestSlotWhileDragging, inventorySlotItemReal, inventorySlot);
            }
        }
        return true;
    }

    public void RemoveGlowFromAllSlots()
    {
        System.Collections.Generic.List<InventorySlot> slots = new System.Collections.Generic.List<InventorySlot>();
        slots.AddRange(inventorySlots);
        // Trunk slots are cleared too, whether or not the trunk panel is showing.
        slots.AddRange(UIController.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots());
        foreach (InventorySlot slot in slots)
        {
            slot.ShowGlow(false, slotGlowColor);
        }
    }
    public void UpdateItems()
    {
        foreach (InventorySlot inventorySlot in inventorySlots)
        {
            inventorySlot.UpdateSlot();
        }
    }

    public void HideItemStatsWindows()
    {
        foreach (InventorySlot inventorySlot in inventorySlots)
        {
            inventorySlot.HideItemStatsWindow();
        }
    }

    public void HidePlayerStatsWindow()
    {
        playerStatsController.HideStats();
    }

    public void UpdatePlayerStats()
    {
        playerStatsController.UpdatePlayerStats();
    }

    void SetupInventory(bool useRealPlayerConfigs)
    {
        // Without the includeInactive argument this finds only active child slots, each set up
        // with the position GameSettings gives for it.
        foreach (InventorySlot inventorySlot in transform.GetComponentsInChildren<InventorySlot>())
        {
            inventorySlot.Initialize();
            inventorySlot.SetupSlot(PlayerInventoryItemLocation.Inventory, GameSettings.instance.GetPlayerInventorySlotPositionFromSlot(inventorySlot));
            inventorySlots.Add(inventorySlot);
        }

        if (useRealPlayerConfigs)
        {
            bool found = false;
            // Ordering by slotPosition == 0 puts false first, so items with a saved position take
            // their slots before items without one are auto-placed; the order within each group is
            // kept.
            foreach (InventoryItem item in ItemDatabase.instance.GetAllPlayerItems().OrderBy(x => x.slotPosition == 0))
            {
                if (item.slotPosition == 0)
                {
                    found = false;
                    foreach (InventorySlot inventorySlot in inventorySlots)
                    {
                        // An unplaced item goes to the first empty, showing, enabled slot of its
                        // own type, and otherwise to the first empty Misc slot; its slotPosition
                        // is updated so the choice is kept.
                        if (inventorySlot.IsEmpty() && inventorySlot.IsSlotShowing() && !inventorySlot.IsSlotDisabled() && inventorySlot.GetItemType() == item.itemStats.itemType)
                        {
                            item.slotPosition = inventorySlot.slotPosition;
                            inventorySlot.SetupItem(item);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        foreach (InventorySlot inventorySlot in inventorySlots)
                        {
                            if (inventorySlot.IsEmpty() && inventorySlot.GetItemType() == ItemType.Misc)
                            {
                                item.slotPosition = inventorySlot.slotPosition;
                                inventorySlot.SetupItem(item);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // An item with a saved position goes only to the slot with that position, and
                    // is not shown if no such slot exists.
                    InventorySlot slot = inventorySlots.FirstOrNull(x => x.slotPosition == item.slotPosition);
                    if (slot != null)
                    {
                        slot.SetupItem(item);
                    }
                }
            }
        }
        else
        {
            bool found = false;
            // Without real configs, saved positions are ignored and every item is auto-placed the
            // same way, but slotPosition is left unchanged.
            foreach (InventoryItem item in ItemDatabase.instance.GetAllPlayerItems())
            {
                found = false;
                foreach (InventorySlot inventorySlot in inventorySlots)
                {
                    if (inventorySlot.IsEmpty() && inventorySlot.IsSlotShowing() && !inventorySlot.IsSlotDisabled() && inventorySlot.GetItemType() == item.itemStats.itemType)
                    {
                        inventorySlot.SetupItem(item);
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    foreach (InventorySlot inventorySlot in inventorySlots)
                    {
                        if (inventorySlot.IsEmpty() && inventorySlot.GetItemType() == ItemType.Misc)
                        {
                            inventorySlot.SetupItem(item);
                            break;
                        }
                    }
                }
            }
        }
    }
}
