// What the scenes held beyond what Kit.Fill and ScenePaths give, per class: children the code finds relative
// to other found objects or inside templates it clones, and serialized values (list entries, tuning numbers)
// that no data file holds. Numbers are few and taken from the code's own comments where it gives them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandIn;

public static class SceneParts
{
	// Child paths ("path" or "path:Component") under an object of that class.
	public static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
	{
		{ "SettingsMenuController", new[] { "saveChangesButton:CanvasGroup", "keyBindingItemPrefab/Name:Text",
			"keyBindingItemPrefab/ChangeButtonKey:Text", "keyBindingItemPrefab/ChangeButton:Button", "changeKeyBindingGo/Title:Text" } },
		{ "LoadingScreenWasKilledWakeUpSequence", new[] { "diedFadeImageAnimator:Image" } },
		{ "PostGameStatsController", new[] { "diedGo/diedItemGo:CanvasGroup", "diedGo/diedItemGo/Bg:Image",
			"diedGo/diedItemGo/Bg:UIRectTransformSizerBasedOnElement", "diedGo/diedItemGo/Text:Text" } },
		{ "RewardPopupController", new[] { "goldRewardGo/Bg/Text:Text", "expRewardGo/Bg/Text:Text", "item1RewardGo:Image", "item1RewardGo/Text:Text",
			"item2RewardGo:Image", "item2RewardGo/Text:Text" } },
		{ "JournalUIPanel", new[] { "EnemyDescription/WeaknessesLevel1:Text", "EnemyClasses/Poltergeists", "CantSummonGo:Text",
			"CritterDescriptions:JournalCritterDescriptionsController", "CluePages:JournalCluePagesController",
			"AllClueBonusStatsPopup:JournalAllClueBonusStatsPopup" } },
		{ "CutsceneController", new[] { "screenGo:Canvas" } },
		{ "CharacterCreationClassWindow", new[] { "skillPrefab:CharacterCreationItem", "skillPrefab/Icon:Image", "skillPrefab/Name:Text" } },
		{ "BlackMarketController", new[] { "tabTitlePrefab:Button", "tabTitlePrefab/Name:Text", "tabTitlePrefab/Selected" } },
		{ "BlackMarketPlayerTab", new[] { "playerItemsScrollRect/Grid:GridLayoutGroup" } },
		{ "BlackMarketItem", new[] { "selectedGo:Image" } },
		{ "BlackMarketItemStatsWindow", new[] { "statsPrefab/Bg", "statsPrefab/Name:Text", "statsPrefab/Value:Text" } },
		{ "BlackMarketTab", new[] { "Items:ScrollRect", "Items/Grid:GridLayoutGroup" } },
		{ "QuickMenuController", new[] { "screenGo:CanvasGroup" } },
		{ "SafeHousePlayerItems", new[] { "PlayerStats:PlayerStatsUIController" } },
		{ "PlayerStatsUIController", new[] { "showStatsButton/show", "showStatsButton/hide", "statHoverPopup/Bg" } },
		{ "JournalCluePagesController", new[] { "NextPage:Button", "PreviousPage:Button", "Pg1:JournalCluePageController",
			"Pg1/Clue1:JournalClueInformation", "Pg1/Clue2:JournalClueInformation", "Pg2:JournalCluePageController",
			"Pg2/Clue1:JournalClueInformation", "Pg2/Clue2:JournalClueInformation", "Pg3:JournalCluePageController",
			"Pg3/Clue1:JournalClueInformation", "Pg3/Clue2:JournalClueInformation" } },
		{ "SkillUpgradeTable", new[] { "investigationTabButton/Selected", "gunsTabButton/Selected", "survivalTabButton/Selected", "trapsTabButton/Selected" } },
		{ "SafeHouseController", new[] { "leftStorageTabButton/Title:Image", "leftStorageTabButton/Title:CanvasGroup", "leftStorageTabButton/Stikeout",
			"rightStorageTabButton/Title:Image", "rightStorageTabButton/Title:CanvasGroup", "rightStorageTabButton/Stikeout",
			"trunkTabButton/Title:Image", "trunkTabButton/Title:CanvasGroup", "playerInventoryTabButton/Title:Image",
			"playerInventoryTabButton/Title:CanvasGroup" } },
		{ "JobSelectionMissionInfo", new[] { "rewardItemPrefab:JobSelectionMissionInfoRewardInfo", "rewardItemPrefab/Title:Text",
			"rewardItemPrefab/Value:Text", "fullCompletionRewardItem/Title:Text", "fullCompletionRewardItem/Value:Text",
			"startButtonDisabledMessageGo/Bg/Message:Text" } },
		{ "JobSelectionLocationController", new[] { "barLocationGo:Button", "safehouseLocationGo:Button", "blackMarketLocationGo:Button" } },
		{ "SafeHouseStorageItems", new[] { "weaponryTabButton/Selected", "miscTabButton/Selected", "clueTabButton/Selected",
			"weaponryScrollviewGo:ScrollRect", "weaponryScrollviewGo/Grid:GridLayoutGroup", "miscScrollviewGo:ScrollRect",
			"miscScrollviewGo/Grid:GridLayoutGroup", "cluesScrollviewGo:ScrollRect", "cluesScrollviewGo/Grid:GridLayoutGroup" } },
		{ "SafeHouseTrunkItems", new[] { "Guns/Grid:GridLayoutGroup", "Traps/Grid:GridLayoutGroup", "Misc/Grid:GridLayoutGroup",
			"AmmoAttachments/Grid:GridLayoutGroup" } },
		{ "ItemDataUiSlot", new[] { "quantityTextPrefab:Text" } },
		{ "BarBlackjackController", new[] { "playerCardPrefab:Image", "enemyCardPrefab:Image", "playerMoneyPrefab:Image",
			"enemyMoneyPrefab:Image", "gamblingSkillActivatedCanvasGroup/Text:Text" } },
		{ "BlueprintShopBlueprintStatsWindow", new[] { "buySchematicButton:Text" } },
		{ "JournalEnemyPageWeaknesses", new[] { "weaknessesLevel2Go/lvl2Title/latin:Text", "weaknessesLevel3Go/lvl3Title/latin:Text" } },
		{ "ItemDataInfoPopup", new[] { "aboveGo/Background/Name:Text", "aboveGo/Background/Description:Text",
			"aboveGo/Background/StatList/Stat/Name:Text", "aboveGo/Background/StatList/Stat/Value:Text", "aboveGo/KeyHelper/Name:Text",
			"aboveGo/KeyHelper/Bg", "belowGo/Background/Name:Text", "belowGo/Background/Description:Text",
			"belowGo/Background/StatList/Stat/Name:Text", "belowGo/Background/StatList/Stat/Value:Text", "belowGo/KeyHelper/Name:Text",
			"belowGo/KeyHelper/Bg", "cluePopupGo/Icon:Image", "cluePopupGo/Name:Text", "cluePopupGo/Rarity:Text",
			"cluePopupGo/Rarity/Level:Text", "cluePopupGo/Type:Text", "cluePopupGo/Description:Text", "cluePopupGo/Price:Text",
			"craftingRecipeGo/Icon:Image", "craftingRecipeGo/Name:Text", "craftingRecipeGo/Type:Text", "craftingRecipeGo/Description:Text",
			"skillGo/Icon:Image", "skillGo/Name:Text", "skillGo/Description:Text" } },
		{ "CraftingTableIngredientUiSlot", new[] { "Name:Text", "Slot:ItemDataUiSlot" } },
		{ "CraftingRecipeUiSlot", new[] { "Name:Text", "Icon:Image" } },
		{ "SafeHouseCraftingTable", new[] { "craftButton:Text", "recipesScrollRect/Grid:GridLayoutGroup", "Ingredients/Grid:GridLayoutGroup" } },
	};

