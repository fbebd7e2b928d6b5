// The stand-in's own UI driver (not Unity's API), for the host and the tests: click, hover and type into the active UI as the EventSystem would, press OnGUI buttons, list the active UI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
	public static class UIHost
	{
		private static GameObject s_Hovered;
		private static GameObject s_Selected;
		private static readonly List<string> s_PendingGui = new List<string>();
		// What OnGUI drew, and in which frame.
		private static readonly List<string> s_GuiDrawn = new List<string>();
		private static int s_GuiFrame = -1;

		// What the host says a clickable object holds (an item or sign in a slot), added to its "[click]" row; null for nothing.
		public static Func<GameObject, string> Holds;

		// Forgets the hovered and selected objects, the pressed OnGUI labels and what OnGUI drew
		// (for tests, next to Engine.Reset).
		public static void Reset()
		{
			s_Hovered = null;
			s_Selected = null;
			s_PendingGui.Clear();
			s_GuiDrawn.Clear();
			s_GuiFrame = -1;
		}

		// ---- queries ----

		// The path of an object from its root: "Root/Child/Leaf".
		public static string PathOf(GameObject go)
		{
			if (go == null) return string.Empty;
			var names = new List<string>();
			Transform t = go.transform;
			while (t != null)
			{
				names.Add(t.name);
				t = t.parent;
			}
			names.Reverse();
			return string.Join("/", names);
		}

		// The object the pointer rests on: the one last clicked or hovered, while it is active.
		public static GameObject Hovered
		{
			get { return s_Hovered != null && s_Hovered.activeInHierarchy ? s_Hovered : null; }
		}

		// The selected object: the event system's selection, or (without an event system) the
		// object last selected through a click.
		public static GameObject Selected
		{
			get
			{
				EventSystem es = EventSystem.current;
				GameObject go = es != null ? es.currentSelectedGameObject : s_Selected;
				return go != null ? go : null;
			}
		}

		internal static void Select(GameObject go)
		{
			s_Selected = go;
			EventSystem es = EventSystem.current;
			if (es != null) es.SetSelectedGameObject(go);
		}

		// ---- click, hover, type ----

		// Clicks the active object of that name, path from its root, or path suffix (else the clickable object whose
		// label reads that text); clickable and
		// interactable objects are preferred, then the first in hierarchy order. Sends pointer
		// enter (and exit to the object hovered before), down, up and click as the EventSystem
		// would: down, up and click go to the nearest object up the hierarchy that handles them.
		// Button.onClick runs when the button is active and interactable (its CanvasGroups too),
		// a Toggle flips, an InputField, Dropdown or Slider becomes the selected object that
		// Type fills. False when nothing matches, or when a CanvasGroup above the object blocks
		// raycasts (the pointer cannot reach it).
		public static bool Click(string nameOrPath)
		{
			GameObject target = Find(nameOrPath);
			if (target == null || IsBlocked(target)) return false;

			PointerEventData eventData = NewEventData(target);
			MoveHover(target, eventData);

			// Down: the first object up the hierarchy that handles it; the selection follows the
			// nearest selectable, as a press does.
			GameObject downObject = HandlerUp(target, typeof(IPointerDownHandler), EventTriggerType.PointerDown);
			GameObject clickObject = HandlerUp(target, typeof(IPointerClickHandler), EventTriggerType.PointerClick);
			GameObject press = downObject != null ? downObject : clickObject;
			eventData.pointerPress = press;
			Selectable selectable = target.GetComponentInParent<Selectable>();
			Select(selectable != null ? selectable.gameObject : null);
			if (downObject != null) Execute(downObject, eventData, EventTriggerType.PointerDown);

			// Up goes to the pressed object, click when the pressed object is also the click
			// handler.
			if (press != null) Execute(press, eventData, EventTriggerType.PointerUp);
			if (clickObject != null && clickObject == press) Execute(clickObject, eventData, EventTriggerType.PointerClick);
			return true;
		}

		// Drags with the left button from one object to another: pointer down on the first (the
		// pointer on it, the button held a few frames), then the pointer moved onto the second
		// (exit and enter sent) for a few frames, then the button let go there and pointer up sent
		// to the pressed object. False when either object is not found.
		public static bool Drag(string from, string to)
		{
			GameObject source = Find(from);
			if (source == null || IsBlocked(source)) return false;
			PointerEventData eventData = NewEventData(source);
			MoveHover(source, eventData);
			Engine.SetMousePosition(eventData.position.x, eventData.position.y);
			GameObject press = HandlerUp(source, typeof(IPointerDownHandler), EventTriggerType.PointerDown);
			eventData.pointerPress = press;
			if (press != null) Execute(press, eventData, EventTriggerType.PointerDown);
			Engine.HoldMouseButton(0);
			// The drag events go to the nearest object that handles them, as the EventSystem sends them.
			GameObject dragged = HandlerUp(source, typeof(IPointerDownHandler), EventTriggerType.BeginDrag);
			if (dragged != null)
			{
				eventData.pointerPress = dragged;
				Execute(dragged, eventData, EventTriggerType.BeginDrag);
			}
			Engine.Run(0.1f);

			GameObject target = Find(to);
			if (target != null)
			{
				PointerEventData over = NewEventData(target);
				MoveHover(target, over);
				Engine.SetMousePosition(over.position.x, over.position.y);
				if (dragged != null) Execute(dragged, eventData, EventTriggerType.Drag);
				Engine.Run(0.1f);
			}
			Engine.ReleaseMouseButton(0);
			Engine.Step();
			if (press != null) Execute(press, eventData, EventTriggerType.PointerUp);
			if (dragged != null) Execute(dragged, eventData, EventTriggerType.EndDrag);
			return target != null;
		}

		// Moves the pointer onto the object: pointer exit to what it leaves, enter to what it
		// reaches. False when nothing matches.
		public static bool Hover(string nameOrPath)
		{
			GameObject target = Find(nameOrPath);
			if (target == null || IsBlocked(target)) return false;
			MoveHover(target, NewEventData(target));
			return true;
		}

		// Fills the selected InputField (else the first active one) with the text, raising
		// onValueChanged and onEndEdit; a selected Dropdown takes the option of that text (or
		// index), a selected Slider the number. False when there is nothing to type into.
		public static bool Type(string text)
		{
			text = text ?? string.Empty;
			GameObject selected = Selected;
			if (selected != null && selected.activeInHierarchy)
			{
				InputField field = selected.GetComponent<InputField>();
				if (field != null) return TypeInto(field, text);
				Dropdown dropdown = selected.GetComponent<Dropdown>();
				if (dropdown != null) return Choose(dropdown, text);
				Slider slider = selected.GetComponent<Slider>();
				if (slider != null)
				{
					float f;
					if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return false;
					slider.value = f;
					return true;
				}
			}
			foreach (GameObject go in ActiveObjects())
			{
				InputField field = go.GetComponent<InputField>();
				if (field != null && field.isActiveAndEnabled && field.interactable)
				{
					Select(go);
					return TypeInto(field, text);
				}
			}
			return false;
		}

		private static bool TypeInto(InputField field, string text)
		{
			field.text = text;
			field.onEndEdit.Invoke(field.text);
			return true;
		}

		private static bool Choose(Dropdown dropdown, string text)
		{
			for (int i = 0; i < dropdown.options.Count; i++)
			{
				if (string.Equals(dropdown.options[i].text, text, StringComparison.OrdinalIgnoreCase))
				{
					dropdown.value = i;
					return true;
				}
			}
			int index;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < dropdown.options.Count)
			{
				dropdown.value = index;
				return true;
			}
			return false;
		}

		// ---- OnGUI ----

		// The next GUILayout.Button / GUI button drawn with that label answers true once (a
		// GUILayout.Toggle with that label flips once). False, and nothing pressed, when the last frame
		// drew no button or toggle of that label (the engine acts on a click only where a button is).
		public static bool PressGuiButton(string label)
		{
			label = label ?? string.Empty;
			if (s_GuiFrame != Time.frameCount || !s_GuiDrawn.Exists(x => x == "[gui] " + label || x == "[gui] " + label + " (on)" || x == "[gui] " + label + " (off)"))
				return false;
			s_PendingGui.Add(label);
			return true;
		}

		internal static bool GuiButton(string text)
		{
			Drawn("[gui] " + text);
			return TakePending(text);
		}

		internal static bool GuiToggle(bool value, string text)
		{
			bool result = TakePending(text) ? !value : value;
			Drawn("[gui] " + text + (result ? " (on)" : " (off)"));
			return result;
		}

		internal static void GuiLabel(string text)
		{
			Drawn("GUI: " + OneLine(text));
		}

		private static bool TakePending(string text)
		{
			int i = s_PendingGui.IndexOf(text ?? string.Empty);
			if (i < 0) return false;
			s_PendingGui.RemoveAt(i);
			return true;
		}

		private static void Drawn(string line)
		{
			if (s_GuiFrame != Time.frameCount)
			{
				s_GuiDrawn.Clear();
				s_GuiFrame = Time.frameCount;
			}
			s_GuiDrawn.Add(line);
		}

		// ---- listing ----

		// The active UI in hierarchy order: "Path/To/Text: the text" for each enabled Text with
		// text (not fully transparent), "[fill] Path: 0.80" for each enabled Image whose fill a script set, "[click] Path" for each clickable object (" (disabled)" when not interactable,
		// " (on)"/" (off)" for a Toggle, ": what it holds" as Holds tells), "[input] Path: value" for an InputField, Dropdown
		// (with its options) or Slider; then what OnGUI drew in the last frame ("[gui] label"
		// for a button or toggle, "GUI: text" for a label). Objects under a CanvasGroup whose
		// alpha is 0 are not shown.
		public static List<string> Show()
		{
			var lines = new List<string>();
			foreach (GameObject go in ActiveObjects())
			{
				if (Invisible(go)) continue;
				string path = PathOf(go);
				Text text = go.GetComponent<Text>();
				if (text != null && text.isActiveAndEnabled && text.color.a > 0.001f && text.text.Trim().Length > 0)
					lines.Add(path + ": " + OneLine(text.text));
				Image image = go.GetComponent<Image>();
				if (image != null && image.isActiveAndEnabled && image.fillSet)
					lines.Add("[fill] " + path + ": " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));

				InputField field = go.GetComponent<InputField>();
				Dropdown dropdown = go.GetComponent<Dropdown>();
				Slider slider = go.GetComponent<Slider>();
				if (field != null && field.isActiveAndEnabled)
					lines.Add("[input] " + path + ": " + OneLine(field.text) + Disabled(go));
				else if (dropdown != null && dropdown.isActiveAndEnabled)
				{
					var names = new List<string>();
					foreach (Dropdown.OptionData o in dropdown.options) names.Add(o != null ? o.text : string.Empty);
					string current = dropdown.value < names.Count ? names[dropdown.value] : string.Empty;
					lines.Add("[input] " + path + ": " + current + " (options: " + string.Join(" | ", names) + ")" + Disabled(go));
				}
				else if (slider != null && slider.isActiveAndEnabled)
					lines.Add("[input] " + path + ": " + slider.value.ToString(CultureInfo.InvariantCulture) + Disabled(go));
				else if (IsClickable(go))
				{
					string line = "[click] " + path + Disabled(go);
					Toggle toggle = go.GetComponent<Toggle>();
					if (toggle != null && toggle.isActiveAndEnabled) line += toggle.isOn ? " (on)" : " (off)";
					string holds = Holds != null ? Holds(go) : null;
					if (!string.IsNullOrEmpty(holds)) line += ": " + OneLine(holds);
					lines.Add(line);
				}
			}
			// The frame count goes up as a frame starts, so the last frame run is this number.
			if (s_GuiFrame == Time.frameCount) lines.AddRange(s_GuiDrawn);
			return lines;
		}

		private static string Disabled(GameObject go)
		{
			return IsInteractable(go) ? string.Empty : " (disabled)";
		}

		private static string OneLine(string text)
		{
			if (text == null) return string.Empty;
			return text.Replace("\r", "").Replace("\n", " | ");
		}

		// ---- the hierarchy ----

		// Every active GameObject, roots in creation order, each followed by its
		// children in sibling order.
		private static List<GameObject> ActiveObjects()
		{
			var result = new List<GameObject>();
			foreach (GameObject root in Roots())
			{
				if (root != null && root.activeInHierarchy) Walk(root.transform, result);
			}
			return result;
		}

		private static void Walk(Transform t, List<GameObject> result)
		{
			if (!t.gameObject.activeSelf) return;
			result.Add(t.gameObject);
			for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), result);
		}

		private static List<GameObject> Roots()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in EngineLoop.LiveGameObjects())
			{
				if (go.transform.parent == null && go.activeInHierarchy) roots.Add(go);
			}
			return roots;
		}

		// "NAME#N" is the Nth active object of that name or path (1-based, in hierarchy order), for clones that share a name.
		private static GameObject Find(string nameOrPath)
		{
			if (string.IsNullOrEmpty(nameOrPath)) return null;
			string key = nameOrPath.Trim().Trim('/');
			int hash = key.LastIndexOf('#');
			int nth;
			if (hash > 0 && int.TryParse(key.Substring(hash + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out nth) && nth > 0)
			{
				string name = key.Substring(0, hash);
				foreach (GameObject go in ActiveObjects())
				{
					string path = PathOf(go);
					if ((go.name == name || path == name || path.EndsWith("/" + name, StringComparison.Ordinal)) && --nth == 0) return go;
				}
				return null;
			}
			GameObject best = null;
			int bestRank = -1;
			foreach (GameObject go in ActiveObjects())
			{
				string path = PathOf(go);
				if (go.name != key && path != key && !path.EndsWith("/" + key, StringComparison.Ordinal)) continue;
				int rank = Rank(go);
				if (rank > bestRank)
				{
					best = go;
					bestRank = rank;
				}
			}
			return best ?? FindByLabel(key);
		}

		// The clickable object whose label (a Text on it or under it) reads that text, for clones that share a name.
		private static GameObject FindByLabel(string label)
		{
			foreach (GameObject go in ActiveObjects())
			{
				Text text = go.GetComponent<Text>();
				if (text == null || !text.isActiveAndEnabled || !string.Equals(text.text.Trim(), label, StringComparison.OrdinalIgnoreCase)) continue;
				for (Transform t = go.transform; t != null; t = t.parent)
				{
					if (IsClickable(t.gameObject)) return IsBlocked(t.gameObject) ? null : t.gameObject;
				}
			}
			return null;
		}

		// 4 clickable and interactable, 3 clickable but not interactable, 2 hover only, 1 other;
		// 0 under a CanvasGroup that blocks raycasts (the pointer cannot reach it).
		private static int Rank(GameObject go)
		{
			int rank;
			if (IsClickable(go)) rank = IsInteractable(go) ? 4 : 3;
			else if (HandlerOn(go, typeof(IPointerEnterHandler), EventTriggerType.PointerEnter)) rank = 2;
			else rank = 1;
			return IsBlocked(go) ? 0 : rank;
		}

		private static bool IsClickable(GameObject go)
		{
			foreach (Selectable s in go.GetComponents<Selectable>())
			{
				if (s.isActiveAndEnabled) return true;
			}
			foreach (EventTrigger trigger in go.GetComponents<EventTrigger>())
			{
				if (trigger.isActiveAndEnabled && (trigger.Has(EventTriggerType.PointerClick) || trigger.Has(EventTriggerType.PointerDown) || trigger.Has(EventTriggerType.PointerUp)))
					return true;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!Enabled(c)) continue;
				if (c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler) return true;
			}
			return false;
		}

		private static bool IsInteractable(GameObject go)
		{
			bool any = false;
			foreach (Selectable s in go.GetComponents<Selectable>())
			{
				if (!s.isActiveAndEnabled) continue;
				any = true;
				if (s.IsInteractable()) return true;
			}
			return !any;
		}

		// A CanvasGroup above (or on) the object lets raycasts pass through it.
		private static bool IsBlocked(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.blocksRaycasts) return true;
				}
			}
			return false;
		}

		private static bool Invisible(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && group.alpha <= 0.001f) return true;
				}
			}
			return false;
		}

		// ---- sending events ----

		private static PointerEventData NewEventData(GameObject target)
		{
			var eventData = new PointerEventData(EventSystem.current);
			eventData.button = PointerEventData.InputButton.Left;
			Vector3 p = target.transform.position;
			eventData.position = new Vector2(p.x, p.y);
			eventData.pointerEnter = target;
			eventData.clickCount = 1;
			return eventData;
		}

		// Exit to the objects the pointer leaves (from the old object up to, not including, the
		// common parent), then enter to the ones it reaches, as the EventSystem does.
		private static void MoveHover(GameObject target, PointerEventData eventData)
		{
			GameObject old = s_Hovered != null ? s_Hovered : null;
			if (old == target) return;
			var newChain = new List<GameObject>();
			for (Transform t = target.transform; t != null; t = t.parent) newChain.Add(t.gameObject);
			var oldChain = new List<GameObject>();
			if (old != null)
			{
				for (Transform t = old.transform; t != null; t = t.parent) oldChain.Add(t.gameObject);
			}
			s_Hovered = target;
			foreach (GameObject go in oldChain)
			{
				if (newChain.Contains(go)) break;
				if (go != null) Execute(go, eventData, EventTriggerType.PointerExit);
			}
			foreach (GameObject go in newChain)
			{
				if (oldChain.Contains(go)) break;
				if (go != null) Execute(go, eventData, EventTriggerType.PointerEnter);
			}
		}

		// The nearest object from go upward that handles the event; an EventTrigger handles every
		// pointer event, as in Unity.
		private static GameObject HandlerUp(GameObject go, Type handler, EventTriggerType id)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (HandlerOn(t.gameObject, handler, id)) return t.gameObject;
			}
			return null;
		}

		private static bool HandlerOn(GameObject go, Type handler, EventTriggerType id)
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!Enabled(c)) continue;
				if (handler.IsInstanceOfType(c) || c is EventTrigger) return true;
			}
			return false;
		}

		private static bool Enabled(Component c)
		{
			if (c == null) return false;
			Behaviour b = c as Behaviour;
			return b == null || b.isActiveAndEnabled;
		}

		// Calls the handlers of that event on each enabled component of the object; an exception
		// in one is logged and the others still run, as the EventSystem does.
		private static void Execute(GameObject go, PointerEventData eventData, EventTriggerType id)
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!Enabled(c)) continue;
				try
				{
					switch (id)
					{
						case EventTriggerType.PointerEnter:
							if (c is IPointerEnterHandler) ((IPointerEnterHandler)c).OnPointerEnter(eventData);
							break;
						case EventTriggerType.PointerExit:
							if (c is IPointerExitHandler) ((IPointerExitHandler)c).OnPointerExit(eventData);
							break;
						case EventTriggerType.PointerDown:
							if (c is IPointerDownHandler) ((IPointerDownHandler)c).OnPointerDown(eventData);
							break;
						case EventTriggerType.PointerUp:
							if (c is IPointerUpHandler) ((IPointerUpHandler)c).OnPointerUp(eventData);
							break;
						case EventTriggerType.PointerClick:
							if (c is IPointerClickHandler) ((IPointerClickHandler)c).OnPointerClick(eventData);
							break;
					}
					if (c is EventTrigger) ((EventTrigger)c).Run(id, eventData);
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}
	}
}
