// GameSettings values a save and a mission read (the StartOnce scene's GameSettings held them): the slot
// each item type takes in the player's inventory, the journal item backgrounds, gravity, the height below which the house's inside is
// hidden, the start message per mission type, the screen damage effect and the journal's clue bonuses. Only unset values are filled.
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

	// The bonus a clue of each bonus kind gives once placed in the journal: for all minions, and for the deduced one.
	static readonly (JournalClueBonusStatType kind, BonusStatType general, BonusStatType specific, float value)[] ClueBonuses =
	{
		(JournalClueBonusStatType.Damage, BonusStatType.BonusDamage, BonusStatType.SpecificMinionBonusDamage, 5f),
		(JournalClueBonusStatType.Armor, BonusStatType.Armor, BonusStatType.SpecificMinionBonusArmor, 5f),
		(JournalClueBonusStatType.Evasion, BonusStatType.Evasion, BonusStatType.SpecificMinionBonusEvasion, 5f),
		(JournalClueBonusStatType.Loot, BonusStatType.LootFind, BonusStatType.LootFind, 5f),
		(JournalClueBonusStatType.Critical, BonusStatType.CriticalHit, BonusStatType.SpecificMinionBonusCriticalHit, 5f),
	};

	public static void Apply(GameSettings s)
	{
		if (s.JournalClueMinionBonusStats == null || s.JournalClueMinionBonusStats.Count == 0)
		{
			s.JournalClueMinionBonusStats = new List<JournalClueBonusStatContainer>();
			foreach (var (kind, general, specific, value) in ClueBonuses)
				s.JournalClueMinionBonusStats.Add(new JournalClueBonusStatContainer { clueBonusStatType = kind,
					generalBonusStat = new BonusStat { bonusStatType = general, value = value, isPercentageBased = true },
					specificBonusStat = new BonusStat { bonusStatType = specific, value = value * 2f, isPercentageBased = true },
					clueRarityExtraBonuses = new List<JournalClueBonusStatRarityEffectContainer>() });
		}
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
		// The journal item's background per clue type.
		if (s.JournalItemSlotBgSprites == null || s.JournalItemSlotBgSprites.Count == 0)
		{
			s.JournalItemSlotBgSprites = new List<JournalItemSlotBgContainer>();
			foreach (ClueType type in System.Enum.GetValues(typeof(ClueType)))
				s.JournalItemSlotBgSprites.Add(new JournalItemSlotBgContainer { clueType = type, sprite = Kit.Asset<Sprite>("journal_slot_" + type.ToString().ToLower()) });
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
