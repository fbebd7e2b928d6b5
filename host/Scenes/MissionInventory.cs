// The inventory screens of the mission UI: the player's slots (one per item type GameSettings places, and
// the gun's and sidearm's ammo, attachment and sight slots, and two extra gear slots) and the trunk's
// sections of slots, as the panels' code finds them (InventorySlot with its "Text" child and Button).
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class MissionInventory
{
	// The trunk's sections in the order the panel numbers them: section type, slots (as many as GameSettings gives
	// the section, so the save's slot positions land in their section), item type, ammo/attachment slots.
	static (InventoryTrunkItemSectionType type, int slots, ItemType item, bool ammo)[] TrunkSections(GameSettings s)
	{
		return new[]
		{
			(InventoryTrunkItemSectionType.Guns, s.TrunkWeaponItemsMaxSlots, ItemType.Gun, false),
			(InventoryTrunkItemSectionType.Traps, s.TrunkTrapItemsMaxSlots, ItemType.BossTrap, false),
			(InventoryTrunkItemSectionType.Misc, s.TrunkMiscItemsMaxSlots, ItemType.Misc, false),
			(InventoryTrunkItemSectionType.AmmoAndAttachments, s.TrunkAmmoAndAttachmentItemsMaxSlots, ItemType.Misc, true),
		};
	}

	static GameObject quantityText;

	public static void PlayerSlots(Transform panel)
	{
		quantityText = null;
		var s = Singleton<GameSettings>.instance;
		var slots = Kit.Path(panel, "ItemSlots").transform;
		foreach (var entry in s.PlayerInventorySlotPositions)
			Slot(slots, entry.itemType.ToString(), entry.itemType, 0);
		var gun = slots.Find(ItemType.Gun.ToString()).GetComponent<InventorySlot>();
		gun.bulletInventorySlot = Slot(slots, "GunBullets", ItemType.PistolAmmo, s.PlayerInventoryGunBulletSlotPosition);
		gun.attachmentInventorySlot = Slot(slots, "GunAttachment", ItemType.GunAttachment, s.PlayerInventoryGunAttachmentSlotPosition);
		gun.sightInventorySlot = Slot(slots, "GunSight", ItemType.GunSight, s.PlayerInventoryGunSightSlotPosition);
		gun.attachmentInventorySlot.bulletInventorySlot = Slot(slots, "GunAttachmentBullets", ItemType.GrenadeLauncherAmmo, s.PlayerInventoryGunAttachmentBulletSlotPosition);
		var sidearm = slots.Find(ItemType.Sidearm.ToString()).GetComponent<InventorySlot>();
		sidearm.bulletInventorySlot = Slot(slots, "SidearmBullets", ItemType.RevolverAmmo, s.PlayerInventorySidearmBulletSlotPosition);
		sidearm.attachmentInventorySlot = Slot(slots, "SidearmAttachment", ItemType.GunAttachment, s.PlayerInventorySidearmAttachmentSlotPosition);
		sidearm.attachmentInventorySlot.bulletInventorySlot = Slot(slots, "SidearmAttachmentBullets", ItemType.GrenadeLauncherAmmo, s.PlayerInventorySidearmAttachmentBulletSlotPosition);
		Slot(slots, "ExtraGear1", ItemType.ExtraGear, s.PlayerInventoryExtraGear1SlotPosition);
		Slot(slots, "ExtraGear2", ItemType.ExtraGear, s.PlayerInventoryExtraGear2SlotPosition);
	}

	public static void TrunkSlots(Transform panel)
	{
		foreach (var section in TrunkSections(Singleton<GameSettings>.instance))
		{
			var go = Kit.Path(panel, "Sections/" + section.type);
			go.AddComponent<InventoryTrunkItemSection>().sectionType = section.type;
			for (int i = 0; i < section.slots; i++)
				Slot(go.transform, "Slot" + i, section.item, 0).isAmmoAndAttachmentSlot = section.ammo;
		}
		Kit.Fill(Kit.Add<JournalNotesController>(panel, "Notes"));
		Kit.Fill(Kit.Add<TrunkInventoryRetreatButtonHover>(panel, TrunkInventoryElementEnum.Button.RetreatButton + "/RetreatHover"));
	}

	static InventorySlot Slot(Transform parent, string name, ItemType type, int forcedPosition)
	{
		var go = Kit.Path(parent, name);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		Kit.Text(go.transform, "Text", type.ToString());
		var slot = go.AddComponent<InventorySlot>();
		slot.itemType = type;
		slot.forcedSlotPosition = forcedPosition;
		slot.quantityTextPrefab = QuantityText();
		return slot;
	}

	// The quantity label a slot clones into itself.
	static GameObject QuantityText()
	{
		if (quantityText == null)
			quantityText = Engine.CreatePrefab("QuantityText", go =>
			{
				go.AddComponent<RectTransform>();
				Kit.Text(go.transform, "Text");
			});
		return quantityText;
	}
}
