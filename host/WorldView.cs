using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// What the camera shows a console player in a mission, for `show`: each world object a player sees (the player, enemies, the
// boss (the ghast marked passive between its waves), doors with their state, furniture, corpses, a person to talk to, the van, items lying in the house or dropped, signs the blacklight reveals, a thrown grenade until it explodes) with its screen position in
// the coordinates `mouse X Y` takes, its distance from the player and whether a wall stands between; then the room builder's themed room;
// then what the equipped gadgets read (the EMF needle and lamps, the parabolic mic's wave, the thermal scanner's snow and the breath
// hint), and the electrical box's LED display. An object the game hides (inactive, renderers off, off screen) is not listed.
public static class WorldView
{
	public static List<string> Show()
	{
		var lines = new List<string>();
		var camera = Camera.main;
		if (!MainMenuController.IsInMission() || camera == null || !Singleton<PlayerController>.HasInstance())
			return lines;
		var player = Singleton<PlayerController>.instance.transform.position;
		// A wall between the player's chest and the object: shots stop at it.
		var chest = player + Vector3.up;
		int walls = LayerMask.GetMask(Layers.Walls);
		foreach (var (kind, go) in Objects())
		{
			var at = Center(go);
			var screen = camera.WorldToScreenPoint(at);
			if (!Visible(go) || screen.z <= 0f || screen.x < 0f || screen.y < 0f || screen.x > camera.pixelWidth || screen.y > camera.pixelHeight)
				continue;
			lines.Add(string.Format(CultureInfo.InvariantCulture, "[world] {0} {1}{6} at {2:0} {3:0} ({4:0.0} m{5})", kind,
				go.name.Replace("(Clone)", ""), screen.x, screen.y, Vector3.Distance(player, at),
				kind != "player" && Physics.Linecast(chest, at, walls, QueryTriggerInteraction.Ignore) ? ", behind a wall" : "", State(go)));
		}
		ThemedRooms(lines);
		Gauges(lines);
		return lines;
	}

	// The room builder's preview (`--editor RoomBuilder`), wherever the camera looks: each themed room's walls with the
	// part the theme gave each (" (hidden)" for a wall hidden to look in), and its floor with the theme's material.
	static void ThemedRooms(List<string> lines)
	{
		foreach (var builder in Object.FindObjectsOfType<RoomBuilderTestTheme>())
			foreach (var room in builder.GetComponentsInChildren<ProceduralRoom>())
			{
				foreach (var wall in room.GetComponentsInChildren<ProceduralWall>(true))
					foreach (Transform part in wall.transform)
						if (part.name.EndsWith("(Clone)"))
							lines.Add("[room] " + room.name + " " + wall.direction.ToString().ToLower() + " wall: " + part.name.Replace("(Clone)", "")
								+ (part.gameObject.activeInHierarchy ? "" : " (hidden)"));
				foreach (var floor in room.GetComponentsInChildren<ProceduralFloorPanel>().GroupBy(x => x.GetComponentInChildren<Renderer>().material.name))
					lines.Add("[room] " + room.name + " floor: " + floor.Key + " (" + floor.Count() + " panels)");
			}
	}

	static IEnumerable<(string kind, GameObject go)> Objects()
	{
		yield return ("player", Singleton<PlayerController>.instance.gameObject);
		foreach (var enemy in Object.FindObjectsOfType<Enemy>().Where(x => x.IsAlive()))
			yield return (enemy.enemyStats != null && enemy.enemyStats.IsBossEnemy() ? "boss" : "enemy", enemy.gameObject);
		foreach (var door in Object.FindObjectsOfType<DoorObject>())
			yield return ("door", door.gameObject);
		// Furniture: the outermost objects of the furniture layer.
		int furniture = LayerMask.NameToLayer(Layers.Furniture);
		foreach (var collider in Object.FindObjectsOfType<Collider>())
			if (collider.gameObject.layer == furniture && (collider.transform.parent == null || collider.transform.parent.gameObject.layer != furniture))
				yield return ("furniture", collider.gameObject);
		foreach (var corpse in Object.FindObjectsOfType<Corpse>())
			yield return ("corpse", corpse.gameObject);
		foreach (var person in Object.FindObjectsOfType<TutorialDialogueTrigger>().Select(x => x.transform.parent.gameObject).Distinct())
			yield return ("person", person);
		var van = GameObject.FindGameObjectWithTag(Tags.CarInventory);
		if (van != null)
			yield return ("van", van);
		foreach (var clue in Object.FindObjectsOfType<ClueMono>().Where(x => x.IsLevelItem() && !x.collected))
			yield return ("item", clue.gameObject);
		foreach (var sign in Object.FindObjectsOfType<BlacklightClueMono>())
			yield return ("uv sign", sign.gameObject);
		foreach (var grenade in Object.FindObjectsOfType<Grenade>())
			yield return ("grenade", grenade.gameObject);
	}

