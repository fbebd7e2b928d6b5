/*
 * Builds the trunk inventory panel. It collects slots from four trunk sections in a fixed order,
 * numbers them from 1, and then places the ItemDatabase's trunk items into them. With real player
 * configs, an item that has a saved position goes into that slot. An item with position 0 goes
 * into the first free slot of its type, or else a suitable Misc slot, and that slot's position is
 * written back onto the item. Otherwise, items are placed by type only, and no positions are read
 * or written. Initialize then wires the retreat button, sets up journal notes and checks gun
 * attachments against the current gun.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrunkInventoryUIPanel : UIPanel
{
    public delegate void OnLeaveButtonClickedEvent();

    /// <summary>
    /// The empty default means ClickedRetreatButton can invoke this without a null check.
    /// </summary>
    public OnLeaveButtonClickedEvent OnLeaveButtonClicked = delegate
    {
    };
    private List<InventorySlot> inventorySlots = new List<InventorySlot>();

    public TrunkInventoryUIPanel()
        : base()
    {
    }

    protected override void OnHide()
    {
        base.OnHide();

        // Forces the retreat button's hover popup closed whenever the panel hides.
        transform.GetComponentInChildren<TrunkInventoryRetreatButtonHover>()
            .ForceHide();
    }

    public List<InventorySlot> GetInventorySlots()
    {
        return inventorySlots;
    }

    /// <summary>
    /// Slots have to be set up before items are placed and before the attachment check walks
    /// inventorySlots.
    /// </summary>
    public override void Initialize(bool useRealPlayerConfigs)
    {
        SetupInventory(useRealPlayerConfigs);
        SetupButtons();

        transform.GetComponentInChildren<JournalNotesController>()
            .Initialize();

        CheckSkillRequirementsForAllGunAttachments();
    }

    /// <summary>
    /// Only non-empty slots holding a gun sight or gun attachment are checked, each against the
    /// player's current gun item.
    /// </summary>
    public void CheckSkillRequirementsForAllGunAttachments()
    {
        var gunItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Gun);
        foreach (var inventorySlot in inventorySlots)
        {
            if (!inventorySlot.IsEmpty())
                if (inventorySlot.inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.GunSight ||
                    inventorySlot.inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.GunAttachment)
                    inventorySlot.CheckGunAttachmentItemsForSkills(gunItem);
        }
    }

    public void ClickedRetreatButton(bool fromCombat = false)
    {
        MouseCursors.UpdateMouseIcon(CursorType.Generic);
        // fromCombat is passed on to PlayerController.Retreat before the leave listeners run.
        Singleton<PlayerController>.instance.Retreat(fromCombat);
        OnLeaveButtonClicked();
    }

    private void SetupButtons()
    {
        Singleton<UIController>.instance.GetElement<UIButtonElement>(TrunkInventoryElementEnum.Button.RetreatButton)
            .AddCallback(delegate { ClickedRetreatButton(false); });
    }

    public void HideItemStatsWindows()
    {
        foreach (var inventorySlot in inventorySlots)
            inventorySlot.HideItemStatsWindow();
    }

    /// <summary>
    /// The position counter starts at 1 and carries across sections, so every slot's position is
    /// unique and 0 is free to mean "no saved slot". For example, if Guns has 3 slots they get 1 to
    /// 3, and Traps starts at 4.
    /// </summary>
    private void SetupTrunkSlots()
    {
        var position = 1;
        // Inactive sections are included. First throws if any of the four section types is
        // missing.
        var list = transform.GetComponentsInChildren<InventoryTrunkItemSection>(true)
            .ToList();

        SetupSlotsWithinTrunkSection(
            list.First(x => x.sectionType == InventoryTrunkItemSectionType.Guns), ref position);

        SetupSlotsWithinTrunkSection(
            list.First(x => x.sectionType == InventoryTrunkItemSectionType.Traps), ref position);

        SetupSlotsWithinTrunkSection(
            list.First(x => x.sectionType == InventoryTrunkItemSectionType.Misc), ref position);

        SetupSlotsWithinTrunkSection(
            list.First(x => x.sectionType == InventoryTrunkItemSectionType.AmmoAndAttachments), ref position);
    }

    private void SetupSlotsWithinTrunkSection(InventoryTrunkItemSection trunkSection, ref int slotPosition)
    {
        foreach (var componentsInChild in trunkSection.GetComponentsInChildren<InventorySlot>(true))
        {
            var inventorySlot = componentsInChild;
            inventorySlot.Initialize();
            var slotLocation = PlayerInventoryItemLocation.Trunk;
            // The slot gets the current value and the counter moves on by one.
            var num = slotPosition;
            slotPosition = num + 1;
            inventorySlot.SetupSlot(slotLocation, num);
            inventorySlots.Add(inventorySlot);
        }
    }

    private void SetupInventory(bool useRealPlayerConfigs)
    {
        SetupTrunkSlots();
        if (useRealPlayerConfigs)
        {
            var placedInTypedSlot = false;
            // Sorting on slotPosition == 0 puts false first, so items with saved positions claim
            // their slots before unpositioned items search for empty ones.
            foreach (var trunkItem in Singleton<ItemDatabase>.instance.GetAllTrunkItems()
                         .OrderBy(x => x.slotPosition == 0))
            {
                if (trunkItem.slotPosition == 0)
                {
                    placedInTypedSlot = false;
                    using (var enumerator2 = inventorySlots.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            var current = enumerator2.Current;
                            // A slot matches when it is empty and has the item's type, or when it
                            // is a Gun slot and the item is a Sidearm.
                            if (current.IsEmpty() &&
                                (current.GetItemType() == trunkItem.itemStats.itemType ||
                                 current.GetItemType() == ItemType.Gun && trunkItem.itemStats.itemType == ItemType.Sidearm))
                            {
                                // The chosen slot's position is stored on the item, so later loads
                                // treat it as a saved position.
                                trunkItem.slotPosition = current.slotPosition;
                                current.SetupItem(trunkItem);
                                placedInTypedSlot = true;
                                break;
                            }
                        }
                    }

                    // If no typed slot was free, the item falls back to empty Misc slots: bullets
                    // and attachments only go into ammo-and-attachment slots, and everything else
                    // only into the other Misc slots. If none is free, the item is not shown.
                    if (!placedInTypedSlot)
                        using (var enumerator3 = inventorySlots.GetEnumerator())
                        {
                            while (enumerator3.MoveNext())
                            {
                                var current2 = enumerator3.Current;
                                if (!current2.IsEmpty() || current2.GetItemType() != ItemType.Misc)
                                    continue;
                                if (trunkItem.itemStats.IsBulletItemType() || trunkItem.itemStats.IsAttachmentItemType())
                                {
                                    if (!current2.isAmmoAndAttachmentSlot)
                                        continue;
                                    trunkItem.slotPosition = current2.slotPosition;
                                    current2.SetupItem(trunkItem);
                                    break;
                                }

                                if (current2.isAmmoAndAttachmentSlot)
                                    continue;
                                trunkItem.slotPosition = current2.slotPosition;
                                current2.SetupItem(trunkItem);
                                break;
                            }
                        }
                }
                else
                {
                    var item = trunkItem;
                    // An item whose saved position matches no slot is left unplaced.
                    var inventorySlot2 = inventorySlots
                        .FirstOrNull(x => x.slotPosition == item.slotPosition);
                    if (inventorySlot2 != null)
                        inventorySlot2.SetupItem(trunkItem);
                }
            }

            return;
        }

        // Items are placed in database order, and their slotPosition is neither used nor updated.
        var placedInMatchingSlot = false;
        foreach (var trunkItem2 in Singleton<ItemDatabase>.instance.GetAllTrunkItems())
        {
            placedInMatchingSlot = false;
            using (var enumerator4 = inventorySlots.GetEnumerator())
            {
                while (enumerator4.MoveNext())
                {
                    var current3 = enumerator4.Current;
                    // Skips slots that are filled or of another type, unless the slot is a Gun
                    // slot and the item is a Sidearm.
                    if (!current3.IsEmpty() ||
                        current3.GetItemType() != trunkItem2.itemStats.itemType &&
                        (current3.GetItemType() != ItemType.Gun ||
                         trunkItem2.itemStats.itemType != ItemType.Sidearm))
                        continue;
                    current3.SetupItem(trunkItem2);
                    placedInMatchingSlot = true;
                    break;
                }
            }

            if (placedInMatchingSlot)
                continue;
            using (var enumerator5 = inventorySlots.GetEnumerator())
            {
                while (enumerator5.MoveNext())
                {
                    var current4 = enumerator5.Current;
                    if (!current4.IsEmpty() || current4.GetItemType() != ItemType.Misc)
                        continue;
                    if (trunkItem2.itemStats.IsBulletItemType() || trunkItem2.itemStats.IsAttachmentItemType())
                    {
                        if (!current4.isAmmoAndAttachmentSlot)
                            continue;
                        current4.SetupItem(trunkItem2);
                        break;
                    }

                    if (current4.isAmmoAndAttachmentSlot)
                        continue;
                    current4.SetupItem(trunkItem2);
                    break;
                }
            }
        }
    }
}