	// Fields ("Class.field") that refer to a part of another controller, built before it.
	public static readonly Dictionary<string, Func<object>> References = new Dictionary<string, Func<object>>
	{
		{ "SafeHouseItemDragController.storageItems", () => SafeHouseOf().storageItemsWindow },
		{ "SafeHouseItemDragController.trunkItems", () => SafeHouseOf().trunkItemsWindow },
		{ "SafeHouseItemDragController.playerItems", () => SafeHouseOf().playerItemsWindow },
		{ "SafeHouseItemDragController.craftingTable", () => SafeHouseOf().craftingTable },
	};

	static SafeHouseController SafeHouseOf()
	{
		return UnityEngine.Object.FindObjectOfType<SafeHouseController>();
	}

	// Fields ("Class.field") whose object sits deeper than a direct child: the path of its parent under the class's object
	// (slot templates inside the grid their clones fill, an icon inside the item a drag moves).
	public static readonly Dictionary<string, string> Under = new Dictionary<string, string>
	{
		{ "SafeHouseStorageItems.weaponryItemSlotPrefab", "weaponryScrollviewGo/Grid" },
		{ "SafeHouseStorageItems.miscItemSlotPrefab", "miscScrollviewGo/Grid" },
		{ "SafeHouseStorageItems.clueSlotPrefab", "cluesScrollviewGo/Grid" },
		{ "SafeHouseTrunkItems.gunItemSlotPrefab", "Guns/Grid" },
		{ "SafeHouseTrunkItems.trapItemSlotPrefab", "Traps/Grid" },
		{ "SafeHouseTrunkItems.miscItemSlotPrefab", "Misc/Grid" },
		{ "SafeHouseTrunkItems.ammoAttachmentItemSlotPrefab", "AmmoAttachments/Grid" },
		{ "SafeHouseCraftingTable.craftingRecipeUiSlotPrefab", "recipesScrollRect/Grid" },
		{ "SafeHouseCraftingTable.ingredientSlotPrefab", "Ingredients/Grid" },
		{ "ItemDataUiSlot.iconImage", "itemGo" },
		{ "PostGameStatsController.diedItemGo", "diedGo" },
		// The summary's sections show and hide with its screen.
		{ "MissionSummaryController.statsSection", "screenGo" },
		{ "MissionSummaryController.expensesSection", "screenGo" },
		{ "MissionSummaryController.signsSection", "screenGo" },
		{ "MissionSummaryController.jobEarningsSection", "screenGo" },
		{ "SkillUpgradeTree.linkPrefab", "linksParentGo" },
		{ "BlueprintShopController.blueprintItemPrefab", "Blueprints/Grid" },
		{ "BlueprintShopController.playerClueItemPrefab", "Clues/Grid" },
		{ "BlueprintShopBlueprintStatsWindow.ingredientSlotPrefab", "requiredItemsContainerGo" },
		{ "JournalEnemyPageWeaknesses.lvl2Title", "weaknessesLevel2Go" },
		{ "JournalEnemyPageWeaknesses.lvl2Description", "weaknessesLevel2Go" },
		{ "JournalEnemyPageWeaknesses.lvl2WeaknessDisplayPrefab", "weaknessesLevel2Go" },
		{ "JournalEnemyPageWeaknesses.lvl3Title", "weaknessesLevel3Go" },
		{ "JournalEnemyPageWeaknesses.lvl3Description", "weaknessesLevel3Go" },
		{ "JournalEnemyPageWeaknesses.lvl3WeaknessDisplayPrefab", "weaknessesLevel3Go" },
		// The quick menu's buttons show with its screen.
		{ "QuickMenuController.journalMenuButton", "screenGo" },
		{ "QuickMenuController.inventoryMenuButton", "screenGo" },
		{ "QuickMenuController.skillsMenuButton", "screenGo" },
	};

