// The level of the mission scene: a root tagged Level holding the procedural generator and, under it, a
// small one-story house layout as a layout prefab held it (rooms of 3.5-unit floor panels with colliders,
// walls, the env with its exterior structure, decors and ground, the layout template and van points).
using System.Collections.Generic;
using UnityEngine;

public static class MissionHouse
{
	public const float Panel = 3.5f;

	// The rooms: type, first panel (x, z), panels along x and z, and the walls each side has
	// ("N", "S", "W", "E"; a side joining another room has a doorway).
	struct Room
	{
		public ProceduralRoomType type;
		public int x, z, w, d;
		public string walls, doorways;
		public Room(ProceduralRoomType type, int x, int z, int w, int d, string walls, string doorways)
		{
			this.type = type; this.x = x; this.z = z; this.w = w; this.d = d; this.walls = walls; this.doorways = doorways;
		}
	}

	// Entrance (front door on the west, toward the van), a hallway, and a bedroom behind it.
	static readonly Room[] Rooms =
	{
		new Room(ProceduralRoomType.Entrance, 0, 0, 2, 2, "NS", "WE"),
		new Room(ProceduralRoomType.Hallway, 2, 0, 1, 2, "NS", "WE"),
		new Room(ProceduralRoomType.Bedroom, 3, 0, 2, 2, "NSE", "W"),
	};

	public static void Build()
	{
		var level = new GameObject("Level");
		level.tag = Tags.Level;
		var generator = level.AddComponent<ProceduralRoomGenerator>();

		var layoutGo = Kit.Path(level.transform, "house_layout_small");
		var layout = layoutGo.AddComponent<ProceduralHouseLayout>();
		layout.houseLevelType = HouseLevelType.SingleStory;
		// The layout's own flags keep it as authored: the house is not flipped or rotated.
		layout.excludedOrientations = new List<ProceduralHouseLayoutOrientations>
		{
			ProceduralHouseLayoutOrientations.Rotate, ProceduralHouseLayoutOrientations.Flip, ProceduralHouseLayoutOrientations.FlipRotate
		};
		layout.env = Env(layoutGo.transform);
		layout.vanStartingPoints = Kit.Path(layoutGo.transform, "VanStartingPoints");

		var story = Kit.Add<ProceduralHouseStory>(layoutGo.transform, "GroundFloor");
		story.houseGenerationBounds = new HouseGenerationBound { houseGenerationBoundType = HouseGenerationBoundType.GroundFloor };
		foreach (var room in Rooms)
			BuildRoom(story.transform, room);

		var template = Kit.Add<ProceduralLevelLayoutTemplate>(layoutGo.transform, "LayoutTemplate");
		template.onlyOnExteriorRoof = Kit.Path(template.transform, "onlyOnExteriorRoof");
	}

	// Env: the exterior structure (one variant per orientation), the yards' decors per orientation and the ground.
	static Transform Env(Transform layout)
	{
		var env = Kit.Path(layout, "Env").transform;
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
		collider.center = new Vector3(5f, -0.15f, 3.5f);
		collider.size = new Vector3(60f, 0.3f, 40f);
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
		foreach (var side in r.walls)
			Walls(go.transform, r, side, false);
		foreach (var side in r.doorways)
			Walls(go.transform, r, side, true);
		if (r.type == ProceduralRoomType.Entrance || r.type == ProceduralRoomType.Hallway)
			SpawnBounds(go.transform, r);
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

	// One wall section per panel along a side; doorways leave a gap in the middle.
	static void Walls(Transform room, Room r, char side, bool doorway)
	{
		var direction = side == 'N' ? CardinalDirection.North : side == 'S' ? CardinalDirection.South : side == 'W' ? CardinalDirection.West : CardinalDirection.East;
		var folder = Kit.Path(room, direction.ToString().ToLower() + "_walls").transform;
		bool alongX = side == 'N' || side == 'S';
		int count = alongX ? r.w : r.d;
		for (int k = 0; k < count; k++)
		{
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
			}
			else
				WallPiece(go.transform, "wall_mesh", alongX, 0f, Panel);
		}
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
