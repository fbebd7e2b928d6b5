/*
 * Shows one player or bonus stat as a name and a value in child Text objects, and asks a
 * controller to show or hide a hover popup on pointer enter and exit. isPlayerStat picks which
 * enum names the row and which switch builds the value. Values come from the PlayerStats
 * singleton. Rows that depend on equipment read the equipped item during a mission and the saved
 * inventory otherwise. Text is set once on Start, and UpdateStats must be called again to refresh
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PlayerStatUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public bool isPlayerStat;
	public PlayerStatType playerStatType;
	public BonusStatType bonusStatType;

	public string descriptionText;
	public int descriptionLineCount;
	/// <summary>
	/// Looked up among the parents in Awake. The pointer handlers fall back to a scene-wide search
	/// when no parent had one.
	/// </summary>
	PlayerStatsUIController playerStatsController;
	
	public void OnPointerEnter(PointerEventData eventData) {
		if(playerStatsController == null) playerStatsController = FindObjectOfType<PlayerStatsUIController>();
		playerStatsController.ShowStatHoverPopup(this);
	}

	public void OnPointerExit(PointerEventData eventData) {
		if(playerStatsController == null) playerStatsController = FindObjectOfType<PlayerStatsUIController>();
		playerStatsController.HideStatHoverPopup();
	}

	void Awake() {
		playerStatsController = GetComponentInParent<PlayerStatsUIController>();
	}

	void Start() {
		this.UpdateStats();
    }

	public void UpdateStats() {
		// Needs children named exactly Name and Value, each with a Text component. If either is
		// missing, FindChild returns null and the GetComponent call throws.
		this.transform.FindChild("Name").GetComponent<Text>().text = (isPlayerStat)? playerStatType.ToPrettyString() : bonusStatType.ToPrettyString();
		this.transform.FindChild("Value").GetComponent<Text>().text = SetValue();
	}

	string SetValue() {
		
		if(isPlayerStat) {
			switch(playerStatType) {
				case PlayerStatType.Armour:
					
					float totalArmor = PlayerStats.instance.GetArmorTotal();
					float baseArmor = PlayerStats.instance.GetBaseStatValue(PlayerStatType.Armour);
					// itemArmor is the total minus the base, so base plus item gives back the
					// total.
					float itemArmor = totalArmor - baseArmor;
					// The percentage is one minus the damage multiplier. For example, a multiplier
					// of 0.8 shows 20.0% reduction.
					return string.Format("{0} ({1:0.0}% reduction)", (baseArmor + itemArmor), (1.0f - PlayerStats.instance.ArmourDamageReductionMultiplier())*100);

				case PlayerStatType.Stability:
					return string.Format("{0:0}", PlayerStats.instance.GetStability());

                case PlayerStatType.Health:
					// In a mission the row shows current over max, both rounded up, so 37.2 of 100
					// shows 38 / 100. Outside a mission it shows only the max.
					if(MainMenuController.IsInMission()) {
						return string.Format("{0} / {1}", Mathf.CeilToInt(PlayerStats.instance.GetCurrentHealth()), Mathf.CeilToInt(PlayerStats.instance.GetMaxHealth()));
					} else {
						return string.Format("{0}", Mathf.CeilToInt(PlayerStats.instance.GetMaxHealth()));
					}
				case PlayerStatType.Damage:
					GunStats gun = null;
					if(MainMenuController.IsInMission()) {
						InventoryItem gunItem = ItemDatabase.instance.GetPlayerItem(ItemType.Gun);
						// Falls back to the sidearm when no main gun is equipped. With neither,
						// gun stays null.
						if(gunItem == null) gunItem = ItemDatabase.instance.GetPlayerItem(ItemType.Sidearm);
						gun = gunItem == null ? null : (GunStats)gunItem.itemStats;
                    } else {
						List<ItemStats> playerItemStatsInInventory = GameDataController.instance.gameData.playerData.GetAllItemStats(PlayerInventoryItemLocation.Inventory);
						// Outside a mission, takes whichever gun or sidearm comes first in the
						// saved inventory list.
						gun = (GunStats)playerItemStatsInInventory.FirstOrNull(x => x.itemType == ItemType.Gun || x.itemType == ItemType.Sidearm);
                    }

                    // With no gun the row shows a bare 0, without the dps suffix.
                    if(gun == null) return string.Format("{0:0}", 0);
					return string.Format("{0:0} dps", gun.GetDps());
			}
		} else {
			switch(bonusStatType) {
				case BonusStatType.Stability:
					return string.Format("{0:0}", PlayerStats.instance.GetStability());
				case BonusStatType.DodgeWindow:
					ArmorStats armor = null;
					if(MainMenuController.IsInMission()) {
						InventoryItem armorItem = ItemDatabase.instance.GetPlayerItem(ItemType.Armour);
						armor = armorItem == null ? null : (ArmorStats)armorItem.itemStats;
					} else {
						List<ItemStats> playerItemStatsInInventory = GameDataController.instance.gameData.playerData.GetAllItemStats(PlayerInventoryItemLocation.Inventory);
						armor = (ArmorStats)playerItemStatsInInventory.FirstOrNull(x => x.itemType == ItemType.Armour);
					}

					// With no armor the dodge window shows 0, and GetDodgeWindowDuration is not
					// called.
					if(armor == null) return string.Format("{0:0}", 0);
					return string.Format("{0:0}", PlayerStats.instance.GetDodgeWindowDuration());
				// DodgeSpeed and every bonus type without its own case share this percentage
				// display. Placing default before the later cases does not change which case
				// matches.
				case BonusStatType.DodgeSpeed:
				default:
					return string.Format("{0:0}%", PlayerStats.instance.GetBonusStatPercentagesForStatsDisplay(bonusStatType));
				case BonusStatType.SonicResistance:
					if(PlayerStats.instance.HasSonicResistance()) {
						return string.Format("{0:0}%", PlayerStats.instance.GetSonicResistanceDamageReduction() * 100);
					} else {
						return string.Format("{0:0}%", 0);
					}
				case BonusStatType.Resistance:
					return string.Format("{0:0}%", PlayerStats.instance.GetTotalResistance());
				case BonusStatType.KelpieIceProtection:
					if(PlayerStats.instance.HasIceProtection()) {
						return string.Format("{0:0}%", PlayerStats.instance.GetIceProtectionDamageReduction() * 100);
					} else {
						return string.Format("{0:0}%", 0);
					}
				case BonusStatType.GasResistance:
					bool isWearingGasmask = false;
					if(MainMenuController.IsInMission()) {
						InventoryItem helmetItem = ItemDatabase.instance.GetPlayerItem(ItemType.Headgear);
						// The headgear's stats are cast to HeadgearStats before its type is
						// checked against Gasmask.
						isWearingGasmask = helmetItem != null && ((HeadgearStats)helmetItem.itemStats).headgearType == HeadgearType.Gasmask;
					} else {
						List<ItemStats> playerItemStatsInInventory = GameDataController.instance.gameData.playerData.GetAllItemStats(PlayerInventoryItemLocation.Inventory);
						isWearingGasmask = playerItemStatsInInventory.FirstOrNull(x => x.itemType == ItemType.Headgear && ((HeadgearStats)x).headgearType == HeadgearType.Gasmask) != null;
					}

					// Gas resistance is a fixed 50% when a gasmask is worn and 0% otherwise. It is
					// not read from PlayerStats.
					return string.Format("{0:0}%", isWearingGasmask ? 50 : 0);
				case BonusStatType.RegenerateLifeOverTime:
					return string.Format("{0} / sec", PlayerStats.instance.GetLifeRegenerationPerSecond());
				case BonusStatType.ExpGain:
					return string.Format("{0:0}", PlayerStats.instance.GetExpGainBonus());
				case BonusStatType.LootFind:
					return string.Format("{0:0}", PlayerStats.instance.GetLootFind());
			}
		}

		// Reached by any player stat type other than Armour, Stability, Health and Damage.
		return "0";
	}
}