	// Parts whose own object is the screen or window their Show turns on: hidden until shown.
	public static readonly HashSet<string> HiddenUntilShown = new HashSet<string>
	{
		"PauseMenuController", "ItemDataInfoPopup", "BlackMarketItemStatsWindow", "BlackMarketPlayerTab", "BlackMarketTab",
		"BlueprintShopBlueprintStatsWindow", "BlueprintShopClueStatsWindow", "BlueprintShopController", "RecycleSkillPopupController",
		"RewardPopupController", "SkillUpgradePopup", "JournalHoverItemPopup", "SafeHouseCraftingTable", "SafeHousePlayerItems",
		"SafeHouseStorageItems", "SafeHouseTrunkItems", "LoadingTipController", "SplashScreenController",
		"JournalCluePagesController", "JobSelectionMissionInfo", "QuestPopupController",
	};

	// GameObject fields ("Class.field") that are containers always shown with their screen (others start hidden).
	public static readonly HashSet<string> Shown = new HashSet<string>
	{
		"JobSelectionMissionInfo.cluesDetectedGo", "JobSelectionMissionInfo.fullCompletionRewardItem",
		// The blueprint window's ingredient rows, under the materials title it shows.
		"BlueprintShopBlueprintStatsWindow.requiredItemsContainerGo",
	};

	// Fields ("Class.field") holding a template the code clones, hidden in the scene (fields named *Prefab are too).
	public static readonly HashSet<string> Templates = new HashSet<string>
	{
		"PopupController.buttonItem",
	};

	// Prefabs the code loads from Resources, built once: path and the components the code gets from them.
	static readonly Dictionary<string, Type[]> ResourcePrefabs = new Dictionary<string, Type[]>
	{
		{ "Prefabs/UI/InventorySlotLockedBySkill", new[] { typeof(Image) } },
		{ "Prefabs/UI/ItemSkillRequirementImage", new[] { typeof(Image), typeof(ItemSkillRequirementImage) } },
		{ "Prefabs/UI/GenericHoverPopup", new[] { typeof(Text) } },
		{ "Prefabs/UI/UnlearnSkillButton", new[] { typeof(Image), typeof(Button), typeof(SkillUpgradeItemUnlearnButton) } },
	};

	// Prefabs saved hidden: their clones show when the code turns them on.
	static readonly HashSet<string> HiddenPrefabs = new HashSet<string> { "Prefabs/UI/UnlearnSkillButton" };

	public static void RegisterPrefabs()
	{
		foreach (var entry in ResourcePrefabs)
		{
			var name = entry.Key.Substring(entry.Key.LastIndexOf('/') + 1);
			Engine.RegisterResource(entry.Key, Engine.CreatePrefab(name, go =>
			{
				go.AddComponent<RectTransform>();
				foreach (var type in entry.Value)
					Kit.Fill(go.AddComponent(type));
				go.SetActive(!HiddenPrefabs.Contains(entry.Key));
			}));
		}
	}

