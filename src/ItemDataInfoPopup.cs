/*
 * Shows a tooltip-style popup for four kinds of data: inventory items, journal clues, crafting
 * recipes and skill upgrades, each in its own child window placed relative to a given screen
 * position. For items, Show picks an above or below window, fills in name and description, then
 * calls the handler that Awake registered for the item's type. That handler adds cloned stat rows
 * through CreateItemStat and may reveal a key-binding hint through ShowHelperKey. Those helpers
 * write into targetWindow, so they only work after Show(ItemStats) has chosen it. Cloned rows are
 * destroyed at the start of the next item Show, and Awake must run first because it records the
 * start positions each overload restores before offsetting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ItemDataInfoPopup : MonoBehaviour 
{
	public GameObject aboveGo;
	public GameObject belowGo;
	public GameObject cluePopupGo;
	public GameObject craftingRecipeGo;
	public GameObject skillGo;
	/// <summary>
	/// Start local positions are captured once in Awake. Each Show overload resets its window to
	/// one of these before adding a screen-dependent offset, so offsets never pile up across
	/// repeated calls.
	/// </summary>
	private Vector3 aboveWindowStartLocalPosition;
	private Vector3 belowWindowStartLocalPosition;
	private Vector3 cluePopupStartLocalPosition;
	private Vector3 craftingRecipeStartLocalPosition;
	private Vector3 skillWindowStartLocalPosition;
	/// <summary>
	/// Set only by Show(ItemStats). CreateItemStat, ShowHelperKey and HideHelperKey all search
	/// under this window, so calling them before an item Show would fail on a null window.
	/// </summary>
	private GameObject targetWindow;
	/// <summary>
	/// Holds the stat rows cloned from the template "Stat" row, so the next item Show can destroy
	/// exactly those and leave the template in place.
	/// </summary>
	private List<GameObject> statsGos = new List<GameObject>();
	/// <summary>
	/// Maps each item type to the method that adds its type-specific rows. It is filled in Awake;
	/// types with no entry get only a name and description.
	/// </summary>
	private Dictionary<ItemType, Action<ItemStats>> statsPerItemType = new Dictionary<ItemType, Action<ItemStats>>();
	/// <summary>
	/// Remembered from the last item Show so ShowHelperKey can skip key hints for items the player
	/// does not hold.
	/// </summary>
	private bool isItemInPlayerInventory;

    public void Show(Vector3 position, ItemStats itemStats, bool isItemInPlayerInventory = false)
	{
		this.isItemInPlayerInventory = isItemInPlayerInventory;
		// Clears rows left from the previous item. The list is emptied right after, so a later
		// Show does not try to destroy the same objects again.
		statsGos.ForEach(x => Destroy(x));
		statsGos.Clear();
		gameObject.SetActive(true);
		transform.position = position;
		aboveGo.SetActive(false);
		belowGo.SetActive(false);
		cluePopupGo.SetActive(false);
		craftingRecipeGo.SetActive(false);
		skillGo.SetActive(false);
		// Both candidate windows go back to their start positions before one gets a horizontal
		// offset. Without this, each call would shift the chosen window further.
		aboveGo.transform.localPosition = aboveWindowStartLocalPosition;
		belowGo.transform.localPosition = belowWindowStartLocalPosition;
		// Converts the pixel position to 0–1 fractions of the screen, so the choices below do not
		// depend on resolution.
		var normalizedPosition = new Vector3(position.x/Screen.width, position.y/Screen.height, 0);
		// In the lower half (y below 0.5) the popup uses the window above the cursor, otherwise
		// the one below, which keeps it toward the screen's middle.
		targetWindow = normalizedPosition.y < 0.5 ? aboveGo : belowGo;
		// Lerp clamps its factor to 0–1 and slides the window from +180 at the left edge to −170
		// at the right edge. For example, x = 0.5 gives 180 + (−350 × 0.5) = +5.
		targetWindow.transform.position += Vector3.right * Mathf.Lerp(180, -170, normalizedPosition.x);

		// The hint is hidden on every item Show and only turned back on by a handler that calls
		// ShowHelperKey. A hint from an earlier item therefore never lingers on the next one.
		HideHelperKey();
		targetWindow.transform.FindChild("Background/Name").GetComponent<Text>().text= itemStats.myName;
		targetWindow.transform.FindChild("Background/Description").GetComponent<Text>().text= itemStats.description;

		// Item types without a registered handler skip straight to showing the window with just
		// name and description.
		if (statsPerItemType.ContainsKey(itemStats.itemType))
		{
			statsPerItemType[itemStats.itemType](itemStats);
		}

		// The window is activated only after all rows are built, so it appears fully filled in.
		targetWindow.SetActive(true);
	}

	public void Show (Vector3 position, JournalItemData journalItemData)
	{
		gameObject.SetActive(true);
		transform.position = position;
		aboveGo.SetActive(false);
		belowGo.SetActive(false);
		craftingRecipeGo.SetActive(false);
		skillGo.SetActive(false);
		// The clue popup returns to its start spot first. It then moves 300 units left when the
		// cursor is in the right half, so it opens toward the screen centre.
		cluePopupGo.transform.localPosition = cluePopupStartLocalPosition;
		var normalizedPosition = new Vector3(position.x/Screen.width, position.y/Screen.height, 0);
		if(normalizedPosition.x > 0.5f)
		{
			cluePopupGo.transform.position += Vector3.left * 300;
		}
		cluePopupGo.SetActive(true);
		
		cluePopupGo.transform.FindChild("Icon").GetComponent<Image>().sprite = journalItemData.clueStats.IconSprite;
		cluePopupGo.transform.FindChild("Name").GetComponent<Text>().text = journalItemData.clueStats.Name;
		var rarityText = cluePopupGo.transform.FindChild("Rarity").GetComponent<Text>();
		// The rarity enum name is shown in capitals and coloured by the game settings' colour for
		// that rarity.
		rarityText.text = $"{journalItemData.clueRarity.ToString().ToUpper()}";
		rarityText.color = Singleton<GameSettings>.instance.GetClueRarityColor(journalItemData.clueRarity);
		cluePopupGo.transform.FindChild("Rarity/Level").GetComponent<Text>().text = $"Level {Singleton<GameSettings>.instance.GetClueLevelFromMissionType(journalItemData.missionTypeClueIsFrom)}";
		// The literal "Sign" is appended after the clue type's enum name, with a space between.
		cluePopupGo.transform.FindChild("Type").GetComponent<Text>().text = $"{journalItemData.clueStats.ClueType.ToString()} {"Sign"}";
		cluePopupGo.transform.FindChild("Description").GetComponent<Text>().text = journalItemData.clueStats.Description;
		// The first $ starts the interpolation and the second is a literal dollar sign. The price
		// is SellValue times a rarity multiplier times a mission-type multiplier, floored. For
		// example, 100 × 1.5 × 1.2 = 180 gives "$180".
		cluePopupGo.transform.FindChild("Price").GetComponent<Text>().text = $"${Mathf.FloorToInt(journalItemData.clueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(journalItemData.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(journalItemData.missionTypeClueIsFrom))}";
	}

	public void Show (Vector3 position, CraftingRecipeStats craftingRecipe)
	{
		gameObject.SetActive(true);
		transform.position = position;
		aboveGo.SetActive(false);
		belowGo.SetActive(false);
		skillGo.SetActive(false);
		cluePopupGo.SetActive(false);
		// Uses the same placement rule as the clue popup: reset to the start position, then move
		// 300 left in the right half of the screen.
		craftingRecipeGo.transform.localPosition = craftingRecipeStartLocalPosition;
		var normalizedPosition = new Vector3(position.x/Screen.width, position.y/Screen.height, 0);
		if(normalizedPosition.x > 0.5f)
		{
			craftingRecipeGo.transform.position += Vector3.left * 300;
		}
		craftingRecipeGo.SetActive(true);
		
		craftingRecipeGo.transform.FindChild("Icon").GetComponent<Image>().sprite = craftingRecipe.icon;
		craftingRecipeGo.transform.FindChild("Name").GetComponent<Text>().text = craftingRecipe.name;
		craftingRecipeGo.transform.FindChild("Type").GetComponent<Text>().text = $"Crafting Recipe";
		craftingRecipeGo.transform.FindChild("Description").GetComponent<Text>().text = craftingRecipe.description;
	}

	public void Show (Vector3 position, SkillUpgradeStats skillUpgradeStats)
	{
		gameObject.SetActive(true);
		transform.position = position;
		aboveGo.SetActive(false);
		belowGo.SetActive(false);
		craftingRecipeGo.SetActive(false);
		cluePopupGo.SetActive(false);
		skillGo.transform.localPosition = skillWindowStartLocalPosition;
		var normalizedPosition = new Vector3(position.x/Screen.width, position.y/Screen.height, 0);
		// Slides linearly from +200 at the left edge to −200 at the right. For example, x = 0.25
		// gives 200 − 400 × 0.25 = +100.
		skillGo.transform.position += Vector3.right * Mathf.Lerp(200, -200, normalizedPosition.x);
		skillGo.SetActive(true);
		
		skillGo.transform.FindChild("Icon").GetComponent<Image>().sprite = skillUpgradeStats.icon;
		skillGo.transform.FindChild("Name").GetComponent<Text>().text = skillUpgradeStats.name;
		skillGo.transform.FindChild("Description").GetComponent<Text>().text = skillUpgradeStats.GetDescription();
	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// message must contain a {0} placeholder. The highlighted part is inserted in a white
	/// rich-text colour tag, so only the key name stands out.
	/// </summary>
	private void ShowHelperKey(string message, string highlightedMessage)
	{
		// Hints describe actions the player can take with the item, so they are shown only when
		// the popup was opened for an inventory item. Otherwise the hint stays hidden from Show's
		// earlier HideHelperKey call.
		if (!isItemInPlayerInventory)
		{
			return;
		}
		
		var keyHelperGo = targetWindow.transform.FindByName("KeyHelper").gameObject;
		keyHelperGo.SetActive(true);

		var keyHelperText = keyHelperGo.transform.FindChild("Name").GetComponent<Text>();
		keyHelperText.text = string.Format(message, "<color=white>" + highlightedMessage + "</color>");

		var keyHelperBgText = keyHelperGo.transform.FindChild("Bg").GetComponent<RectTransform>();
		// The backing image is resized to fit the text's preferred width plus 80 of padding. For
		// example, text 200 wide gives a background 280 wide, while its height is kept.
		keyHelperBgText.sizeDelta = new Vector2(keyHelperText.preferredWidth+ 80, keyHelperBgText.sizeDelta.y);
	}
	
	private void HideHelperKey()
	{
		var keyHelperGo = targetWindow.transform.FindByName("KeyHelper").gameObject;
		keyHelperGo.SetActive(false);
	}
	
	/// <summary>
	/// The default color is new Color(), which is transparent black (0,0,0,0). It works as a marker
	/// meaning "keep the template's colour", so a caller cannot ask for exactly that colour.
	/// </summary>
	private void CreateItemStat(string title, string value = "", Color color = new Color())
	{
		var statGo = targetWindow.transform.FindChild("Background/StatList/Stat").gameObject;
		// Each clone is placed under the template's parent, next to the template, and made active.
		// It is recorded in statsGos so the next item Show destroys it.
		var createdGo = Instantiate(statGo, statGo.transform.parent);
		createdGo.SetActive(true);
		statsGos.Add(createdGo);
		createdGo.transform.FindChild("Name").GetComponent<Text>().text = title;
		createdGo.transform.FindChild("Value").GetComponent<Text>().text = value;

		if (color != new Color())
		{
			createdGo.transform.FindChild("Name").GetComponent<Text>().color = color;
			createdGo.transform.FindChild("Value").GetComponent<Text>().color = color;
		}
	}
	
	private void ShowGunStats(ItemStats itemStats)
	{
		// The cast assumes the registered item types (Gun, Sidearm) always carry GunStats. Any
		// other runtime type would throw here.
		var gunStats = (GunStats)itemStats;
		
		CreateGunStats(gunStats);
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);

		// The same handler serves guns and sidearms, so the hint picks the matching equip key
		// binding by item type.
		if (itemStats.itemType == ItemType.Gun)
		{
			ShowHelperKey("[press '{0}' to equip]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Gun).ToPrettyString());
		}
		else if (itemStats.itemType == ItemType.Sidearm)
		{
			ShowHelperKey("[press '{0}' to equip]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Sidearm).ToPrettyString());
		}
	}
	
	private void ShowGunAttachmentStats(ItemStats itemStats)
	{
		var gunAttachmentStats = (GunAttachmentStats)itemStats;
		// Only the first buff of type WeaponryAttachment adds gun-style rows. Attachments without
		// one show just their buffs, weaknesses and requirements.
		if (gunAttachmentStats.buffs.Exists(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment))
		{
			var buff = gunAttachmentStats.buffs.First(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);
			CreateGunStats(buff.gunStats);
		}
		
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		// The shoot hint uses the ThirdFire binding and appears only for attachments that have a
		// weaponry attachment.
		if (itemStats.itemType == ItemType.GunAttachment && itemStats.HasWeaponryAttachment())
		{
			ShowHelperKey("[press '{0}' to shoot]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThirdFire).ToPrettyString());
		}
	}
	
	private void ShowBulletStats(ItemStats itemStats)
	{
		var bulletStats = (BulletStats)itemStats;
		
		// The first row is a header with no value: the ammo type's display name in capitals.
		CreateItemStat($"{bulletStats.itemType.ToPrettyBulletAmmoType()}".ToUpper());
		CreateItemStat($"BULLET TYPE", $"{Singleton<GameSettings>.instance.GetBulletTypeFullName(bulletStats)}");
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
	}
	
	private void ShowEmfStats(ItemStats itemStats)
	{
		var emfStats = (EmfStats)itemStats;
		
		CreateItemStat($"RANGE", emfStats.range.ToString());
		CreateItemStat($"RELIABILITY", emfStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		ShowHelperKey("[press '{0}' to toggle emf]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Emf).ToPrettyString());
	}
	
	private void ShowParabolicMicStats(ItemStats itemStats)
	{
		var parabolicStats = (ParabolicStats)itemStats;
		
		CreateItemStat($"RANGE", parabolicStats.range.ToString());
		CreateItemStat($"RELIABILITY", parabolicStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		ShowHelperKey("[press '{0}' to toggle parabolic mic]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ParabolicMic).ToPrettyString());
	}
	
	private void ShowThermalScannerStats(ItemStats itemStats)
	{
		var thermalStats = (ThermalStats)itemStats;
		CreateItemStat($"RANGE", thermalStats.range.ToString());
		CreateItemStat($"RELIABILITY", thermalStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		ShowHelperKey("[press '{0}' to toggle thermal scanner]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThermalScanner).ToPrettyString());
	}

	private void ShowTorchStats(ItemStats itemStats)
	{
		var torchStats = (TorchStats)itemStats;
		CreateItemStat($"TORCH RANGE", torchStats.flashlightRange.ToString());
		// The torch shows its flashlight range, while the blacklight rows reuse the shared range
		// and reliability fields.
		CreateItemStat($"BLACKLIGHT RANGE", torchStats.range.ToString());
		CreateItemStat($"BLACKLIGHT RELIABILITY", torchStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		ShowHelperKey("[press '{0}' to toggle blacklight]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Torch).ToPrettyString());
	}

	private void ShowTrapStats(ItemStats itemStats)
	{
		var trapStats = (TrapStats)itemStats;

		// An optional header naming the damage kind is added first. Other trap types go straight
		// to the numeric rows.
		if (trapStats.trapType == TrapType.EmpTrap)
		{
			CreateItemStat("(ELECTROMAGNETIC DAMAGE)");
		}
		else if (trapStats.trapType == TrapType.SpectralProjector)
		{
			CreateItemStat("(ULTRA-VIOLET DAMAGE)");
		}
		else if (trapStats.trapType == TrapType.GasCanister)
		{
			CreateItemStat("(EXPLOSIVE DAMAGE)");
		}

		CreateItemStat($"DAMAGE", $"{trapStats.damage}");
		CreateItemStat($"DURATION", trapStats.duration.ToString());
		CreateItemStat($"TRIGGER TYPE", trapStats.trapTriggerType.ToString());
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		ShowHelperKey("[press '{0}' to detonate remote traps]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.RemoteTrapDetonator).ToPrettyString());
	}

	private void ShowExtraGearStats(ItemStats itemStats)
	{
		// This checks the exact runtime type, so only objects whose type is exactly TrapStats take
		// the trap path. Everything else is cast to ExtraGearStats.
		if (itemStats.GetType() == typeof(TrapStats))
		{
			ShowTrapStats(itemStats);
		}
		else
		{
			var extraGearStats = (ExtraGearStats)itemStats;
			// Extra gear that is neither a grenade nor bait adds no rows, so its popup shows just
			// its name and description.
			if (extraGearStats.extraGearType == ExtraGearType.Grenade)
			{
				ShowGrenadeStats(extraGearStats);
			}
			else if (extraGearStats.extraGearType == ExtraGearType.Bait)
			{
				ShowBaitStats(extraGearStats);
			}
		}
	}
	
	/// <summary>
	/// Unlike most handlers, grenade and bait popups add no weakness-exploit section.
	/// </summary>
	private void ShowGrenadeStats(ExtraGearStats extraGearStats)
	{
		CreateItemStat("DAMAGE", $"{extraGearStats.grenadeDamage}");
		CreateItemStat("EXPLOSIVE FORCE", extraGearStats.grenadeDamageRadius.ToString());
		CreateItemStat("PIN DELAY", extraGearStats.grenadeExplosionDelay.ToString());
		CreateBuffItemStats(extraGearStats);
		CreateSkillRequirementStats(extraGearStats);
		ShowHelperKey("[once equipped, press '{0}' to throw]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThrowExtraGearItem).ToPrettyString());
	}
	
	private void ShowBaitStats(ExtraGearStats extraGearStats)
	{
		CreateItemStat($"(only works once per enemy)");
		CreateItemStat("ATTRACTION DURATION", extraGearStats.baitAliveDuration.ToString());
		CreateItemStat("ATTRACTION STRENGTH", extraGearStats.baitAttractionRadius.ToString());
		CreateItemStat("FEAST DURATION", extraGearStats.baitDisableDuration.ToString());
		CreateBuffItemStats(extraGearStats);
		CreateSkillRequirementStats(extraGearStats);
		ShowHelperKey("[once equipped, press '{0}' to throw]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThrowExtraGearItem).ToPrettyString());
	}

	private void ShowMedkitStats(ItemStats itemStats)
	{
		var medkitStats = (MedkitStats)itemStats;
		
		CreateItemStat($"(Reusable Item)");
		// Stimpacks show charges plus rows that depend on the stimpack kind. Other medkits show
		// heal speed and total healed instead.
		if (medkitStats.medkitType == MedkitType.Stimpack)
		{
			CreateItemStat("CHARGES", medkitStats.stimpackNumberUses.ToString());
			if (medkitStats.stimpackType == StimpackType.Normal)
			{
				CreateItemStat("HEAL %", medkitStats.stimpackHealPercentage.ToString());
				CreateItemStat("MAX HEALTH REDUCTION", medkitStats.stimpackMaxHealthPercentageReduction.ToString());
			}
			else if (medkitStats.stimpackType == StimpackType.VampiricSyringe)
			{
				CreateItemStat("DURATION", medkitStats.vampiricDuration.ToString());
				// The vampiric syringe reuses stimpackHealPercentage as its health cost, and its
				// incoming damage reduction is always shown as 100%.
				CreateItemStat("HEALTH COST", medkitStats.stimpackHealPercentage.ToString());
				CreateItemStat("DAMAGE BONUS", medkitStats.vampiricDamageBonus.ToString() + "%");
				CreateItemStat("INCOMING DAMAGE REDUCTION", "100%");
			}
		}
		else
		{
			CreateItemStat("HEAL SPEED", $"{medkitStats.percentageHealPerSecond} hp/sec");
			CreateItemStat("MAX HEALTH HEALED", medkitStats.totalPercentage.ToString());
		}
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);
		// The hint follows the same split as the rows: stimpacks use the inject binding, and other
		// medkits use a press-and-hold binding.
		if (medkitStats.medkitType == MedkitType.Stimpack)
		{
			ShowHelperKey("[press '{0}' to inject]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Stimpack).ToPrettyString());
		}
		else
		{
			ShowHelperKey("[press & hold '{0}' to use]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Medkit).ToPrettyString());
		}
	}
	
	private void CreateGunStats(GunStats gunStats)
	{
		CreateItemStat("GUN TYPE", gunStats.gunType.ToPrettyString());
		CreateItemStat("RANGE", gunStats.gunRange.ToDescription());
		// Damage is scaled by the global player gun damage multiplier and shown with two decimals.
		// For shotguns the pellet count is appended: damage 10, multiplier 1.25 and 8 pellets give
		// "Damage: 12.50x8".
		if (gunStats.gunType == GunType.Shotgun || gunStats.gunType == GunType.CombatShotgun)
		{
			CreateItemStat("DAMAGE", $"Damage: {gunStats.damage * Singleton<GameSettings>.instance.PlayerGunDamageMultiplier:0.00}x{gunStats.pelletsPerShot}");
		}
		else
		{
			CreateItemStat("DAMAGE", $"{gunStats.damage * Singleton<GameSettings>.instance.PlayerGunDamageMultiplier:0.00}");
		}
		// fireRate is treated as seconds between shots, so its reciprocal is shots per second,
		// padded to two digits. For example, 0.1 gives "10/s" and 0.25 gives "04/s".
		CreateItemStat("ROF", $"{1f/gunStats.fireRate:00}/s");
		CreateItemStat("RELOAD", $"{gunStats.reloadRate}s");
		CreateItemStat("AMMO TYPE", gunStats.gunAmmoItemType.ToPrettyBulletAmmoTypeName());
		CreateItemStat("CLIP SIZE", gunStats.clipSize.ToString());
		CreateItemStat("CAPACITY", gunStats.maxAmmo.ToString());
	}

	private void ShowGenericStats (ItemStats itemStats)
	{
		// The talisman gets an extra note row before its buffs.
		if (itemStats.IsEqualTo(ItemConfigs.so.magicalTalismanItem))
		{
			CreateItemStat($"(requires max health to equip talisman)");
		}
		
		CreateBuffItemStats(itemStats);
		CreatePossibleWeaknessExploits(itemStats);
		CreateSkillRequirementStats(itemStats);

		// The cast to HeadgearStats is made only after the item type is confirmed as Headgear, and
		// only goggles get the toggle hint.
		if (itemStats.itemType == ItemType.Headgear && ((HeadgearStats)itemStats).headgearType == HeadgearType.Goggles)
		{
			ShowHelperKey("[press '{0}' to toggle]", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ToggleHeadgearItem).ToPrettyString());
		}
	}

	/// <summary>
	/// The checks run top to bottom and the first matching bonus type decides the row. Positive
	/// values get a "+" prefix, negatives keep their own minus sign, and zero is shown unsigned.
	/// </summary>
	private void CreateBonusStatLine(BonusStat bonusStat, bool isPenalty = false, ItemStats itemStats = null)
	{
		if (bonusStat.bonusStatType == BonusStatType.WeaponryAttachment)
		{
			CreateItemStat($"Attachment: {bonusStat.gunStats.myName}");
		}
		else if (bonusStat.bonusStatType == BonusStatType.KelpieIceProtection)
		{
			// Ice and oil rows are each added only when that value is above zero, so this bonus
			// type can add zero, one or two rows.
			var value = bonusStat.damageReductionPercentage;
			if (value > 0f)
			{
				CreateItemStat($"ICE DAMAGE RESISTANCE", $"{(value > 0f ? "+" : string.Empty)}{value}");
			}
			value = bonusStat.slowReductionPercentage;
			if (value > 0f)
			{
				CreateItemStat($"OIL SLOW RESISTANCE", $"{(value > 0f ? "+" : string.Empty)}{value}");
			}
		}
		else if (bonusStat.bonusStatType == BonusStatType.SonicResistance)
		{
			CreateItemStat($"SONIC DAMAGE RESISTANCE", $"{(bonusStat.damageReductionPercentage > 0f ? "+" : string.Empty)}{bonusStat.damageReductionPercentage}");
			CreateItemStat($"SONIC CONCUSSION RESISTANCE", $"{(bonusStat.slowReductionPercentage > 0f ? "+" : string.Empty)}{bonusStat.slowReductionPercentage}");
		}
		else if (bonusStat.bonusStatType == BonusStatType.SonicResistance)
		{
			CreateItemStat($"RESISTANCE", $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}%");
		}
		else if (bonusStat.bonusStatType == BonusStatType.GasResistance)
		{
			CreateItemStat($"TOXIC GAS RESISTANCE", $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}");
		}
		else if (bonusStat.bonusStatType == BonusStatType.NightVision)
		{
			CreateItemStat($"INCREASED VISION", $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}");
		}
		else if (bonusStat.bonusStatType == BonusStatType.CriticalHit)
		{
			CreateItemStat($"CRITICAL CHANCE", $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}%");
		}
		else if (bonusStat.bonusStatType == BonusStatType.SuccessfulDodgeCounterAttack)
		{
			CreateItemStat($"ON DODGE COUNTER ATTACK FOR {bonusStat.value} DMG");
		}
		else if (bonusStat.bonusStatType == BonusStatType.SuccessfulDodgeHeal)
		{
			CreateItemStat($"ON DODGE HEAL {bonusStat.value} HP");
		}
		else if (bonusStat.bonusStatType == BonusStatType.RegenerateLifeOverTime)
		{
			CreateItemStat($"LIFE REGENERATION", $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}/s");
		}
		else if (bonusStat.bonusStatType == BonusStatType.Accuracy || bonusStat.bonusStatType == BonusStatType.ReloadRate || bonusStat.bonusStatType == BonusStatType.BonusDamage || bonusStat.bonusStatType == BonusStatType.SpecificMinionBonusDamage)
		{
			CreateItemStat(bonusStat.bonusStatType.ToPrettyString().ToUpper(), $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}%");
		}
		else if (bonusStat.bonusStatType == BonusStatType.TakeExtraDamage)
		{
			CreateItemStat($"TAKE {bonusStat.value}% EXTRA DAMAGE");
		}
		else if (bonusStat.bonusStatType == BonusStatType.FeedbackOnShot)
		{
			if (bonusStat.feedbackType == MeleeAttackPlayerFeedbackType.Throw)
			{
				CreateItemStat($"MASSIVE RECOIL ON SHOT");
			}
			else
			{
				CreateItemStat($"RECOIL ON SHOT");
			}
		}
		else if (bonusStat.bonusStatType == BonusStatType.ReloadRatePenalty)
		{
			// The penalty shown is the gap between the bonus value and the gun's reload rate, so
			// itemStats must be a GunStats. For example, value 3.5 with reloadRate 2 shows
			// "+1.5sec".
			var moddedValue = bonusStat.value - ((GunStats)itemStats).reloadRate;
			CreateItemStat($"{bonusStat.bonusStatType.ToPrettyString()}: +{moddedValue}sec");
		}
		else if (bonusStat.bonusStatType == BonusStatType.DisableDodge)
		{
			CreateItemStat($"CAN'T DODGE PENALTY");
		}
		else if (bonusStat.bonusStatType == BonusStatType.DisableSprint)
		{
			CreateItemStat($"CAN'T SPRINT PENALTY");
		}
		else if (bonusStat.bonusStatType == BonusStatType.MedkitHealSpeed)
		{
			CreateItemStat($"↳ HEAL SPEED PENALTY: {bonusStat.value}%");
		}
		else if(bonusStat.isPercentageBased)
		{
			// The fallback rows append " PENALTY" when isPenalty is set and upper-case the whole
			// title. Percentage-based bonuses get a "%" suffix on the value.
			CreateItemStat($"{bonusStat.bonusStatType.ToPrettyString()}{(!isPenalty ? string.Empty : " PENALTY")}".ToUpper(), $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}%");
		}
		else
		{
			CreateItemStat($"{bonusStat.bonusStatType.ToPrettyString()}{(!isPenalty ? string.Empty : " PENALTY")}".ToUpper(), $"{(bonusStat.value > 0f ? "+" : string.Empty)}{bonusStat.value}");
		}
	}
	
	/// <summary>
	/// Buffs are listed first, then debuffs, one or more rows per bonus. Both pass isPenalty as
	/// false.
	/// </summary>
	private void CreateBuffItemStats(ItemStats itemStats)
	{
		foreach (var bonusStat in itemStats.buffs)
		{
			CreateBonusStatLine(bonusStat);
		}
		foreach (var bonusStat in itemStats.debuffs)
		{
			CreateBonusStatLine(bonusStat);
		}
	}
	
	private void CreateSkillRequirementStats(ItemStats itemStats)
	{
		// The section appears only when the item has a skill requirement that the player has not
		// unlocked yet. It starts with an empty spacer row.
		if (itemStats.HasSkillRequirement() && !Singleton<GameDataController>.instance.IsSkillUnlocked(itemStats.requiredSkill))
		{
			CreateItemStat(string.Empty);
			
			// The two attachment skills are treated as alternatives. If either one is unlocked, no
			// requirement line is shown, though the debuffs below may still be listed.
			if (itemStats.requiredSkill == SkillUpgradeConfigs.so.rifleAttachment2Skill || itemStats.requiredSkill == SkillUpgradeConfigs.so.machineGunAttachment2Skill)
			{
				if(!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill) && !Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill))
				{
					CreateItemStat("Skill Requirement: " + SkillUpgradeConfigs.so.rifleAttachment2Skill.name + " OR " +  SkillUpgradeConfigs.so.machineGunAttachment2Skill.name);
				}
			}
			else
			{
				CreateItemStat("Skill Requirement: " + itemStats.requiredSkill.name);
			}
			
			// When HasSkillRequirementToUse is false, the requirement-related debuffs are listed
			// as penalties. itemStats is passed along so a ReloadRatePenalty row can read the
			// gun's reload rate.
			if (!itemStats.HasSkillRequirementToUse())
			{
				foreach (var debuff in itemStats.requiredSkillDebuffs)
				{
					CreateBonusStatLine(debuff, true, itemStats);
				}
			}
		}
	}

	private void CreatePossibleWeaknessExploits(ItemStats itemStats)
	{
		// Weakness exploits only exist during a mission, since they depend on the current boss.
		if (!MainMenuController.IsInMission())
		{
			return;
		}
		
		var isAvailable = false;

		// The first pass only decides whether any deciphered level, 1 through 3, lists this item
		// as a weakness, so the header rows are added once and only when needed.
		for (var level = 1; level <= 3; level++)
		{
			if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevel(level))
			{
				if (Singleton<GameController>.instance.currentBossEnemyStats.GetEveryWeaknessItemStats(level)
					.Exists(x => x.IsEqualTo(itemStats)))
				{

					isAvailable = true;
					break;
				}

			}
		}

		if (isAvailable)
		{
			CreateItemStat(string.Empty);
			CreateItemStat("Possible Weakness Exploits");
			// The second pass repeats the same level and weakness checks to output the bonuses in
			// level order. Only bonuses marked against the boss are shown, in green.
			for (var level = 1; level <= 3; level++)
			{
				if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevel(level))
				{
					if (Singleton<GameController>.instance.currentBossEnemyStats.GetEveryWeaknessItemStats(level)
						.Exists(x => x.IsEqualTo(itemStats)))
					{
						foreach (var bonusStat in Singleton<GameController>.instance.currentBossEnemyStats
							.GetWeaknessBonusStats(level, itemStats))
						{
							if (bonusStat.isAgainstBoss)
							{
								if (bonusStat.isPercentageBased)
								{
									// Bullets are phrased by damage type, e.g. "+25% UV damage".
									// Other items use the bonus type's display name, e.g.
									// "+<name>: 25%".
									if (itemStats.IsBulletItemType())
									{
										CreateItemStat("+" + bonusStat.value + "% " + GetBulletTypeString((BulletStats) itemStats) + " damage", 
											string.Empty, Color.green);
									}
									else
									{
										CreateItemStat("+" + bonusStat.bonusStatType.ToPrettyString() + ": " + bonusStat.value + "%", 
											string.Empty, Color.green);
									}
								}
								else
								{
									if (itemStats.IsBulletItemType())
									{
										CreateItemStat("+" + bonusStat.value + " " + GetBulletTypeString((BulletStats) itemStats) + " damage", 
											string.Empty, Color.green);
									}
									else
									{
										CreateItemStat("+" + bonusStat.bonusStatType.ToPrettyString() + ": " + bonusStat.value, 
											string.Empty, Color.green);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	private string GetBulletTypeString(BulletStats bulletStats)
	{
		// Two bullet types get short abbreviations, and every other type uses its enum name.
		if (bulletStats.bulletType == BulletType.AntiNightmare)
		{
			return "AN";
		}
		else if (bulletStats.bulletType == BulletType.UltraViolet)
		{
			return "UV";
		}

		return bulletStats.bulletType.ToString();
	}

    /// <summary>
    /// Unity calls Awake before this component is first used, so the handler map and start
    /// positions are ready before any Show. Dictionary.Add throws if a key is added twice, so each
    /// item type can appear only once here.
    /// </summary>
    private void Awake ()
    {
		statsPerItemType.Add(ItemType.Gun, ShowGunStats);
		statsPerItemType.Add(ItemType.Sidearm, ShowGunStats);
	    statsPerItemType.Add(ItemType.GunAttachment, ShowGunAttachmentStats);
	    statsPerItemType.Add(ItemType.GunSight, ShowGenericStats);
	    statsPerItemType.Add(ItemType.Headgear, ShowGenericStats);
	    statsPerItemType.Add(ItemType.Armour, ShowGenericStats);
	    statsPerItemType.Add(ItemType.Boots, ShowGenericStats);
	    statsPerItemType.Add(ItemType.Lense, ShowGenericStats);
	    statsPerItemType.Add(ItemType.ArmourAttachment, ShowGenericStats);
	    statsPerItemType.Add(ItemType.BootsAttachment, ShowGenericStats);
	    statsPerItemType.Add(ItemType.BossTrap, ShowTrapStats);
	    statsPerItemType.Add(ItemType.Countermeasure, ShowTrapStats);
	    statsPerItemType.Add(ItemType.ExtraGear, ShowExtraGearStats);
	    statsPerItemType.Add(ItemType.Medkit, ShowMedkitStats);
	    statsPerItemType.Add(ItemType.Stimpack, ShowMedkitStats);
	    statsPerItemType.Add(ItemType.Torch, ShowTorchStats);
	    statsPerItemType.Add(ItemType.Emf, ShowEmfStats);
	    statsPerItemType.Add(ItemType.Parabolic, ShowParabolicMicStats);
	    statsPerItemType.Add(ItemType.Thermal, ShowThermalScannerStats);
	    statsPerItemType.Add(ItemType.UtilityItem, ShowGenericStats);
	    statsPerItemType.Add(ItemType.NailGunAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.PocketHandgunAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.PistolAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.RevolverAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.SmgAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.CarbineAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.ShotgunAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.GrenadeLauncherAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.RocketLauncherAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.HighCaliberRifleAmmo, ShowBulletStats);
	    statsPerItemType.Add(ItemType.MinigunAmmo, ShowBulletStats);
	    // These are recorded after the scene has loaded but before any Show moves the windows,
	    // giving each overload a fixed base to reset to.
	    aboveWindowStartLocalPosition = aboveGo.transform.localPosition;
	    belowWindowStartLocalPosition = belowGo.transform.localPosition;
	    cluePopupStartLocalPosition = cluePopupGo.transform.localPosition;
	    craftingRecipeStartLocalPosition = craftingRecipeGo.transform.localPosition;
	    skillWindowStartLocalPosition = skillGo.transform.localPosition;
    }
}