	// A door's state as DoorObject tells it: " (open)" or " (closed)", with locked, jammed and warded after, then the particle
	// effects shown on it (the creaking door's); " (passive)" for the ghast between its waves; nothing for other objects.
	static string State(GameObject go)
	{
		var ghast = go.GetComponent<GhastEnemy>();
		if (ghast != null)
			return ghast.IsInPassiveMove ? " (passive)" : "";
		var door = go.GetComponent<DoorObject>();
		if (door == null)
			return "";
		var state = new List<string> { door.IsOpen() ? "open" : "closed" };
		if (door.IsLockedByKey())
			state.Add("locked");
		if (door.IsJammed())
			state.Add("jammed");
		if (door.IsProtectedFromAttacks())
			state.Add("warded");
		// The effects a player sees on it: the creaking door's sparkles, its dark smoke once it opens.
		foreach (var effect in door.GetComponentsInChildren<ParticleSystem>())
			state.Add(effect.name);
		return " (" + string.Join(", ", state) + ")";
	}

	// Where a shot or a click aims at it: the middle of its collider (a door's, its leaf's), else its position.
	static Vector3 Center(GameObject go)
	{
		var door = go.GetComponent<DoorObject>();
		var collider = door != null && door.doorTransform != null ? door.doorTransform.GetComponent<Collider>() : go.GetComponent<Collider>();
		return collider != null && collider.enabled ? collider.bounds.center : go.transform.position;
	}

	// Active, and drawn by one of its renderers if it has any.
	static bool Visible(GameObject go)
	{
		if (!go.activeInHierarchy)
			return false;
		var renderers = go.GetComponentsInChildren<Renderer>(true);
		return renderers.Length == 0 || renderers.Any(r => r.enabled && r.gameObject.activeInHierarchy);
	}

	// What the gadgets' gauges show: the needle's sweep (the scripts turn it from +50 to -50 degrees), the lamps lit,
	// the wave's height, the snow's opacity, the breath's opacity.
	static void Gauges(List<string> lines)
	{
		foreach (var gauge in Object.FindObjectsOfType<UiGadgetGauge>().Where(x => x.gameObject.activeInHierarchy))
		{
			float angle = gauge.needle.localEulerAngles.z;
			if (angle > 180f)
				angle -= 360f;
			lines.Add(Line("EMF needle", (50f - angle) / 100f));
		}
		foreach (var lights in Object.FindObjectsOfType<EmfScannerLights>().Where(x => x.gameObject.activeInHierarchy))
			lines.Add("[gauge] EMF lamps " + lights.onLights.Count(x => x.activeSelf) + "/" + lights.onLights.Length);
		foreach (var wave in Object.FindObjectsOfType<UiGadgetAudio>().Where(x => x.gameObject.activeInHierarchy))
			lines.Add(Line("parabolic wave", wave.opacity));
		foreach (var thermal in Object.FindObjectsOfType<UiGadgetThermal>().Where(x => x.gameObject.activeInHierarchy))
			lines.Add(Line("thermal snow", thermal.noise.color.a));
		foreach (var vapour in Object.FindObjectsOfType<ParticleSystem>().Where(x => x.transform.parent != null && x.transform.parent.name.StartsWith("ThermalBreathVapor")))
			if (vapour.main.startColor.color.a > 0f)
				lines.Add(Line("thermal breath", vapour.main.startColor.color.a));
		foreach (var led in Object.FindObjectsOfType<ElectricalBoxLedDisplay>().Where(x => x.gameObject.activeInHierarchy))
			lines.Add("[gauge] LED display " + string.Concat(led.displayLedImages.Where(x => x.gameObject.activeSelf).Select(x => x.sprite.name)));
	}

	static string Line(string what, float value)
	{
		return "[gauge] " + what + " " + value.ToString("0.00", CultureInfo.InvariantCulture);
	}
}
