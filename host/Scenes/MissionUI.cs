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
	// Panels shown from the start: the HUD, and the dev panel (its Start hides its GUI). The others are
	// shown by the code when needed.
	static readonly HashSet<PanelEnum> ShownOnStart = new HashSet<PanelEnum> { PanelEnum.Game, PanelEnum.GameStatic, PanelEnum.Radar, PanelEnum.Dev };

	// Parts of a panel hidden until the code shows them (windows, messages, health bars, templates it clones).
	static readonly Dictionary<PanelEnum, string[]> HiddenParts = new Dictionary<PanelEnum, string[]>
	{
		{ PanelEnum.Game, new[] { "Difficulty", "BigMessage", "CompletedMission", "CompletedMissionPrompt", "RetreatedMission",
			"RetreatCancelMessage", "StartGameMessage", "EnemyHealthbar", "BossHealthbar", "Indicators/Arrow", "Indicators/UiDamageNumber",
			"ThermalOverlay" } },
		// The stats window; the panel updates it when shown.
		{ PanelEnum.PlayerInventory, new[] { "PlayerStats" } },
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
			"StartGameMessage:Text", "HealthBar:UiPlayerHealthRemoved", "HealthBar/PlayerHealthRemoved", "HealthBar/PlayerHealthFill",
			"InteractionTimer:TranslateFollowUI", "InteractionTimer/InteractionTimerPercentage", "ThermalOverlay:UiGadgetThermal",
			"ThermalOverlay:UiFollowMouse", "ThermalOverlay/RecordIndicator", "ThermalOverlay/RecordFlash", "Indicators/UiDamageNumber:Text",
			"Indicators/UiDamageNumber:TranslateFollowUI",
			"Stats/MiscItems/Medkit/Icon:Image", "Stats/MiscItems/Medkit/Text:Text", "Stats/MiscItems/Stimpack/Icon:Image",
			"Stats/MiscItems/Stimpack/Text:Text", "Stats/MiscItems/Throwable/Icon:Image", "Stats/MiscItems/Throwable/Text:Text" } },
		{ PanelEnum.PlayerInventory, new[] { "PlayerStats:PlayerStatsUIController", "PlayerStats/showStatsButton/show",
			"PlayerStats/showStatsButton/hide", "PlayerStats/statHoverPopup/Bg/Text:Text" } },
		{ PanelEnum.Journal, new[] { "notes:JournalNotesController", "CluePages/NextPage:Button", "CluePages/PreviousPage:Button",
			"TreeController/MinionDeductions:JournalMinionEnemyDeductions", "CluePages/Pg1:JournalCluePageController",
			"CluePages/Pg2:JournalCluePageController", "CluePages/Pg3:JournalCluePageController", "Marker:UiFollowMouse",
			"EnemyDescription/WeaknessesLevel1:Text", "EnemyDescription/WeaknessesLevel1:JournalSelectableText", "HoverPopup:JournalHoverItemPopup",
			"EnemyWeaknesses:CanvasGroup", "EnemyWeaknesses/lvl2Title:Text", "EnemyWeaknesses/lvl2Title/latin:Text", "EnemyWeaknesses/lvl3Title:Text",
			"EnemyWeaknesses/lvl3Title/latin:Text" } },
		{ PanelEnum.GameStatic, new[] { "GadgetParabolicIcon:UiFollowMouse", "GadgetParabolicIcon/GadgetParabolicRecord" } },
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
		Kit.Fill(panel);

		var elements = typeof(UIPanel).Assembly.GetType(name + "ElementEnum");
		if (elements != null)
			foreach (var kind in elements.GetNestedTypes())
				foreach (var value in Enum.GetNames(kind))
					Element(go.transform, value, Kinds[kind.Name]);
		if (HiddenParts.TryGetValue(name, out parts))
			foreach (var part in parts)
				go.transform.Find(part).gameObject.SetActive(false);
	}

	// "path" or "path:Component" under a panel.
	static void AddPart(Transform panel, string entry)
	{
		var parts = entry.Split(':');
		var go = Kit.Path(panel, parts[0]);
		if (parts.Length < 2)
			return;
		var type = typeof(Text).Assembly.GetType("UnityEngine.UI." + parts[1]) ?? typeof(Text).Assembly.GetType("UnityEngine." + parts[1])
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
