/*
 * Holds game-wide tuning values and lookup tables that are edited in the Unity inspector, on a
 * class derived from Singleton<GameSettings>. Small serializable classes pair an enum key, such as
 * mission type, clue rarity, item type or bullet type, with a value, and the lookup methods on
 * GameSettings search those lists by key. The lookups handle a missing key in different ways: some
 * return a fallback (zero chance, clue level 1, a default bullet name, an empty Color), some throw
 * UnityException, and some call First, which throws InvalidOperationException. Two noise methods
 * keep private timer state between calls, so their random amplitude changes only every one to
 * three seconds. The storage slot-limit methods read the current save data through
 * Singleton<GameDataController>.instance, so that data must be loaded before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A named preset of items for the player and for the trunk, kept in
/// GameSettings.Hack_WeaponsLoadouts under the Testing Hacks header.
/// </summary>
[Serializable]
public class Hack_WeaponsLoadout
{
	public string loadoutName;
	public List<InventoryItemConfig> playerItems;
	public List<InventoryItemConfig> trunkItems;
}

/// <summary>
/// A multiplier for one clue rarity, held in the clueRarityExtraBonuses list of
/// JournalClueBonusStatContainer.
/// </summary>
[Serializable]
public class JournalClueBonusStatRarityEffectContainer
{
	public ClueRarity clueRarity;
	public float multiplier;
}

/// <summary>
/// Pairs a journal clue bonus stat type with a general and a specific BonusStat, plus extras per
/// rarity. GameSettings keeps these in JournalClueMinionBonusStats.
/// </summary>
[Serializable]
public class JournalClueBonusStatContainer
{
	public JournalClueBonusStatType clueBonusStatType;
	public BonusStat generalBonusStat;
	public BonusStat specificBonusStat;
	public List<JournalClueBonusStatRarityEffectContainer> clueRarityExtraBonuses;
}

/// <summary>
/// Replacement display names for one item type, which take precedence over the names of the
/// BulletTypePrettyStrings entry that contains this override.
/// </summary>
[Serializable]
public class BulletTypePrettyStringsOverride
{
	public ItemType bulletItemType;
	public string fullName;
	public string abbreviation;
}

/// <summary>
/// Display names for one bullet type. The overrides list lets specific item types that share this
/// bullet type show different names.
/// </summary>
[Serializable]
public class BulletTypePrettyStrings
{
	public BulletType bulletType;
	public string fullName;
	public string abbreviation;

	public List<BulletTypePrettyStringsOverride> overrides;

	/// <summary>
	/// Matches only on item type, because the bullet type was already matched when this entry was
	/// selected.
	/// </summary>
	public bool HasOverride(BulletStats bulletStats)
	{
		return overrides.Exists(x => x.bulletItemType == bulletStats.itemType);
	}

	/// <summary>
	/// First throws InvalidOperationException when no override matches, so callers check
	/// HasOverride first, as both bullet-name lookups in GameSettings do. If several overrides
	/// share an item type, the earliest one in the list wins.
	/// </summary>
	public BulletTypePrettyStringsOverride GetOverride(BulletStats bulletStats)
	{
		return overrides.First(x => x.bulletItemType == bulletStats.itemType);
	}
}

[Serializable]
public class ClueRarityColorContainer
{
	public ClueRarity rarity;
	public Color color;
}

/// <summary>
/// Maps an item type to a fixed slot index in the player inventory. The
/// GetPlayerInventorySlotPosition methods search these entries.
/// </summary>
[Serializable]
public class InventoryItemTypeSlotPosition
{
	public ItemType itemType;
	public int slotPosition;
}

/// <summary>
/// Start-of-game text for one mission type: a list of adjectives and a flavor line.
/// </summary>
[Serializable]
public class StartGameMessageHandler
{
	public MissionType missionType;
	public List<string> adjectivesBeforeLocation;
    public string flavorText;
}

/// <summary>
/// A word and the text that replaces it, held in GameSettings.DialogueProfanityWords.
/// </summary>
[Serializable]
public class DialogueProfanityContainer
{
    public string profanity;
    public string replacement;
}

/// <summary>
/// Pack-spawn chance for one mission type. Read by GetSpiderlingSpawnPackChance.
/// </summary>
[Serializable]
public class EnemySpiderlingChanceForPackSpawn
{
    public MissionType missionType;
    public float chance;
}

/// <summary>
/// Clue level for one mission type. Read by GetClueLevelFromMissionType.
/// </summary>
[Serializable]
public class MissionTypeClueLevel
{
    public MissionType missionType;
    public int level;
}

public class GameSettings : Singleton<GameSettings>
{
	[Header("General")]
    public float Gravity;
    public bool ShowEnemyHealthValues;
	
	[Header("Player Character")]
	public List<Sprite> DarkSkinnedPortraitSprites;
	
	[Header("Dialogue")]
    public List<DialogueProfanityContainer> DialogueProfanityWords;

    [Header("Procedural")]
    public float PlayerYToHideAllInside;

	[Header("Mission Info")]
	public List<JobSelectionMissionRewardTypeInfo> JobTypeInfos;
	public List<StartGameMessageHandler> startGameMessages;

    [Header("Screen Damage Effect")]
    public FloatRange ScreenDamageAlphaRange;
    /// <summary>
    /// Range only limits the inspector slider. Values assigned from code are not clamped.
    /// </summary>
    [Range(0f, 1f)]
    public float ScreenDamageMaxDamageAlpha;
    public float ScreenDamageDelayTillFade;
    public float ScreenDamageFadeDuration;

	/// <summary>
	/// These two lists have no Header of their own, so the inspector shows them under Screen Damage
	/// Effect.
	/// </summary>
	public List<JournalItemSlotBgContainer> JournalItemSlotBgSprites;
	public List<ClueRarityColorContainer> ClueRarityColors;
	
    [Header("Journal Minion Deduction")]
	public List<EnemyMinionType> JournalMinionEnemyExcludeFromDeduction;
	public List<JournalClueBonusStatContainer> JournalClueMinionBonusStats;
	public List<FamilyClueHint> FamilyClueHints;
	public List<BehaviourClueHint> BehaviourClueHints;
	public List<IngestionClueHint> DietClueHints;

    [Header("Enemy Minions")]
    public List<EnemySpiderlingChanceForPackSpawn> SpiderlingPackSpawnChancePerMission;
	/// <summary>
	/// Field initializers only seed new components. Values serialized in the scene or prefab
	/// replace them, so changing a default here does not change existing objects.
	/// </summary>
	public float HidingDelay = 2f;
	public float DoorActivationDistance = 2f;
	public float DoorCloseDistance = 5f;
	public float NPCInteractionDistance = 2f;
	public float ItemCollectionDistance = 2f;
	public float PlayerVisionCone = 130f;
	public float RetreatDuration = 5f;
	public float EnemyKillboxHeight = -100f;
	public float VanEnemySafetyNetDistance;
    public List<EnemyMinionType> MinionEnemyFallThroughFloorCollider;
    public List<EnemyMinionTypeConstraints> enemyMinionConstraints;
    public bool DisableEnemiesOnBossSummon = true;
    public List<EnemyMinionType> enemyMinionsToKillPartOfMission;
    public List<EnemyMinionType> standaloneEnemyMinionsToKillPartOfMission;

	public List<MissionTypeClueLevel> MissionTypeClueLevels;

	[Header("Emf")]
	public FloatRange EmfPlayerOuterRange;
	public FloatRange EmfPlayerInnerRange;
	public FloatRange EmfCursorRange;
	public FloatRange EmfPitchRange;
	[Range(0f, 1f)]
    public float EmfStaticNoise;
    public FloatRange EmfStaticNoiseVariance;
    /// <summary>
    /// Current EMF noise amplitude and the Time.time at which it is next re-rolled. Both are
    /// written only by GetEmfStaticNoiseVariance.
    /// </summary>
    private float emfStaticNoiseVariance;
    private float emfStaticNoiseVarianceTimer;

	[Header("Thermal Scanner")]
	public FloatRange ThermalScannerHintRange;
	[Tooltip("This it the distance in viewport coordinates")]
    public FloatRange ThermalScannerNoiseDistance;
	[Tooltip("This it the offset from the center in viewport coordinates")]
	public Vector2 ThermalScannerViewportOffset;
	[Tooltip("When this is value of 1 it is a perfect square")]
    public float ThermalScannerWidthFactor;

	[Header("Parabolic Mic")]
	public FloatRange ParabolicMicHintRange;
	public FloatRange ParabolicMicPlayerRange;
	public FloatRange ParabolicMicCursorRange;
	public FloatRange ParabolicMicHintTimer;
	[Range(0f, 1f)]
    public float ParabolicStaticNoise;
    public FloatRange ParabolicStaticNoiseVariance;
    /// <summary>
    /// Parabolic mic counterparts of the EMF noise state, written only by
    /// GetParabolicStaticNoiseVariance.
    /// </summary>
    private float parabolicStaticNoiseVariance;
    private float parabolicStaticNoiseVarianceTimer;
    public Vector2 TrapDetonatorScreenArea;
    public FloatRange GunTracerOffset;
    public FloatRange GunTracerLineLength;
    public FloatRange BulletHoleScaleRange;
    public List<InventoryItemTypeSlotPosition> PlayerInventorySlotPositions;
    public int PlayerInventoryGunBulletSlotPosition;
    public int PlayerInventoryGunAttachmentSlotPosition;
    public int PlayerInventoryGunSightSlotPosition;
    public int PlayerInventoryGunAttachmentBulletSlotPosition;
    public int PlayerInventorySidearmBulletSlotPosition;
    public int PlayerInventorySidearmAttachmentSlotPosition;
    public int PlayerInventorySidearmAttachmentBulletSlotPosition;
    public int PlayerInventoryExtraGear1SlotPosition;
    public int PlayerInventoryExtraGear2SlotPosition;

	public float PlayerInCombatGracePeriod = 5f;
    public float ChanceToBeThrownThroughDoor = 1f;
    public float ChanceDoorShatterOnForceOpen = 0.5f;
	[Header("Combat")]
    public FloatRange PlayerDodgeInvulnerabilityWindow;
    public float CummulativeDamageIndicatorThreshold;
    public List<DoorBreachingStats> doorBreachingConfigs;
    public List<BulletTypePrettyStrings> bulletTypePrettyStrings;

	[Header("Bosses")]
	public MyAudioEventData BossMusic;
	[Range(0f, 1f)]
    [Tooltip("The dps relative to the players max health, when the player is outside while vsing a boss")]
    public float BossOutsideDpsPercentage;

	[Header("Misc")]
	public int BirdCountForMotherBird;

    [Header("Music/Sounds")]
    public bool RemoveDroneAmbienceForParabolic = true;
    public float DroneAmbienceParabolicLevel = -30f;

	[Header("Random Words")]
	public string WordForMinion = "Critter";

	[Header("Journal")]
	public float JournalClueAnalysisDuration = 3f;
	public int JournalMarkerWordsPerNote = 4;
	public float JournalMarkerHighlightMax = 200f;
	public float JournalMarkerHighlightMin = 50f;
	public int JournalMarkerMaxCharsPerLine = 15;
	public float JournalItemSlotDragDropDistance = 20f;
	public string JournalSummonButtonHoverText = "Unleash the hostile poltergeist to its true form, and fight it";
	public string JournalCantSummonButtonHoverText = "Unleash only possible in hunting grounds";

	[Header("Enemy Stats")]
	public float EnemyHealthMultiplier = 1f;
	public float EnemyDamageMultiplier = 1f;
	public float PlayerGunDamageMultiplier = 1f;
	public float EnemyHideMeshYThreshold = 1.8f;

	[Header("Clues")]
	public float LevelItemClueCollectionDelay = 0.5f;
	public float ClueCollectionDelay = 1f;
	public float ClueCollectionDistance = 2f;
	public float ClueHighlightMaxAngle = 30f;
	public float ClueHighlightVisionRadius = 4f;
	public float ClueHighlightMinDistance = 10f;
	public int ClueMaxCountPerRoom = 2;
	public int ClueMaxCountPerOutsideRoom = 1;

	[Header("Torch")]
	public float TorchIntensityWithoutTorch = 0.4f;

	/// <summary>
	/// No Header precedes these fields, so in the inspector they appear under Torch.
	/// </summary>
	public float ThermalScannerRecordingDuration = 1.5f;
	public float ThermalScannerNoiseMovementMin = 5f;
	public float ThermalScannerNoiseMovementSensitivity = 1.5f;
	public float ThermalScannerNoiseMovementDamping = 1f;

	public float ParabolicMicRecordingDuration = 1.5f;
	public float ParabolicMicSoundMultiplier = 1.5f;
	public float ParabolicMicRecordingDurationItemPickup = 1f;
	public float ParabolicMicItemCollectionDuration = 1f;

	[Header("Trap stats")]
	public float TrapCollectionDelay = 1f;
	public float TrapMaxPlacementDistance = 2f;
	public float TrapPlacementDelay = 2f;

	[Header("Weapons")]
	public float WeaponNotEffectiveDamage = 0.5f;
	public float WeaponEffectiveDamage = 2f;
	[Range(0f, 1f)]
    public float GunTracerSpawnChance = 0.6f;
    public float GunIndoorReverbRoomLevel = -780f;
    public float GunZeroAccuracySpread = 0.4f;

	[Header("Baits")]
	public float BaitMaxPlacementDistance = 2f;
	public float BaitPlacementDelay = 1f;

	[Header("Attack Waves")]
	public float AttackWaveCount = 3f;
	public float MinTimeBetweenAttackWaves = 3f;
	public float MaxTimeBetweenAttackWaves = 3f;
	public float AttackWaveRadarAlertThreshold = 0.8f;
	public float WardEnchantingTime = 10f;
	public float RemoveWardTime = 5f;

	[Header("Insanity")]
	public float InsanityDecreaseRate = 0.2f;
	public float InsanityOnConsussion = 0.2f;
	public float InsanityOnSawGhost = 0.2f;
	public float InsanityOnStartFurnitureThrow = 0.2f;
	public float InsanityOnFurnitureRaise = 0.2f;
	public float InsanityOnFurnitureHit = 0.2f;
	public float InsanityOnZombieSpawn = 0.2f;

	[Header("Inventory")]
	public float CarInventoryInteractionDistance = 4f;
	public float JammerTime = 3f;

	public int TrunkWeaponItemsMaxSlots = 6;
	public int TrunkTrapItemsMaxSlots = 4;
	public int TrunkMiscItemsMaxSlots = 24;
	public int TrunkAmmoAndAttachmentItemsMaxSlots = 70;
	public int StorageWeaponItemsMaxSlots = 36;
	public int StorageMiscItemsMaxSlots = 72;
	public int StorageClueItemsMaxSlots = 100;

	public float CombatDoorKickDistance = 2f;
	public float PlayerMovementSensitivity = 3f;
	public float PlayerMovementInputGravity = 2.5f;
	public bool PlayerMovementSnap = true;
	public float OutsideGroundYPosition = -1.925f;
    public bool showBurnStatusOnPlayer = true;
    public float statusHeightOnPlayer = 2.1f;
    public float doorBreachMinDistance = 2.5f;

	[Header("Testing Hacks")]
	public List<Hack_WeaponsLoadout> Hack_WeaponsLoadouts;
    
	/// <summary>
	/// When Time.time passes the timer, schedules the next re-roll 1 to 3 seconds ahead and picks a
	/// new amplitude from EmfStaticNoiseVariance. The result is sin(Time.time) times that
	/// amplitude, so it swings between plus and minus the amplitude with a period of about 6.28
	/// seconds. For example, an amplitude of 0.2 at Time.time 1.57 gives about 0.2. At Time.time 0
	/// the timer check fails, so the amplitude is still 0 and the method returns 0.
	/// </summary>
	public float GetEmfStaticNoiseVariance()
    {
		if (emfStaticNoiseVarianceTimer < Time.time)
        {
            emfStaticNoiseVarianceTimer = Time.time + UnityEngine.Random.Range(1f, 3f);
            emfStaticNoiseVariance = EmfStaticNoiseVariance.GetRandom(true);
        }
        return Mathf.Sin(Time.time) * emfStaticNoiseVariance;
    }

    /// <summary>
    /// Works the same way as GetEmfStaticNoiseVariance but keeps its own timer and amplitude, so
    /// the two noise sources re-roll independently.
    /// </summary>
    public float GetParabolicStaticNoiseVariance()
    {
        if (parabolicStaticNoiseVarianceTimer < Time.time)
        {
            parabolicStaticNoiseVarianceTimer = Time.time + UnityEngine.Random.Range(1f, 3f);
            parabolicStaticNoiseVariance = ParabolicStaticNoiseVariance.GetRandom(true);
        }
        return Mathf.Sin(Time.time) * parabolicStaticNoiseVariance;
    }

    /// <summary>
    /// A missing entry becomes a UnityException that names the gun type, so callers never get null
    /// back. Every gun type that can breach a door needs an entry in doorBreachingConfigs.
    /// </summary>
    public DoorBreachingStats GetDoorBreachingConfigForGun(GunType gunType)
    {
        var config = doorBreachingConfigs.FirstOrNull(x => x.gunType == gunType);
        if (config != null)
        {
            return config;
        }
        throw new UnityException("couldn't find door breaching config for gun type: " + gunType);
    }

    /// <summary>
    /// Looks up the entry for the bullet type, then lets an override for the exact item type take
    /// precedence. For example, if an entry exists for the bullet's type and one of its overrides
    /// matches bulletStats.itemType, that override's fullName is returned.
    /// </summary>
    public string GetBulletTypeFullName(BulletStats bulletStats)
    {
        var result = bulletTypePrettyStrings.FirstOrNull(x => x.bulletType == bulletStats.bulletType);
        if (result != null)
        {
			if (result.HasOverride(bulletStats))
			{
				return result.GetOverride(bulletStats).fullName;
			}
            return result.fullName;
        }
        return "Full Metal Jacket"; // default (will be more of an indicator to let me know i forgot to add string for setting type
    }

    /// <summary>
    /// Uses the same lookup and override precedence as GetBulletTypeFullName but returns
    /// abbreviations. Keep the two methods in step when changing the matching.
    /// </summary>
    public string GetBulletTypeAbbreviation(BulletStats bulletStats)
    {
		var result = bulletTypePrettyStrings.FirstOrNull(x => x.bulletType == bulletStats.bulletType);
        if (result != null)
        {
			if (result.HasOverride(bulletStats))
			{
				return result.GetOverride(bulletStats).abbreviation;
			}
            return result.abbreviation;
        }
        return "FMJ"; // default (will be more of an indicator to let me know i forgot to add string for setting type
    }

	/// <summary>
	/// Scans the list twice: once with Exists and once with First. An unlisted rarity yields new
	/// Color(), whose components are all zero, so it is transparent black.
	/// </summary>
	public Color GetClueRarityColor(ClueRarity rarity)
	{
		if (ClueRarityColors.Exists(x => x.rarity == rarity))
		{
			return ClueRarityColors.First(x => x.rarity == rarity).color;
		}
		return new Color();
	}

    /// <summary>
    /// Has no fallback: First throws InvalidOperationException when the item type is missing from
    /// PlayerInventorySlotPositions, unlike the overloads that take a slot.
    /// </summary>
    public int GetPlayerInventorySlotPositionFromItemType(ItemType itemType)
    {
		return this.PlayerInventorySlotPositions.First(x => x.itemType == itemType).slotPosition;
    }

    /// <summary>
    /// The item-type mapping wins. Only unmapped slots use their own forcedSlotPosition, which must
    /// be positive. For example, an unmapped type with forcedSlotPosition 3 returns 3, while 0
    /// throws.
    /// </summary>
    public int GetPlayerInventorySlotPositionFromSlot(ItemDataUiSlot itemDataUiSlot)
    {
		var slot = PlayerInventorySlotPositions.FirstOrNull(x => x.itemType == itemDataUiSlot.slotItemType);
		if (slot != null)
		{
            return slot.slotPosition;
		}
		if (itemDataUiSlot.forcedSlotPosition <= 0)
		{
			throw new UnityException("You forgot to set the forced slot position for the players inventory items");
		}
        return itemDataUiSlot.forcedSlotPosition;
    }

	/// <summary>
	/// Same rule as the ItemDataUiSlot overload, applied to an InventorySlot's itemType and
	/// forcedSlotPosition.
	/// </summary>
	public int GetPlayerInventorySlotPositionFromSlot(InventorySlot inventorySlot)
    {
		var slot = PlayerInventorySlotPositions.FirstOrNull(x => x.itemType == inventorySlot.itemType);
		if (slot != null)
		{
            return slot.slotPosition;
		}
		if (inventorySlot.forcedSlotPosition <= 0)
		{
			throw new UnityException("You forgot to set the forced slot position for the players inventory items");
		}
        return inventorySlot.forcedSlotPosition;
    }

	/// <summary>
	/// Counts Gun, Sidearm and BossTrap items in storage and returns the larger of the configured
	/// limit and that count plus 15. For example, with a limit of 36, 30 weapons give 45 and 10
	/// weapons give 36.
	/// </summary>
	public int GetStorageWeaponItemsMaxSlots()
    {
        int count = Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Storage).Where(x => x.itemStats.itemType == ItemType.Gun ||
			x.itemStats.itemType == ItemType.Sidearm || x.itemStats.itemType == ItemType.BossTrap).Count();
		return Mathf.Max(StorageWeaponItemsMaxSlots, count + 15); // allow for a extra column if needed
    }

    /// <summary>
    /// Counts exactly the storage items that GetStorageWeaponItemsMaxSlots excludes, so each
    /// storage item counts toward one of the two limits. For example, a limit of 72 with 60 items
    /// gives 75.
    /// </summary>
    public int GetStorageMiscItemsMaxSlots()
    {
        int count = Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Storage).Where(x => x.itemStats.itemType != ItemType.Gun &&
            x.itemStats.itemType != ItemType.Sidearm && !(x.itemStats.itemType == ItemType.BossTrap)).Count();
        return Mathf.Max(StorageMiscItemsMaxSlots, count + 15); // allow for a extra column if needed
    }

    /// <summary>
    /// Counts journalItems rather than items at the storage location, with the same minimum of the
    /// count plus 15.
    /// </summary>
    public int GetStorageClueItemsMaxSlots()
    {
        int count = Singleton<GameDataController>.instance.gameData.playerData.journalItems.Count;
		return Mathf.Max(StorageClueItemsMaxSlots, count + 15); // allow for a extra column if needed
    }
    
	/// <summary>
	/// A mission type that is not listed gets a chance of 0.
	/// </summary>
	public float GetSpiderlingSpawnPackChance(MissionType missionType)
	{
		var container = SpiderlingPackSpawnChancePerMission.FirstOrNull(x => x.missionType == missionType);
		return container != null ? container.chance : 0f;
    }

    /// <summary>
    /// A mission type that is not listed falls back to clue level 1, not 0.
    /// </summary>
    public int GetClueLevelFromMissionType(MissionType missionType)
    {
		var level = MissionTypeClueLevels.FirstOrNull(x => x.missionType == missionType);
		return level != null ? level.level : 1;
    }
}

/// <summary>
/// Spawn rules for one minion type: the types it may spawn alongside, its maximum count, and
/// whether it may activate during combat. GameSettings keeps these in enemyMinionConstraints.
/// </summary>
[Serializable]
public class EnemyMinionTypeConstraints
{
	public EnemyMinionType minionType;
	public List<EnemyMinionType> canSpawnWith;
	public int maxSpawnCount = 1;
    public bool canActivateDuringCombat = true;
}

/// <summary>
/// Ranges for how many of a minion type appear and in what pack sizes.
/// </summary>
[Serializable]
public class EnemyMinionSpawnCount
{
	public EnemyMinionType minionType;
	public IntRange count;
    public IntRange packSize;
    public int forcedMinCount; // if we need a minimum count of this type for a massive horde. Defaults to 0.
}

/// <summary>
/// Per-minion record for a mission. The constructor sets only the type, so hasKilled starts false.
/// </summary>
[Serializable]
public class EnemyMissionCompletionStats
{
	public EnemyMinionType enemyMinionType;
	public bool hasKilled;

	public EnemyMissionCompletionStats(EnemyMinionType enemyMinionType)
	{
		this.enemyMinionType = enemyMinionType;
	}
}