	// Engine components on an object of that class that other classes get from it.
	public static readonly Dictionary<string, string[]> Own = new Dictionary<string, string[]>
	{
		{ "BlackMarketItem", new[] { "Button" } },
		{ "BlueprintShopBlueprintItem", new[] { "Button" } },
		{ "BlueprintShopPlayerClueItem", new[] { "Button" } },
	};

	// Serialized values, set once the fields are filled.
	static readonly Dictionary<string, Action<Component>> Values = new Dictionary<string, Action<Component>>
	{
		{ "SoundController", On<SoundController>(MixerGroups) },
		// The wake-up shows while the safehouse zooms in three times (1 s, 1 s, 0.75 s).
		{ "LoadingScreenWasKilledWakeUpSequence", On<LoadingScreenWasKilledWakeUpSequence>(c => c.hideAfterDuration = 3f) },
		// The died rows' timings, the example ShowDiedStats's comment gives: a row a second, each fading in 0.5 s, shown 2 s, fading out 0.5 s.
		{ "PostGameStatsController", On<PostGameStatsController>(c =>
		{
			c.itemAppearInterval = 1f;
			c.itemFadeInDuration = 0.5f;
			c.itemRemainDuration = 2f;
			c.itemFadeOutDuration = 0.5f;
		}) },
		{ "GameSettings", On<GameSettings>(Settings) },
		{ "CutsceneController", On<CutsceneController>(Cutscenes) },
		{ "BlackMarketController", On<BlackMarketController>(Store) },
		{ "SafeHouseController", On<SafeHouseController>(SafeHouse) },
		{ "SafeHousePlayerItems", On<SafeHousePlayerItems>(PlayerSlots) },
		{ "JournalUIPanel", On<JournalUIPanel>(JournalBookmarks) },
		{ "BarController", On<BarController>(Bar) },
		{ "BarBlackjackController", On<BarBlackjackController>(Blackjack) },
		{ "QuestController", On<QuestController>(Conversations.Phone) },
		// Lines type out and wait for Space or a click; a press while typing shows the whole line.
		{ "DialogueController", On<DialogueController>(c =>
		{
			c.waitForInput = true;
			c.skipOnInput = true;
		}) },
		// The stat row each item window clones, and the key hint it shows for items the player holds.
		{ "ItemDataInfoPopup", On<ItemDataInfoPopup>(c =>
		{
			foreach (var window in new[] { c.aboveGo, c.belowGo })
			{
				window.transform.Find("Background/StatList/Stat").gameObject.SetActive(false);
				window.transform.Find("KeyHelper").gameObject.SetActive(false);
			}
		}) },
		// The table's ingredient rows take the player's items; the blueprint shop's only show what a recipe needs.
		{ "SafeHouseCraftingTable", On<SafeHouseCraftingTable>(c =>
			c.ingredientSlotPrefab.GetComponentInChildren<ItemDataUiSlot>(true).itemLocation = PlayerInventoryItemLocation.CraftingRecipe) },
		// The code's comment gives 3 entries a page as its example.
		{ "JournalCritterDescriptionsController", On<JournalCritterDescriptionsController>(c => c.numEntriesPerPage = 3) },
		{ "SkillUpgradeTable", On<SkillUpgradeTable>(SkillTrees) },
		{ "JobSelectionMissionInfo", On<JobSelectionMissionInfo>(c => EachOf<InvestigationClueType>(type =>
			Kit.Add<JobSelectionMissionInfoClueIcons>(c.cluesDetectedGo.transform, type.ToString()).clueType = type)) },
		{ "SettingsMenuController", On<SettingsMenuController>(Settings) },
		{ "JobSelectionLocationController", On<JobSelectionLocationController>(JobBoard) },
		{ "JobSelectionMissionInfoRewardInfo", On<JobSelectionMissionInfoRewardInfo>(PlaySettings.RewardHelp) },
	};

