// The mission scene's UI: the UIController canvas with a panel per PanelEnum, each a GameObject named as
// UIController looks panels up (type name minus "UIPanel"), holding the elements its <Panel>ElementEnum
// names (UIController keys them by panel, element kind and name); the EventSystem; and the screen effects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MissionUI
{
	// Panels shown from the start: the HUD (with the equipped item's readout), the clue-found panel (its popup stays hidden until a clue is found),
	// and the dev panel (its Start hides its GUI). The others are
	// shown by the code when needed.
	static readonly HashSet<PanelEnum> ShownOnStart = new HashSet<PanelEnum> { PanelEnum.Game, PanelEnum.GameStatic, PanelEnum.Radar, PanelEnum.Dev, PanelEnum.Clues,
		PanelEnum.EquipmentStats };

	// Parts of a panel hidden until the code shows them (windows, messages, health bars, templates it clones).
	static readonly Dictionary<PanelEnum, string[]> HiddenParts = new Dictionary<PanelEnum, string[]>
	{
		{ PanelEnum.Game, new[] { "Difficulty", "BigMessage", "CompletedMission", "CompletedMissionPrompt", "RetreatedMission",
			"RetreatCancelMessage", "StartGameMessage", "EnemyHealthbar", "BossHealthbar", "Indicators/Arrow", "Indicators/UiDamageNumber",
			"ThermalOverlay", "PlayerMessageBox" } },
		{ PanelEnum.Clues, new[] { "CluePopup" } },
		// The gadget readouts, shown while that gadget is in hand.
		{ PanelEnum.EquipmentStats, new[] { "StatsEMF", "StatsAudio" } },
		// The journal item template the tree clones; the tiers' selectors, shown once their tier is deciphered.
		{ PanelEnum.Journal, new[] { "TreeController/journalItemPrefab", "TreeController/IdentitySlots/Selector",
			"TreeController/WeaknessLevel2/Selector", "TreeController/WeaknessLevel3/Selector" } },
		// The stats window; the panel updates it when shown.
		{ PanelEnum.PlayerInventory, new[] { "PlayerStats" } },
		// The dot the dev panel shows in place of the crosshair.
		{ PanelEnum.Dev, new[] { "DotIcon (debug)" } },
	};

	// Element kinds of the *ElementEnum classes and the element and UI components they stand for.
	static readonly Dictionary<string, Type[]> Kinds = new Dictionary<string, Type[]>
	{
		{ "GameObject", new[] { typeof(UIElement) } },
		{ "Text", new[] { typeof(Text), typeof(UITextElement) } },
		{ "Image", new[] { typeof(Image), typeof(UIImageElement) } },
		{ "Button", new[] { typeof(Image), typeof(Button), typeof(UIButtonElement) } },
		{ "InputField", new[] { typeof(InputField), typeof(UIInputFieldElement) } },
	};

	// Children found relative to other found objects (paths and components), per panel.
	static readonly Dictionary<PanelEnum, string[]> Parts = new Dictionary<PanelEnum, string[]>
	{
		{ PanelEnum.Game, new[] { "Difficulty/EasyButton:Button", "Difficulty/MediumButton:Button", "Difficulty/HardButton:Button",
			"StartGameMessage:Text", "PlayerMessageBox/PlayerMessage:Text", "HealthBar:Image", "HealthBar:UiPlayerHealthRemoved", "HealthBar/PlayerHealthRemoved", "HealthBar/PlayerHealthFill",
			"InteractionTimer:TranslateFollowUI", "InteractionTimer/InteractionTimerPercentage", "ThermalOverlay:UiGadgetThermal",
			"ThermalOverlay:UiFollowMouse", "ThermalOverlay/RecordIndicator", "ThermalOverlay/RecordFlash", "Indicators/UiDamageNumber:Text",
			"Indicators/UiDamageNumber:TranslateFollowUI", "Indicators/Arrow:Image", "Indicators/Arrow:ArrowIndicatorUI",
			"Stats/MiscItems/Medkit/Icon:Image", "Stats/MiscItems/Medkit/Text:Text", "Stats/MiscItems/Stimpack/Icon:Image",
			"Stats/MiscItems/Stimpack/Text:Text", "Stats/MiscItems/Throwable/Icon:Image", "Stats/MiscItems/Throwable/Text:Text",
			"EnemyHealthbar:HealthBar", "BossHealthbar:HealthBar" } },
		{ PanelEnum.PlayerInventory, new[] { "PlayerStats:PlayerStatsUIController", "PlayerStats/showStatsButton/show",
			"PlayerStats/showStatsButton/hide", "PlayerStats/statHoverPopup/Bg/Text:Text" } },
		{ PanelEnum.Journal, new[] { "notes:JournalNotesController", "CluePages/NextPage:Button", "CluePages/PreviousPage:Button",
			"TreeController/MinionDeductions:JournalMinionEnemyDeductions", "CluePages/Pg1:JournalCluePageController",
			"CluePages/Pg2:JournalCluePageController", "CluePages/Pg3:JournalCluePageController", "Marker:UiFollowMouse",
			"EnemyDescription/WeaknessesLevel1:Text", "EnemyDescription/WeaknessesLevel1:JournalSelectableText", "HoverPopup:JournalHoverItemPopup",
			"HoverPopup/Info/Bonuses/BonusStats/General:Text", "HoverPopup/Info/Bonuses/BonusStats/Specific:Text",
			"TreeController/MinionDeductions/summoningSlotGo/Text:Text", "TreeController/MinionDeductions/identitySlotGo/Text:Text",
			"TreeController/MinionDeductions/weakness1SlotGo/Text:Text", "TreeController/MinionDeductions/weakness2SlotGo/Text:Text",
			"TreeController/MinionDeductions/summoningSlotGo/hoverGo/Text:Text", "TreeController/MinionDeductions/identitySlotGo/hoverGo/Text:Text",
			"TreeController/MinionDeductions/weakness1SlotGo/hoverGo/Text:Text", "TreeController/MinionDeductions/weakness2SlotGo/hoverGo/Text:Text",
			"EnemyWeaknesses:CanvasGroup", "EnemyWeaknesses/lvl2Title:Text", "EnemyWeaknesses/lvl2Title/latin:Text", "EnemyWeaknesses/lvl3Title:Text",
			"EnemyWeaknesses/lvl3Title/latin:Text", "TreeController/journalItemPrefab:UiDraggable" } },
		// The clue-found popup: a background and icons per gadget, shown one set at a time, and the name and type lines.
		{ PanelEnum.Clues, new[] { "CluePopup/composite/bg (torch):Image", "CluePopup/composite/icon_symbol (torch):Image",
			"CluePopup/composite/icon_blood (torch):Image", "CluePopup/composite/icon_item (torch):Image", "CluePopup/composite/bg (uv):Image",
			"CluePopup/composite/icon_symbol+blood (uv):Image", "CluePopup/composite/icon_item (uv):Image", "CluePopup/composite/bg (thermal):Image",
			"CluePopup/composite/icon_symbol+blood (thermal):Image", "CluePopup/composite/icon_item (thermal):Image", "CluePopup/name:Text",
			"CluePopup/type:Text" } },
		// The equipped item's readout: its icon, the quantity box, the gun's ammo (and its attachment's), the
		// quick slots list and the EMF gauge and microphone wave.
		{ PanelEnum.EquipmentStats, new[] { "EquippedItem:CanvasGroup", "EquippedItem:UiFadeOld", "EquippedItem/icon:Image",
			"StatsMisc/Quantity:Text", "StatsMisc/Quantity_left:Text", "StatsGun/Quantity:Text", "StatsGun/Quantity/Quantity_left:Text",
			"StatsGun/AmmoType:Text", "StatsGun/AmmoCount_pistol_full", "StatsGun/AmmoCount_pistol_empty", "StatsGun/Attachment/Quantity:Text",
			"StatsGun/Attachment/Quantity/Quantity_left:Text", "StatsGun/Attachment/AmmoType:Text", "StatsGun/Attachment/AmmoCount_pistol_full",
			"StatsGun/Attachment/AmmoCount_pistol_empty", "SlotsList:UiFadeOld", "StatsEMF:UiGadgetGauge", "StatsAudio:VectorObject2D",
			"StatsAudio:UiGadgetAudio" } },
		{ PanelEnum.GameStatic, new[] { "GadgetParabolicIcon:UiFollowMouse", "GadgetParabolicIcon/GadgetParabolicRecord" } },
		// The dev texts under what F9 shows and hides; the dot that replaces the crosshair.
		{ PanelEnum.Dev, new[] { "DevGUI/Timescale:Text", "DevGUI/Hotkeys:Text", "DevGUI/Descriptions:Text", "DotIcon (debug):Image" } },
	};

	public static void Build()
	{
		var ui = new GameObject("UI", typeof(RectTransform));
		var canvas = Kit.Path(ui.transform, "Main");
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>();
		canvas.tag = Tags.Canvas;
		foreach (PanelEnum panel in Enum.GetValues(typeof(PanelEnum)))
			Panel(canvas.transform, panel);

		var events = Kit.Add<EventSystem>(ui.transform, "EventSystem");
		events.tag = Tags.EventSystem;
		events.gameObject.AddComponent<StandaloneInputModule>();
		var controller = ui.AddComponent<UIController>();
		controller.eventSystemController = events;
		Kit.Fill(controller);
		// The popups, menus and tables it holds stay hidden until shown.
		Kit.HideScreens(controller, false);

		Kit.Fill(Kit.Root<ScreenDamageEffectController>("ScreenDamageEffect"));
		var warnings = Kit.Root<ScreenWarningController>("ScreenWarnings");
		Kit.Fill(warnings);
		((Image)Kit.Get(warnings, "ghastAttackImage")).gameObject.AddComponent<UiFadeSine>();
	}

	static void Panel(Transform canvas, PanelEnum name)
	{
		var type = typeof(UIPanel).Assembly.GetType(name + "UIPanel") ?? typeof(UIPanel);
		var go = Kit.Path(canvas, name.ToString());
		var panel = (UIPanel)go.AddComponent(type);
		panel.showOnStartup = ShownOnStart.Contains(name);
		string[] parts;
		if (Parts.TryGetValue(name, out parts))
			foreach (var part in parts)
				AddPart(go.transform, part);
		if (name == PanelEnum.PlayerInventory)
			MissionInventory.PlayerSlots(go.transform);
		if (name == PanelEnum.TrunkInventory)
			MissionInventory.TrunkSlots(go.transform);
		if (name == PanelEnum.EquipmentStats)
			QuickSlots(go.transform.Find("SlotsList"));
		if (name == PanelEnum.Journal)
			JournalSlots(go.transform.Find("TreeController"));
		Kit.Fill(panel);

		var elements = typeof(UIPanel).Assembly.GetType(name + "ElementEnum");
		if (elements != null)
			foreach (var kind in elements.GetNestedTypes())
				foreach (var value in Enum.GetNames(kind))
					Element(go.transform, value, Kinds[kind.Name]);
		if (name == PanelEnum.Game)
		{
			foreach (var bar in go.GetComponentsInChildren<HealthBar>(true))
				HealthBarTimings(bar);
			// The bar's lost-maximum part (a stimpack's cost) is the image beside its fill; the bar's own image masks it.
			var removed = go.GetComponentInChildren<UiPlayerHealthRemoved>(true);
			removed.removedHealthObj = removed.transform.Find("PlayerHealthRemoved").gameObject;
		}
		if (HiddenParts.TryGetValue(name, out parts))
			foreach (var part in parts)
				go.transform.Find(part).gameObject.SetActive(false);
	}

	// A quick slot per equip key, in key order: its selected and unselected looks and its hotkey label.
	static readonly (ItemType item, KeyBindingType key)[] QuickSlotKeys =
	{
		(ItemType.Gun, KeyBindingType.Gun), (ItemType.Sidearm, KeyBindingType.Sidearm), (ItemType.Emf, KeyBindingType.Emf),
		(ItemType.Parabolic, KeyBindingType.ParabolicMic), (ItemType.Thermal, KeyBindingType.ThermalScanner), (ItemType.BossTrap, KeyBindingType.BossTrap),
		(ItemType.ExtraGear, KeyBindingType.ExtraGear1), (ItemType.ExtraGear, KeyBindingType.ExtraGear2), (ItemType.Countermeasure, KeyBindingType.Coutermeasure),
	};

	static void QuickSlots(Transform list)
	{
		foreach (var (item, key) in QuickSlotKeys)
		{
			var slot = Kit.Path(list, key.ToString()).transform;
			// The parts come first: the slot finds them when it wakes.
			foreach (var look in new[] { "Selected", "NotSelected" })
			{
				Kit.Add<Image>(slot, look + "/Icon");
				Kit.Text(slot, look + "/ItemName");
			}
			Kit.Text(slot, "hotkey");
			var quickSlot = slot.gameObject.AddComponent<QuickSlotUI>();
			Kit.Set(quickSlot, "itemType", item);
			Kit.Set(quickSlot, "keyBindingType", key);
			Kit.Set(quickSlot, "defaultSlotName", item.ToString());
			Kit.Set(quickSlot, "defaultIconSprite", Kit.Asset<Sprite>("quickslot_" + item.ToString().ToLower()));
			Kit.Set(quickSlot, "defaultIconSelectedSprite", Kit.Asset<Sprite>("quickslot_" + item.ToString().ToLower() + "_selected"));
		}
	}

	// The deduction tree's slots clues are dropped into: the summoning tier, then the identity and the two
	// weakness tiers, each under the part the tree shows with it. Slots for clues are clue slots (their options
	// pick the trait); the tree casts every clue-type slot to one.
	static readonly (string path, JournalItemDeductionType deduction)[] JournalSlotLayout =
	{
		("SummonSlots/Slot1", JournalItemDeductionType.Summon),
		("SummonSlots/Slot2", JournalItemDeductionType.Summon),
		("IdentitySlots/Slot1", JournalItemDeductionType.Identity),
		("WeaknessLevel2/Slot1", JournalItemDeductionType.Weakness1),
		("WeaknessLevel3/Slot1", JournalItemDeductionType.Weakness2),
	};

	static void JournalSlots(Transform tree)
	{
		float x = 0f;
		foreach (var (path, deduction) in JournalSlotLayout)
		{
			var go = Kit.Path(tree, path);
			// Each slot at its own place on the page, farther apart than a drop reaches.
			x += 100f;
			go.transform.position = new Vector3(x, 300f, 0f);
			go.AddComponent<Image>();
			go.AddComponent<Button>();
			foreach (var part in new[] { "GlowImage", "Icon", "Image" })
				Kit.Add<Image>(go.transform, part);
			// The words a clue slot offers to decipher its clue, one selector each, with its label and selected mark.
			for (int i = 1; i <= 6; i++)
			{
				var word = Kit.Path(go.transform, "Options/Words/Word" + i);
				word.AddComponent<Image>();
				word.AddComponent<Button>();
				Kit.Text(word.transform, "Text");
				Kit.Path(word.transform, "Selected").SetActive(false);
				word.AddComponent<JournalClueSelector>();
			}
			// Shown when the slot offers its words.
			go.transform.Find("Options").gameObject.SetActive(false);
			var bonuses = Kit.Add<JournalItemSlotBonusStatsController>(go.transform, "BonusStats");
			Kit.Fill(bonuses);
			// The bonus chooser the slot shows once its tier is analysed.
			var chooser = Kit.Add<JournalItemSlotBonusStatsButton>(bonuses.transform, "Selector");
			chooser.gameObject.AddComponent<Image>();
			Kit.Fill(chooser);
			chooser.gameObject.SetActive(false);
			var slot = go.AddComponent<JournalItemClueSlot>();
			slot.ClueType = ClueType.Clue;
			slot.DeductionType = deduction;
			Kit.Fill(slot);
			slot.slotSprites = new List<Sprite> { Kit.Asset<Sprite>("journal_slot_clue"), Kit.Asset<Sprite>("journal_slot_evidence"), Kit.Asset<Sprite>("journal_slot_item") };
		}
		// Each weakness tier's question mark, shown until it is deciphered; its mark while analysing; the weakness's symbol after.
		foreach (var tier in new[] { "WeaknessLevel2", "WeaknessLevel3" })
		{
			Kit.Text(tree, tier + "/question_mark", "?");
			Kit.Path(tree, tier + "/Analysing").SetActive(false);
			Kit.Add<Image>(tree, tier + "/Symbol").gameObject.SetActive(false);
		}
	}

	// An enemy's health bar: shown for two seconds after a hit, then fading out in a second; the yellow
	// part catches up with the red half a second after the hit.
	static void HealthBarTimings(HealthBar bar)
	{
		Kit.Set(bar, "barFadeDelay", 2f);
		Kit.Set(bar, "barFadeSpeed", 1f);
		Kit.Set(bar, "yellowBarDrainDelay", 0.5f);
		Kit.Set(bar, "yellowBarDrainSpeed", 0.5f);
	}

	// "path" or "path:Component" under a panel.
	static void AddPart(Transform panel, string entry)
	{
		var parts = entry.Split(':');
		var go = Kit.Path(panel, parts[0]);
		if (parts.Length < 2)
			return;
		var type = typeof(Text).Assembly.GetType("UnityEngine.UI." + parts[1]) ?? typeof(Text).Assembly.GetType("UnityEngine." + parts[1])
			?? typeof(Text).Assembly.GetType("Vectrosity." + parts[1])
			?? typeof(UIPanel).Assembly.GetType(parts[1]);
		if (go.GetComponent(type) == null)
		{
			var c = go.AddComponent(type);
			if (type.Assembly == typeof(UIPanel).Assembly)
				Kit.Fill(c);
		}
	}

	// The element object of that name: the one the panel already holds at any depth, else a new child.
	static void Element(Transform panel, string name, Type[] components)
	{
		var t = panel.FindByName(name);
		var go = t != null ? t.gameObject : Kit.Path(panel, name);
		foreach (var c in components)
			if (go.GetComponent(c) == null)
				go.AddComponent(c);
	}
}
