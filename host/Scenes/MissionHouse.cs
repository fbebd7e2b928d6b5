// The level of the mission scene: a root tagged Level holding the procedural generator, and the house layouts
// the generator chooses from, registered as layout prefabs at the path it loads them from
// (Procedural/<level type>/Layouts/Final). Each is a one-story house as a layout prefab held it: rooms of
// 3.5-unit floor panels with colliders, walls with doorways and doors, furniture (ProceduralFurniture) that may
// hold clues, a corpse, a potential utility spot with the trap boxes, a wall clock, a painting and a television,
// the env with its exterior structure, decors and ground, the layout template and van points.
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public static class MissionHouse
{
	public const float Panel = 3.5f;

	// The rooms: type, first panel (x, z), panels along x and z, the sides with walls ("N", "S", "W", "E"),
	// the sides open along their whole length, the sides with one doorway (the first panel) holding a door, and
	// the sides with one doorway left for the neighbour's door.
	struct Room
	{
		public ProceduralRoomType type;
		public int x, z, w, d;
		public string walls, open, doors, gaps;
		public Room(ProceduralRoomType type, int x, int z, int w, int d, string walls, string open, string doors, string gaps)
		{
			this.type = type; this.x = x; this.z = z; this.w = w; this.d = d;
			this.walls = walls; this.open = open; this.doors = doors; this.gaps = gaps;
		}
	}

	// Two layouts: an entrance open to the front yard on the west (toward the van), a hallway and a bedroom
	// behind it; the entrance's north door leads out to the yard in the first, to a kitchen in the second (so that
	// whichever door creaks, another is in reach from the entrance).
	static readonly Dictionary<string, Room[]> Layouts = new Dictionary<string, Room[]>
	{
		{ "house_layout_single_1", new[]
			{
				new Room(ProceduralRoomType.Entrance, 0, 0, 2, 2, "S", "W", "EN", ""),
				new Room(ProceduralRoomType.Hallway, 2, 0, 1, 2, "NS", "", "E", "W"),
				new Room(ProceduralRoomType.Bedroom, 3, 0, 2, 2, "NSE", "", "", "W"),
			} },
		{ "house_layout_single_2", new[]
			{
				new Room(ProceduralRoomType.Entrance, 0, 0, 2, 2, "S", "W", "EN", ""),
				new Room(ProceduralRoomType.Hallway, 2, 0, 1, 2, "NS", "", "E", "W"),
				new Room(ProceduralRoomType.Bedroom, 3, 0, 2, 2, "NSE", "", "", "W"),
				new Room(ProceduralRoomType.Kitchen, 0, 2, 2, 2, "NWE", "", "", "S"),
			} },
	};

	// The layouts' pivot: the middle of the entrance-to-bedroom row, so that a flipped or rotated house stays
	// clear of the van.
	static readonly Vector3 Pivot = new Vector3(10.5f, 0f, 1.75f);

	public static void Register()
	{
		foreach (var layout in Layouts)
			Engine.RegisterResource("Procedural/House/Layouts/Final/" + layout.Key, Engine.CreatePrefab(layout.Key, go => BuildLayout(go, layout.Value)));
		Engine.RegisterResource("Prefabs/Env/BlacklightClueGenerator", Engine.CreatePrefab("BlacklightClueGenerator", BlacklightClueGenerator));
	}

	// What a corpse spawns to lay its blacklight trail: one generator following a straight path to a clue spot in
	// another room, marking it with a blank hint every metre, and the first blood mark by the corpse.
	static void BlacklightClueGenerator(GameObject go)
	{
		var hint = Engine.CreatePrefab("uv_hint", h => h.AddComponent<MeshRenderer>());
		var uv = new Material(Shader.Find("Standard")) { name = "uv_hint" };
		var selector = go.AddComponent<BlacklightClueGeneratorSelector>();
		selector.initialBloodDistanceOffset = 0.5f;
		selector.initialBloodDotDistanceSearch = 0.5f;
		selector.initialBloodDefault = hint;
		selector.initialBloodDefaultUvMaterial = uv;
		var generator = Kit.Add<BlacklightClueGenerator>(go.transform, "trail");
		generator.useSeeker = true;
		generator.distanceBetweenPoints = 0.25f;
		generator.minPathDistance = 2f;
		generator.maxPathDistance = 30f;
		generator.distanceBetweenClues = 1f;
		generator.startOffset = 0.5f;
		generator.heightOffset = 0.01f;
		generator.numHintsToDuplicate = 3;
		generator.hintsFadeOffset = 1;
		generator.cluePrefabs = new List<GameObject> { hint };
		generator.clueHintMaterials = new List<Material> { uv };
		generator.curvedPrefabs = new List<BlacklightClueCurvedPrefabContainer>();
	}

	public static void Build()
	{
		var level = new GameObject("Level");
		level.tag = Tags.Level;
		level.AddComponent<ProceduralRoomGenerator>();
	}

	static void BuildLayout(GameObject layoutGo, Room[] rooms)
	{
		layoutGo.transform.position = Pivot;
		var layout = layoutGo.AddComponent<ProceduralHouseLayout>();
		layout.houseLevelType = HouseLevelType.SingleStory;
		layout.excludedOrientations = new List<ProceduralHouseLayoutOrientations>();
		layout.env = Env(layoutGo.transform);
		layout.vanStartingPoints = Part(layoutGo.transform, "VanStartingPoints");
		foreach (var turn in new[] { "normal", "flip", "rot", "flip_rot" })
			VanStartingPoint(layout.vanStartingPoints.transform, turn);

		var story = Kit.Add<ProceduralHouseStory>(layoutGo.transform, "GroundFloor");
		story.transform.localPosition = -Pivot;
		story.houseGenerationBounds = new HouseGenerationBound { houseGenerationBoundType = HouseGenerationBoundType.GroundFloor };
		foreach (var room in rooms)
			BuildRoom(story.transform, room);

		var template = Kit.Add<ProceduralLevelLayoutTemplate>(layoutGo.transform, "LayoutTemplate");
		template.onlyOnExteriorRoof = Kit.Path(template.transform, "onlyOnExteriorRoof");
	}

	// A turn's van starting point: the one spot its ProceduralVanStartingPoint offers, with no player offset of its own. The
	// points turn and flip with the house, so each lies where the van stands before the entrance's open west side as
	// authored (where the scene parks it), and the turn carries it before that side.
	static void VanStartingPoint(Transform points, string turn)
	{
		var point = Kit.Add<ProceduralVanStartingPoint>(points, turn);
		point.transform.localPosition = new Vector3(-6f, 0f, 3.5f);
		point.startingPoints = new List<GameObject> { point.gameObject };
		point.playerOffsetFromStartingPoints = new List<Vector3> { Vector3.zero };
	}

	// A direct child of the layout, placed so that its contents keep their house coordinates.
	static GameObject Part(Transform layout, string name)
	{
		var go = Kit.Path(layout, name);
		go.transform.localPosition = -Pivot;
		return go;
	}

	// Env: the exterior structure (one variant per orientation), the yards' decors per orientation and the ground.
	static Transform Env(Transform layout)
	{
		var env = Part(layout, "Env").transform;
		var structure = Kit.Add<ProceduralExteriorHouseStructure>(env, "exterior_house_structure");
		foreach (var variant in new[] { "normal", "rot", "flip", "flip_rot" })
		{
			Kit.Path(structure.transform, variant);
			Kit.Path(env, "exterior/decors/frontyard/" + variant);
			Kit.Path(env, "exterior/decors/backyard/" + variant);
		}
		var ground = Kit.Path(env, "exterior/ground");
		ground.tag = Tags.ExteriorGroundFloor;
		ground.layer = LayerMask.NameToLayer(Layers.Floor);
		var collider = ground.AddComponent<BoxCollider>();
		collider.center = new Vector3(Pivot.x, -0.15f, Pivot.z);
		collider.size = new Vector3(60f, 0.3f, 60f);
		return env;
	}

	static void BuildRoom(Transform story, Room r)
	{
		var go = Kit.Path(story, r.type.ToString());
		go.transform.localPosition = new Vector3(r.x * Panel, 0f, r.z * Panel);
		var room = go.AddComponent<ProceduralRoom>();
		room.roomType = r.type;
		room.canMoveOneUnitUpDirections = new List<CardinalDirection>();
		for (int i = 0; i < r.w; i++)
			for (int j = 0; j < r.d; j++)
				FloorPanel(go.transform, i, j);
		foreach (var side in r.walls + r.open + r.doors + r.gaps)
			Walls(go.transform, r, side);
		// Its room collider as the room held it, over its floor panels: it turns and flips with the house (a collider
		// the room fits itself lies a panel off the floor in a flipped house, partly out in the yard).
		var info = Kit.Path(go.transform, "roominfo").AddComponent<BoxCollider>();
		info.gameObject.layer = LayerMask.NameToLayer(Layers.RoomColliders);
		info.isTrigger = true;
		info.center = new Vector3((r.w - 1) * Panel / 2f, 1.5f, (r.d - 1) * Panel / 2f);
		info.size = new Vector3(r.w * Panel, 3f, r.d * Panel);
		// The inside rooms a player can shut, the bedroom and the kitchen, can be sealed with wards on their doors.
		if (r.type == ProceduralRoomType.Bedroom || r.type == ProceduralRoomType.Kitchen)
			info.gameObject.AddComponent<RoomInfo>().CanSealWithWards = true;
		if (r.type == ProceduralRoomType.Entrance || r.type == ProceduralRoomType.Hallway)
			SpawnBounds(go.transform, r);
		ClueSpots(go.transform, r);
		Contents(go.transform, r);
	}

	// Furniture that may hold a clue: a cabinet against the north wall (where the first panel holds a north doorway,
	// beside it, short of the second panel's middle, where the first tutorial's second clue box stands) and a crate by
	// the south wall.
	static void ClueSpots(Transform room, Room r)
	{
		float x = (r.doors + r.gaps).IndexOf('N') >= 0 ? Panel - 1.5f : 0f;
		Furniture(room, "cabinet", new Vector3(x, 0f, (r.d - 1) * Panel + 1.2f), new Vector3(1f, 1.2f, 0.5f)).AddComponent<PotentialClue>();
		Furniture(room, "crate", new Vector3((r.w - 1) * Panel, 0f, -1.2f), new Vector3(0.7f, 0.6f, 0.7f)).AddComponent<PotentialClue>();
	}

	// What a room of each type holds besides: the entrance a wall clock and a painting, the hallway the potential
	// utility spot (a storage shelf whose electrical and gas boxes stand beside it once it is the one chosen),
	// the bedroom the corpse, a television and the strange idol on its far panel, the kitchen a silver locket there.
	static void Contents(Transform room, Room r)
	{
		float north = r.d * Panel - Panel / 2f - 0.15f;
		if (r.type == ProceduralRoomType.Entrance)
		{
			WallObject<WallClock>(room, "wall_clock", new Vector3(2.5f, 2f, north));
			WallObject<WallPainting>(room, "painting", new Vector3(2.5f, 1.8f, -Panel / 2f + 0.15f));
		}
		else if (r.type == ProceduralRoomType.Hallway)
			UtilitySpot(room, new Vector3(1.35f, 0f, 3.2f));
		else if (r.type == ProceduralRoomType.Bedroom)
		{
			// The corpse lies on the floor in the middle of the first panel; it is furniture holding the body.
			var corpse = Furniture(room, "corpse", new Vector3(Panel / 2f, 0f, Panel / 2f), new Vector3(1.6f, 0.4f, 0.6f));
			var body = Kit.Add<Corpse>(corpse.transform, "body");
			foreach (var part in new[] { body.infestedCorpseAttacher, body.parasticCorpseAttacher, body.blacklightClueGeneratorAttacher, body.corpseBlood })
				part.SetActive(true);
			WallObject<Television>(room, "television", new Vector3(r.w * Panel - Panel / 2f - 0.4f, 0.8f, Panel));
			LevelItem(room, "Item_StrangeIdol", new Vector3(Panel, 0f, Panel));
		}
		else if (r.type == ProceduralRoomType.Kitchen)
			LevelItem(room, "Item_Treasure", new Vector3(Panel, 0f, Panel));
	}

	// A level item lying on the floor, as a house held it: an ItemCreator with the item's clue stats, which makes it a
	// level item the player picks up.
	static void LevelItem(Transform room, string item, Vector3 position)
	{
		var creator = Kit.Add<ItemCreator>(room, item);
		creator.clueStats = Resources.Load<ClueStats>("Config/Clues/Items/" + item);
		creator.transform.localPosition = position;
		creator.gameObject.AddComponent<MeshRenderer>();
		var box = creator.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.15f, 0f);
		box.size = new Vector3(0.3f, 0.3f, 0.3f);
	}

	static GameObject Furniture(Transform room, string name, Vector3 position, Vector3 size)
	{
		var go = Kit.Path(room, "furniture/" + name);
		go.layer = LayerMask.NameToLayer(Layers.Furniture);
		go.transform.localPosition = position;
		var box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, size.y / 2f, 0f);
		box.size = size;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<ProceduralFurniture>();
		return go;
	}

	static void WallObject<T>(Transform room, string name, Vector3 position) where T : Component
	{
		var go = Kit.Add<T>(room, "furniture/" + name).gameObject;
		go.transform.localPosition = position;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.1f);
	}

	// The storage shelf (a StorageBox once chosen) and, switched on when chosen, the electrical and gas boxes.
	static void UtilitySpot(Transform room, Vector3 position)
	{
		var shelf = Furniture(room, "storage_shelf", position, new Vector3(0.6f, 1.6f, 1f));
		shelf.AddComponent<PotentialUtility>().utilityType = UtilityType.StorageShelf;
		var boxes = Kit.Path(shelf.transform, "utility_boxes");
		boxes.SetActive(false);
		shelf.AddComponent<PotentialUtilityEnabledOnChosen>().enableOnChosen = boxes;
		UtilityBox<ElectricalBox>(boxes.transform, "electrical_box", new Vector3(0f, 0.8f, -0.9f));
		UtilityBox<GasBox>(boxes.transform, "gas_box", new Vector3(0f, 0f, 0.9f));
	}

	static void UtilityBox<T>(Transform parent, string name, Vector3 position) where T : Component
	{
		var go = Kit.Add<T>(parent, name).gameObject;
		go.layer = LayerMask.NameToLayer(Layers.Furniture);
		go.transform.localPosition = position;
		go.AddComponent<MeshRenderer>();
		var box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.3f, 0f);
		box.size = new Vector3(0.4f, 0.6f, 0.6f);
	}

	// A floor panel: its collider to stand on, and the floor5_lrg mesh the room fits its RoomInfo to.
	static void FloorPanel(Transform room, int i, int j)
	{
		var panel = Kit.Path(room, "floor_panels/floor_" + i + "_" + j);
		panel.layer = LayerMask.NameToLayer(Layers.Floor);
		panel.transform.localPosition = new Vector3(i * Panel, 0f, j * Panel);
		panel.AddComponent<ProceduralFloorPanel>();
		var collider = panel.AddComponent<BoxCollider>();
		collider.center = new Vector3(0f, -0.1f, 0f);
		collider.size = new Vector3(Panel, 0.2f, Panel);
		var mesh = Kit.Path(panel.transform, "floor5_lrg");
		mesh.transform.localScale = new Vector3(Panel, 0.1f, Panel);
		mesh.AddComponent<MeshRenderer>();
	}

	// One wall section per panel along a side. A side open along its length has a doorway on each panel; a side
	// with a door or a gap has one doorway, on its first panel, the door standing in it.
	static void Walls(Transform room, Room r, char side)
	{
		var direction = side == 'N' ? CardinalDirection.North : side == 'S' ? CardinalDirection.South : side == 'W' ? CardinalDirection.West : CardinalDirection.East;
		var folder = Kit.Path(room, direction.ToString().ToLower() + "_walls").transform;
		bool alongX = side == 'N' || side == 'S';
		int count = alongX ? r.w : r.d;
		for (int k = 0; k < count; k++)
		{
			bool doorway = r.open.IndexOf(side) >= 0 || (k == 0 && (r.doors + r.gaps).IndexOf(side) >= 0);
			var go = Kit.Path(folder, "wall_" + k);
			float half = Panel / 2f;
			go.transform.localPosition = alongX
				? new Vector3(k * Panel, 0f, side == 'N' ? r.d * Panel - half : -half)
				: new Vector3(side == 'E' ? r.w * Panel - half : -half, 0f, k * Panel);
			var wall = go.AddComponent<ProceduralWall>();
			wall.direction = direction;
			wall.wallType = doorway ? WallSectionType.wall_doorway : WallSectionType.wall;
			wall.RemoveWallConditions = new List<ProceduralRemoveWallCondition>();
			wall.windowLinkedFurniture = new List<ProceduralFurniture>();
			if (doorway)
			{
				WallPiece(go.transform, "wall_left", alongX, -1.25f, 1f);
				WallPiece(go.transform, "wall_right", alongX, 1.25f, 1f);
				if (k == 0 && r.doors.IndexOf(side) >= 0)
					Door(go.transform, alongX);
			}
			else
				WallPiece(go.transform, "wall_mesh", alongX, 0f, Panel);
		}
	}

	// A door in a doorway: the door object facing across the wall, its leaf hinged at one side of the opening
	// (the collider the player kicks, clicks or runs into), and the leaf's mesh with the parts the door code switches.
	// The hinge is on the frame's left (-x) and the leaf reaches right, so the positive angle the code turns it to for
	// an opener on the forward side swings it away from them, as the code means.
	static void Door(Transform wall, bool alongX)
	{
		var frame = Kit.Path(wall, "door_frame");
		frame.transform.localEulerAngles = new Vector3(0f, alongX ? 0f : 90f, 0f);
		var leaf = Kit.Path(frame.transform, "door");
		leaf.layer = LayerMask.NameToLayer(Layers.Doors);
		leaf.transform.localPosition = new Vector3(-0.75f, 0f, 0f);
		var collider = leaf.AddComponent<BoxCollider>();
		collider.center = new Vector3(0.75f, 1.25f, 0f);
		collider.size = new Vector3(1.5f, 2.5f, 0.1f);
		leaf.AddComponent<DoorSprintCollider>();
		var mesh = Kit.Path(leaf.transform, "door_mesh");
		mesh.layer = leaf.layer;
		mesh.AddComponent<MeshRenderer>();
		var properties = Kit.Add<DoorProperties>(leaf.transform, "door_mesh");
		properties.jammedDoorCollider = Kit.Add<JammedDoorCollider>(mesh.transform, "handle");
		properties.lockedDoorChains.SetActive(false);
		properties.enchantedSymbol.SetActive(false);
		var door = frame.AddComponent<DoorObject>();
		door.doorTransform = leaf.transform;
		door.SetDoorMeshGo(mesh);
		Kit.Set(door, "openTime", 0.5f);
		Kit.Set(door, "closeTime", 0.5f);
		Kit.Set(door, "openAngle", 90f);
		Kit.Set(door, "openTimeSprinting", 0.25f);
		Kit.Set(door, "openAngleSprinting", 100f);
		Kit.Set(door, "openCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		Kit.Set(door, "openCurveSprinting", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		Kit.Set(door, "closeCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f));
	}

	static void WallPiece(Transform wall, string name, bool alongX, float offset, float length)
	{
		var piece = Kit.Path(wall, name);
		piece.layer = LayerMask.NameToLayer(Layers.Walls);
		piece.transform.localPosition = alongX ? new Vector3(offset, 1.5f, 0f) : new Vector3(0f, 1.5f, offset);
		piece.AddComponent<MeshRenderer>();
		piece.AddComponent<ProceduralHideRendererOnWallToggled>();
		var collider = piece.AddComponent<BoxCollider>();
		collider.size = alongX ? new Vector3(length, 3f, 0.2f) : new Vector3(0.2f, 3f, length);
	}

	// Where enemies may spawn in the room: areas on its floor and one floor below.
	static void SpawnBounds(Transform room, Room r)
	{
		var bounds = Kit.Add<EnemySpawnBounds>(room, "enemy_spawn_bounds");
		for (int i = 0; i < 3; i++)
		{
			var area = Kit.Path(bounds.transform, "bound_" + i);
			area.transform.localPosition = new Vector3(i == 1 ? (r.w - 1) * Panel : 0f, i == 2 ? -3f : 0f, 0f);
			area.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);
			var box = area.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(Panel, 2f, Panel);
			area.AddComponent<EnemySpawnCustomBound>();
		}
	}
}
