// GameSettings values a save and a mission read (the StartOnce scene's GameSettings held them): the slot
// each item type takes in the player's inventory, gravity, the height below which the house's inside is
// hidden, the start message per mission type and the screen damage effect. Only unset values are filled.
using System.Collections.Generic;
using UnityEngine;

public static class MissionSettings
{
	// Inventory slot per item type; the gun's ammo, attachments and sight, and the extra gear, have their own.
	static readonly ItemType[] SlotOrder =
	{
		ItemType.Gun, ItemType.Sidearm, ItemType.Torch, ItemType.Emf, ItemType.Thermal, ItemType.Parabolic,
		ItemType.Medkit, ItemType.Stimpack, ItemType.Armour, ItemType.Headgear, ItemType.Boots, ItemType.BossTrap,
		ItemType.Countermeasure, ItemType.Lense, ItemType.ArmourAttachment, ItemType.BootsAttachment, ItemType.UtilityItem,
	};

	public static void Apply(GameSettings s)
	{
		if (s.PlayerInventorySlotPositions == null || s.PlayerInventorySlotPositions.Count == 0)
		{
			s.PlayerInventorySlotPositions = new List<InventoryItemTypeSlotPosition>();
			for (int i = 0; i < SlotOrder.Length; i++)
				s.PlayerInventorySlotPositions.Add(new InventoryItemTypeSlotPosition { itemType = SlotOrder[i], slotPosition = i + 1 });
			int next = SlotOrder.Length + 1;
			s.PlayerInventoryGunBulletSlotPosition = next++;
			s.PlayerInventoryGunAttachmentSlotPosition = next++;
			s.PlayerInventoryGunSightSlotPosition = next++;
			s.PlayerInventoryGunAttachmentBulletSlotPosition = next++;
			s.PlayerInventorySidearmBulletSlotPosition = next++;
			s.PlayerInventorySidearmAttachmentSlotPosition = next++;
			s.PlayerInventorySidearmAttachmentBulletSlotPosition = next++;
			s.PlayerInventoryExtraGear1SlotPosition = next++;
			s.PlayerInventoryExtraGear2SlotPosition = next++;
		}
		if (s.startGameMessages == null || s.startGameMessages.Count == 0)
		{
			s.startGameMessages = new List<StartGameMessageHandler>();
			foreach (MissionType type in System.Enum.GetValues(typeof(MissionType)))
				s.startGameMessages.Add(new StartGameMessageHandler
				{
					missionType = type,
					adjectivesBeforeLocation = new List<string> { "Eerie", "Quiet", "Gloomy" },
					flavorText = type.ToString().ToUpper() + " JOB",
				});
		}
		if (s.Gravity == 0f)
			s.Gravity = -9.81f;
		if (s.PlayerYToHideAllInside == 0f)
			s.PlayerYToHideAllInside = -2f;
		if (s.ScreenDamageMaxDamageAlpha == 0f)
		{
			s.ScreenDamageAlphaRange = new FloatRange(0f, 0.8f);
			s.ScreenDamageMaxDamageAlpha = 0.5f;
			s.ScreenDamageDelayTillFade = 0.5f;
			s.ScreenDamageFadeDuration = 1f;
		}
	}
}