	public static void SetValues(Component c)
	{
		Action<Component> set;
		for (var type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			if (Values.TryGetValue(type.Name, out set))
				set(c);
	}

	static void EachOf<E>(Action<E> act)
	{
		foreach (E value in Enum.GetValues(typeof(E)))
			act(value);
	}

	static Action<Component> On<T>(Action<T> set) where T : Component
	{
		return c => set((T)c);
	}

	// The player's inventory: a slot per kind of item it holds, numbered in the order of the equip key bindings
	// (gun 1, sidearm 2, EMF 3, parabolic 4, thermal 5, trap 6, extra gear 7 and 8, countermeasure 9), then the rest;
	// the ammo and attachment slots beside the guns come last.
	static readonly ItemType[] InventorySlotOrder =
	{
		ItemType.Gun, ItemType.Sidearm, ItemType.Emf, ItemType.Parabolic, ItemType.Thermal, ItemType.BossTrap,
		ItemType.ExtraGear, ItemType.ExtraGear, ItemType.Countermeasure, ItemType.Torch, ItemType.Medkit, ItemType.Stimpack,
		ItemType.Armour, ItemType.Headgear, ItemType.Boots, ItemType.Lense, ItemType.ArmourAttachment, ItemType.BootsAttachment,
		ItemType.UtilityItem, ItemType.Misc, ItemType.Ringer,
	};

	static void Settings(GameSettings c)
	{
		// Sign rarities from grey up to gold.
		var rarityColors = new[] { Color.grey, Color.white, Color.green, Color.cyan, Color.magenta, Color.yellow };
		EachOf<ClueRarity>(rarity => c.ClueRarityColors.Add(new ClueRarityColorContainer { rarity = rarity, color = rarityColors[(int)rarity % rarityColors.Length] }));
		EachOf<ClueType>(type => c.JournalItemSlotBgSprites.Add(new JournalItemSlotBgContainer { clueType = type, sprite = Kit.Asset<Sprite>("slot_" + type) }));
		int position = 0;
		foreach (var type in InventorySlotOrder)
		{
			position++;
			if (type != ItemType.ExtraGear)
				c.PlayerInventorySlotPositions.Add(new InventoryItemTypeSlotPosition { itemType = type, slotPosition = position });
		}
		c.PlayerInventoryExtraGear1SlotPosition = 7;
		c.PlayerInventoryExtraGear2SlotPosition = 8;
		c.PlayerInventoryGunBulletSlotPosition = ++position;
		c.PlayerInventoryGunAttachmentSlotPosition = ++position;
		c.PlayerInventoryGunSightSlotPosition = ++position;
		c.PlayerInventoryGunAttachmentBulletSlotPosition = ++position;
		c.PlayerInventorySidearmBulletSlotPosition = ++position;
		c.PlayerInventorySidearmAttachmentSlotPosition = ++position;
		c.PlayerInventorySidearmAttachmentBulletSlotPosition = ++position;
		PlaySettings.Apply(c);
	}

	// The skills of each tab's tree (Config/Shops/SkillUpgrades/Skill_<name>), each after the skill it needs ("Name<Needed").
	static readonly Dictionary<UpgradeTreeTabType, string[]> SkillTreeItems = new Dictionary<UpgradeTreeTabType, string[]>
	{
		{ UpgradeTreeTabType.Investigation, new[] { "FieldKit", "Deduction1<FieldKit", "Deduction2<Deduction1", "Deduction3<Deduction2",
			"AudioInvestigation1<FieldKit", "VisualInvestigation1<FieldKit", "TreasureHunter<VisualInvestigation1", "RecycleSigns", "Counterfeit<RecycleSigns" } },
		{ UpgradeTreeTabType.Guns, new[] { "Sidearms", "GunAttachments1<Sidearms", "MachineGunAttachments2<GunAttachments1",
			"RifleAttachments2<GunAttachments1", "GrenadeLauncherDamage<RifleAttachments2" } },
		{ UpgradeTreeTabType.Survival, new[] { "FieldMedic", "HeavyArmor", "HeavyArmorTraining<HeavyArmor", "Gambling" } },
		{ UpgradeTreeTabType.Traps, new[] { "Utilities1", "Utilities2<Utilities1" } },
	};

	// A tree per tab, its skills a row apart by how many skills lead to them.
	static void SkillTrees(SkillUpgradeTable c)
	{
		EachOf<UpgradeTreeTabType>(type =>
		{
			var tree = Kit.Add<SkillUpgradeTree>(c.screenGo.transform, "Trees/" + type);
			tree.upgradeTreeTabType = type;
			c.upgradeTrees.Add(tree);
			var items = new Dictionary<string, SkillUpgradeItem>();
			int column = 0;
			foreach (var entry in SkillTreeItems[type])
			{
				var parts = entry.Split('<');
				var item = Kit.Add<SkillUpgradeItem>(tree.transform, "Skills/" + parts[0]);
				item.skillUpgradeStats = Resources.Load<SkillUpgradeStats>("Config/Shops/SkillUpgrades/Skill_" + parts[0]);
				int row = 0;
				for (var needed = parts; needed.Length > 1; needed = Array.Find(SkillTreeItems[type], e => e.Split('<')[0] == needed[1]).Split('<'))
					row++;
				if (parts.Length > 1)
					item.requiredSkillUpgrades.Add(items[parts[1]]);
				item.transform.localPosition = new Vector3(column++ * 150f, row * -150f, 0f);
				items[parts[0]] = item;
			}
		});
	}

	// The journal's bookmarks: a tab per enemy family, the critters tab, and a page per boss that has stats
	// (Config/Enemies/Bosses), each labelled by its "Text".
	static readonly EnemyType[] JournalBosses = { EnemyType.Banshee, EnemyType.Kelpie, EnemyType.Shadow, EnemyType.Nightmare };

	static void JournalBookmarks(JournalUIPanel c)
	{
		EachOf<FamilyTraitAttribute>(type =>
			Kit.Button(c.transform, "BookmarksEnemyFamilies/" + type, "").gameObject.AddComponent<EnemyJournalFamilyInfo>().familyType = type);
		Kit.Button(c.transform, "BookmarksEnemyFamilies/Critters", "").gameObject.AddComponent<EnemyJournalCritterInfo>().familyType = FamilyTraitAttribute.Poltergeists;
		foreach (var type in JournalBosses)
			Kit.Button(c.transform, "BookmarksEnemyPages/" + type, "").gameObject.AddComponent<EnemyJournalInfo>().enemyType = type;
	}

	// The bar's hotspots by the NPC each opens; its conversations are in Conversations.
	static readonly (string field, BarHotspotType type)[] BarHotspots =
	{
		("hotspotBartender", BarHotspotType.Bartender), ("hotspotHunter", BarHotspotType.Hunter), ("hotspotResearcher", BarHotspotType.QuestGiver),
		("hotspotShadyDealer", BarHotspotType.ShadyBlueprintGuy), ("hotspotBouncer", BarHotspotType.Bouncer), ("hotspotGamblingHunter", BarHotspotType.GamblingHunter),
	};

	static void Bar(BarController c)
	{
		foreach (var (field, type) in BarHotspots)
			((BarHotspot)Kit.Get(c, field)).hotspotType = type;
		Conversations.Bar(c);
	}

	// The card table's timings, five card places a side, and a note sprite for each betting increment the configs use.
	static void Blackjack(BarBlackjackController c)
	{
		c.dealCardRate = 0.25f;
		c.cardMoveDuration = 0.2f;
		c.moneyAddDuration = 0.2f;
		c.moneyWinAddDuration = 0.2f;
		c.moneyWinDelayBetweenNotes = 0.05f;
		for (int i = 1; i <= 5; i++)
		{
			c.playerCardPositions.Add(Kit.Path(c.screenGo.transform, "PlayerCards/" + i));
			c.enemyCardPositions.Add(Kit.Path(c.screenGo.transform, "EnemyCards/" + i));
		}
		foreach (var limit in RpgDataConfigs.so.reputationBettingLimits)
			if (!c.moneySpriteContainers.Exists(x => x.cashValue == limit.bettingIncrement))
				c.moneySpriteContainers.Add(new BlackjackMoneySpriteContainer { cashValue = limit.bettingIncrement,
					moneySprites = new List<Sprite> { Kit.Asset<Sprite>("note_" + limit.bettingIncrement) } });
	}

	// The safehouse's hotspots, and its windows apart from each other on the screen (the storage window moves itself
	// between left and right), so a dragged item lands on the slot under the pointer.
	static void SafeHouse(SafeHouseController c)
	{
		EachOf<SafeHouseHotspotType>(type => Kit.Add<SafeHouseHotspot>(c.transform, "Screen/Hotspots/" + type).hotspotType = type);
		c.playerItemsWindow.transform.localPosition = new Vector3(-2000f, 0f, 0f);
		c.trunkItemsWindow.transform.localPosition = new Vector3(2000f, 0f, 0f);
		c.craftingTable.transform.localPosition = new Vector3(-2000f, 0f, 0f);
	}

	// The player's inventory window: a slot per kind of item, in the order of InventorySlotOrder, a slot apart, with the
	// ammo, attachment and sight slots each gun, sidearm and piece of gear shows beside it.
	static void PlayerSlots(SafeHousePlayerItems c)
	{
		var slots = new Dictionary<string, ItemDataUiSlot>();
		float x = 0f;
		ItemDataUiSlot Slot(string name, ItemType type, int forcedPosition = 0)
		{
			var slot = Kit.Add<ItemDataUiSlot>(c.transform, "Slots/" + name);
			slot.slotItemType = type;
			slot.itemLocation = PlayerInventoryItemLocation.Inventory;
			slot.forcedSlotPosition = forcedPosition;
			slot.transform.localPosition = new Vector3(x, 0f, 0f);
			x += 100f;
			slots[name] = slot;
			return slot;
		}
		var settings = UnityEngine.Object.FindObjectOfType<GameSettings>();
		int extraGear = 0;
		foreach (var type in InventorySlotOrder)
			if (type == ItemType.ExtraGear)
				Slot("ExtraGear" + (++extraGear), type, extraGear == 1 ? settings.PlayerInventoryExtraGear1SlotPosition : settings.PlayerInventoryExtraGear2SlotPosition);
			else
				Slot(type.ToString(), type);
		var gun = slots["Gun"];
		gun.bulletSlot = Slot("GunBullet", ItemType.PistolAmmo, settings.PlayerInventoryGunBulletSlotPosition);
		gun.attachmentSlot = Slot("GunAttachment", ItemType.GunAttachment, settings.PlayerInventoryGunAttachmentSlotPosition);
		gun.sightSlot = Slot("GunSight", ItemType.GunSight, settings.PlayerInventoryGunSightSlotPosition);
		gun.attachmentSlot.bulletSlot = Slot("GunAttachmentBullet", ItemType.GrenadeLauncherAmmo, settings.PlayerInventoryGunAttachmentBulletSlotPosition);
		var sidearm = slots["Sidearm"];
		sidearm.bulletSlot = Slot("SidearmBullet", ItemType.PistolAmmo, settings.PlayerInventorySidearmBulletSlotPosition);
		sidearm.attachmentSlot = Slot("SidearmAttachment", ItemType.GunAttachment, settings.PlayerInventorySidearmAttachmentSlotPosition);
		sidearm.attachmentSlot.bulletSlot = Slot("SidearmAttachmentBullet", ItemType.GrenadeLauncherAmmo, settings.PlayerInventorySidearmAttachmentBulletSlotPosition);
		slots["Headgear"].attachmentSlot = slots["Lense"];
		slots["Armour"].attachmentSlot = slots["ArmourAttachment"];
		slots["Boots"].attachmentSlot = slots["BootsAttachment"];
	}

	// The black market's hotspots, and the tabs each opens with the kinds of items they list, grouped as
	// BlackMarketStoreItemConfigs groups its stock (guns, gear, tools).
	static readonly ItemType[] Ammo =
	{
		ItemType.PistolAmmo, ItemType.RevolverAmmo, ItemType.SmgAmmo, ItemType.CarbineAmmo, ItemType.ShotgunAmmo,
		ItemType.RocketLauncherAmmo, ItemType.GrenadeLauncherAmmo, ItemType.FlameThrowerAmmo, ItemType.HighCaliberRifleAmmo,
		ItemType.MinigunAmmo, ItemType.NailGunAmmo, ItemType.PocketHandgunAmmo,
	};

	static readonly Dictionary<BlackMarketHotspotType, (string name, ItemType[] types)[]> StoreTabs = new Dictionary<BlackMarketHotspotType, (string, ItemType[])[]>
	{
		{ BlackMarketHotspotType.Guns, new[] { ("Guns", new[] { ItemType.Gun, ItemType.Sidearm }), ("Ammo", Ammo),
			("Attachments", new[] { ItemType.GunAttachment, ItemType.GunSight }) } },
		{ BlackMarketHotspotType.Gear, new[] { ("Gear", new[] { ItemType.Headgear, ItemType.Armour, ItemType.Boots }),
			("Attachments", new[] { ItemType.Lense, ItemType.ArmourAttachment, ItemType.BootsAttachment }) } },
		{ BlackMarketHotspotType.Gadgets, new[] { ("Gadgets", new[] { ItemType.Emf, ItemType.Thermal, ItemType.Parabolic, ItemType.Torch, ItemType.UtilityItem }),
			("Medical", new[] { ItemType.Medkit, ItemType.Stimpack }), ("Extra Gear", new[] { ItemType.ExtraGear }), ("Unlocks", new[] { ItemType.FakeItem }) } },
		{ BlackMarketHotspotType.TrapsBaits, new[] { ("Traps", new[] { ItemType.BossTrap, ItemType.Countermeasure, ItemType.Misc }) } },
	};

	static void Store(BlackMarketController c)
	{
		Conversations.Shopkeeper(c);
		EachOf<BlackMarketHotspotType>(type =>
			Kit.Add<BlackMarketHotspot>(c.transform, "Screen/Hotspots/" + type).hotspotType = type);
		foreach (var hotspot in StoreTabs)
		{
			var data = new BlackMarketHotspotData { hotspotType = hotspot.Key, tabsData = new List<BlackMarketTabData>() };
			foreach (var (name, types) in hotspot.Value)
			{
				var tab = Kit.Add<BlackMarketTab>(c.transform, "Screen/Tabs/" + hotspot.Key + "/" + name);
				tab.itemTypes = new List<ItemType>(types);
				tab.gameObject.SetActive(false);
				data.tabsData.Add(new BlackMarketTabData { name = name, tab = tab });
			}
			c.hotspotData.Add(data);
		}
	}

	// A cutscene prefab per CutsceneType; its pictures are not here, so it is held Escape to skip, or a click once it
	// shows its continue prompt.
	static void Cutscenes(CutsceneController c)
	{
		foreach (CutsceneType type in Enum.GetValues(typeof(CutsceneType)))
		{
			var prefab = Engine.CreatePrefab("Cutscene" + type, go =>
			{
				var cutscene = go.AddComponent<Cutscene>();
				cutscene.cutsceneType = type;
				cutscene.holdTimeForSkip = 1f;
				Kit.Fill(cutscene);
			});
			c.cutscenes.Add(new CutsceneContainer { cutsceneType = type, cutscenePrefab = prefab });
		}
	}

	// One mixer, a group per AudioMixerType; each exposes "<type>Volume".
	static void MixerGroups(SoundController c)
	{
		var mixer = Kit.Asset<AudioMixer>("Mixer");
		var groups = new List<AudioMixerGroupType>();
		foreach (AudioMixerType type in Enum.GetValues(typeof(AudioMixerType)))
		{
			var group = Kit.Asset<AudioMixerGroup>(type.ToString());
			group.audioMixer = mixer;
			groups.Add(new AudioMixerGroupType { audioMixerType = type, audioMixerGroup = group });
		}
		Kit.Set(c, "audioMixerGroupTypes", groups);
		Kit.Set(c, "maxDistance", 30f);
	}

	// A tab per SettingsTabTypes; the quality presets the dropdown lists, "Custom" at index 3 as the code expects.
	static void Settings(SettingsMenuController c)
	{
		var root = c.transform;
		foreach (SettingsTabTypes type in Enum.GetValues(typeof(SettingsTabTypes)))
		{
			var tab = new SettingsTabContainer { tabType = type };
			tab.tabButton = Kit.Button(root, "Tabs/" + type, type.ToString());
			tab.tabButtonSelectedGo = Kit.Path(tab.tabButton.transform, "Selected");
			tab.tabGo = Kit.Path(root, type + "Tab");
			c.tabs.Add(tab);
		}
		c.graphicsQualityPresets = new List<SettingsMenuController.GraphicsQualityPreset>
		{
			Preset(0, "Low", 0, 0, 0, 0, 0, 1),
			Preset(1, "Medium", 1, 1, 1, 1, 1, 2),
			Preset(2, "High", 1, 3, 2, 1, 3, 2),
			Preset(3, "Custom", 1, 3, 2, 1, 3, 2),
		};
	}

	static SettingsMenuController.GraphicsQualityPreset Preset(int index, string name, int texture, int aa, int shadow, int aniso, int postAA, int postRes)
	{
		return new SettingsMenuController.GraphicsQualityPreset
		{
			dropdownIndex = index, name = name,
			textureResolutionQualityType = (SettingsMenuController.TextureResolutionQualityType)texture,
			antiAliasingQualityType = (SettingsMenuController.AntiAliasingQualityType)aa,
			shadowResolutionQualityType = (SettingsMenuController.ShadowResolutionQualityType)shadow,
			anisotropicFilteringQualityType = (SettingsMenuController.AnisotropicFilteringQualityType)aniso,
			postEffectAAQualityType = (SettingsMenuController.PostEffectAAQualityType)postAA,
			postEffectResolutionQualityType = (SettingsMenuController.PostEffectResolutionQualityType)postRes,
		};
	}

	// The job board: the three quest offers and two offers of each random kind, all hidden until the
	// board shows them. Quest offers hold their mission as the scene did.
	static void JobBoard(JobSelectionLocationController c)
	{
		Offer(c, c.tutorial3Mission, JobSelectionMissionType.Tutorial3, "Config/Game/Missions/Mission_Tutorial3");
		Offer(c, c.clearHouseQuest6Mission, JobSelectionMissionType.ClearHouseQuest6, "Config/Game/Missions/QuestMissions/Mission_ClearHouseQuest6");
		Offer(c, c.findAllSignsQuest7Mission, JobSelectionMissionType.FindAllCluesQuest7, "Config/Game/Missions/QuestMissions/Mission_FindAllCluesQuest7");
		foreach (var type in new[] { JobSelectionMissionType.Scouting, JobSelectionMissionType.Infested, JobSelectionMissionType.Scouting2, JobSelectionMissionType.Hunting })
			for (int i = 1; i <= 2; i++)
				Offer(c, Kit.Add<JobSelectionMission>(c.transform, "Missions/" + type + "_" + i), type, null);
		c.jobFadeInterval = new FloatRange(20f, 40f);
		c.jobReappearInterval = new FloatRange(2f, 5f);
		c.minDurationForJobToStay = 30f;
		// The comment on PositionRandomlyAmoungstMissions gives (200, 100).
		c.missionUiDimensions = new Vector2(200f, 100f);
	}

	static void Offer(JobSelectionLocationController c, JobSelectionMission mission, JobSelectionMissionType type, string config)
	{
		mission.jobSelectionMissionType = type;
		if (config != null)
			mission.missionConfig = Resources.Load<MissionControllerConfig>(config);
		mission.gameObject.SetActive(false);
		c.missions.Add(mission);
	}
}
