/*
 * Builds a procedural house level and then switches which parts of it are visible as the player
 * moves. GenerateCo drives generation as one long coroutine: ChooseProceduralLevelLayout picks or
 * finds the layout, the rooms under this object are collected into the rooms list and set up, then
 * exterior structures, prefab swappers, togglers and walls are adjusted.
 * LoadFinalLevelBasedOnLevelStats applies one random theme pick per category to every room, the
 * exterior and the furniture, and the run ends by generating spawn bounds and evidence and enemy
 * spawns for each house bound. The rooms list, houseGenerationBounds and
 * proceduralExteriorHouseStructure are filled by GenerateCo and read by the visibility methods, so
 * those methods depend on generation having run. UpdateCurrentPlayerRoom and
 * UpdateCurrentPlayerPosition switch between outside and inside visuals, using the last room and a
 * latch flag so that they act on transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ProceduralRoomGenerator : Singleton<ProceduralRoomGenerator>
{
	/// <summary>
	/// Static copy of ShowDebugRooms, set in Awake and forced to false outside debug builds, so
	/// other code can read it without the instance.
	/// </summary>
	public static bool DebugRooms;

	public bool DebugGeneration;
	public bool ShowDebugRooms;
	public bool UseLayoutMode;
	public bool DontLoadInterior;
	private ProceduralExteriorHouseStructure proceduralExteriorHouseStructure;

	/// <summary>
	/// Rooms in the current level, rebuilt on each GenerateCo run; every show and hide method
	/// iterates this list.
	/// </summary>
	private List<ProceduralRoom> rooms = new List<ProceduralRoom>();
	/// <summary>
	/// One bound per house story, taken from the layout's stories; GetHouseGenerationBounds and the
	/// final spawn generation read it.
	/// </summary>
	private List<HouseGenerationBound> houseGenerationBounds;
	/// <summary>
	/// Latch set when the player drops to or below the hide height, so the hiding in
	/// UpdateCurrentPlayerPosition runs once per descent rather than every call.
	/// </summary>
	private bool hasHiddenAllInsideVisuals;

	/// <summary>
	/// Room from the previous UpdateCurrentPlayerRoom call (null when outside any room), used to
	/// detect an inside-to-outside transition.
	/// </summary>
	private ProceduralRoom lastProceduralRoomPlayerWasIn;

	/// <summary>
	/// Names of recently chosen house layouts, kept static so the history carries over between
	/// generator instances and layout choices avoid recent repeats.
	/// </summary>
	private static List<string> houseLayoutsUsed = new List<string>();

	public LevelType chosenLevelType { get; private set; }
	public ProceduralHouseLayout houseLayout { get; private set; }

	/// <summary>
	/// Runs only when the layout has a level theme. It draws one random entry per theme list (null
	/// when a list is empty), and floor stats are drawn only from a parent pick that exists. Every
	/// room then receives the same picks, so all rooms share one structure, kitchen and bathroom
	/// look.
	/// </summary>
	private IEnumerator LoadFinalLevelBasedOnLevelStats()
	{
		if (houseLayout.proceduralLevelTheme != null)
		{
			ProceduralStructureStats structureStats = null;
			if (houseLayout.proceduralLevelTheme.structureThemes.Count > 0) {
				structureStats = houseLayout.proceduralLevelTheme.structureThemes.RandomElement();
			}

			ProceduralKitchenStats kitchenStats = null;
			if (houseLayout.proceduralLevelTheme.kitchenThemes.Count > 0) {
				kitchenStats = houseLayout.proceduralLevelTheme.kitchenThemes.RandomElement();
			}

			ProceduralBathroomStats bathroomStats = null;
			if (houseLayout.proceduralLevelTheme.bathroomThemes.Count > 0) {
				bathroomStats = houseLayout.proceduralLevelTheme.bathroomThemes.RandomElement();
			}

			ProceduralExteriorStats exteriorStats = null;
			if (houseLayout.proceduralLevelTheme.exteriorThemes.Count > 0) {
				exteriorStats = houseLayout.proceduralLevelTheme.exteriorThemes.RandomElement();
			}

			ProceduralFloorStats generalFloorStats = null;
			// The general floor depends on the structure pick; if structureStats is null or has no
			// floors, rooms get a null general floor.
			if (structureStats != null && structureStats.floorStats.Count > 0) {
				generalFloorStats = structureStats.floorStats.RandomElement();
			}

			ProceduralFloorStats bathroomFloorStats = null;
			if (bathroomStats != null && bathroomStats.floorStats.Count > 0) {
				bathroomFloorStats = bathroomStats.floorStats.RandomElement();
			}

			ProceduralFloorStats kitchenFloorStats = null;
			if (kitchenStats != null && kitchenStats.floorStats.Count > 0) {
				kitchenFloorStats = kitchenStats.floorStats.RandomElement();
			}

			foreach (ProceduralRoom room in rooms)
			{
				room.LoadFinalRoomBasedOnLevelStats(houseLayout.proceduralLevelTheme, structureStats, kitchenStats, bathroomStats, exteriorStats, generalFloorStats, bathroomFloorStats, kitchenFloorStats);
			}

			// The exterior walls and pillars coroutine is awaited before furniture is loaded, so
			// the furniture pass sees the finished exterior.
			yield return StartCoroutine(proceduralExteriorHouseStructure.LoadFinalWallsAndPillars(rooms, houseLayout.proceduralLevelTheme, structureStats, exteriorStats));

			HandleLoadingExteriorFurniture(houseLayout.proceduralLevelTheme, structureStats);

			yield return null;
		}
	}

	/// <summary>
	/// Applies one shared theme per furniture group to every piece that has not loaded its final
	/// furniture yet. When a theme list has no selected types, a fixed default is used, so each
	/// group always gets a theme.
	/// </summary>
	private void HandleLoadingExteriorFurniture(ProceduralLevelStats proceduralLevelStats, ProceduralStructureStats structureStats)
	{
		// The unloaded pieces are filtered once, up front; flags set by the loads below do not
		// change which pieces the later groups visit.
		var farmHouseFurnitures = FindObjectsOfType<ProceduralFurniture>().Where(x => !x.hasLoadedFinalFurniture).ToList();
		var kitchenSittingThemeTypes = proceduralLevelStats.kitchenSittingThemeTypes.GetSelectedTypes();
		var chosenKitchenSittingThemeType = kitchenSittingThemeTypes.Count > 0 ? kitchenSittingThemeTypes.RandomElement() : ProceduralKitchenSittingThemeType.Plastic;
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.KitchenChair || x.furnitureType == FurnitureType.KitchenTable)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, chosenKitchenSittingThemeType);
		}

		var diningSittingThemeTypes = proceduralLevelStats.diningSittingThemeTypes.GetSelectedTypes();
		var chosenDiningSittingThemeType = diningSittingThemeTypes.Count > 0 ? diningSittingThemeTypes.RandomElement() : ProceduralDiningSittingThemeType.Plastic;
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.DiningChair || x.furnitureType == FurnitureType.DiningTable)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, chosenDiningSittingThemeType);
		}

		var outdoorSittingThemeTypes = proceduralLevelStats.outdoorSittingThemeTypes.GetSelectedTypes();
		var chosenOutdoorSittingThemeType = outdoorSittingThemeTypes.Count > 0 ? outdoorSittingThemeTypes.RandomElement() : ProceduralOutdoorSittingThemeType.PlasticCyan;
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.OutdoorChair || x.furnitureType == FurnitureType.OutdoorTable)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, chosenOutdoorSittingThemeType);
		}

		var couchThemeTypes = proceduralLevelStats.couchThemeTypes.GetSelectedTypes();
		var chosenCouchThemeType = couchThemeTypes.Count > 0 ? couchThemeTypes.RandomElement() : ProceduralCouchThemeType.Dark;
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.ArmChair || x.furnitureType == FurnitureType.DoubleCouch)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, chosenCouchThemeType);
		}

		// The single cabinet theme drawn here is shared by bedside tables and by every cabinet, so
		// they always match.
		var cabinetThemeTypes = proceduralLevelStats.cabinetThemeTypes.GetSelectedTypes();
		var chosenCabinetThemeType = cabinetThemeTypes.Count > 0 ? cabinetThemeTypes.RandomElement() : ProceduralCabinetThemeType.DarkWood;
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.BedsideTable)))
		{
			furniture.LoadFinalFurnitureBedsideTable(proceduralLevelStats, chosenCabinetThemeType);
		}

		// Cabinets are matched by isCabinet alone, whatever their furnitureType, and every other
		// group excludes them.
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => x.isCabinet))
		{
			furniture.LoadFinalFurnitureCabinets(proceduralLevelStats, chosenCabinetThemeType);
		}

		// Basement-to-outside stairs take the structure stats, not a sitting theme, and get null
		// when no structure theme was drawn.
		foreach (ProceduralFurniture furniture in farmHouseFurnitures.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.StairsBasementToOutside)))
		{
			furniture.LoadFinalFurnitureStairs(structureStats);
		}
	}

	public void SetupPotentialUtilities()
	{
		foreach (ProceduralRoom room in rooms)
		{
			room.SetupPotentialUtilities();
		}
	}

	public void ShowStory(bool state, HouseGenerationBoundType houseGenerationBoundType)
	{
		houseLayout.ShowStory(state, houseGenerationBoundType);
	}

	/// <summary>
	/// Reports the room to analytics, then toggles outside visuals on boundary changes. Going from
	/// inside to outside (or null) shows them once; staying outside does nothing more. Any call
	/// with an inside room hides them, even when moving from one inside room to another.
	/// </summary>
	public void UpdateCurrentPlayerRoom(ProceduralRoom proceduralRoom)
	{
		AnalyticsController.PlayerEnteredRoom(proceduralRoom);

		// Update visuals when player enters or exits a room boundary
		if (proceduralRoom == null || proceduralRoom.IsOutside)
		{
			// Example: the previous room is the kitchen and the new value is null, so outside
			// visuals are shown; a second null call finds the previous value null and shows them
			// again, because null counts as "not previously outside".
			if (lastProceduralRoomPlayerWasIn == null || !lastProceduralRoomPlayerWasIn.IsOutside)
				ShowOutsideVisuals(true);
		}
		else
		{
			ShowOutsideVisuals(false);
		}

		// Stored after the checks so the next call compares against this room.
		lastProceduralRoomPlayerWasIn = proceduralRoom;
	}

	/// <summary>
	/// Only South and East exterior doorways that are currently showing get a black door.
	/// </summary>
	public void ShowBlackDoorsWhereNeeded()
	{
		foreach (ProceduralRoom room in rooms)
		{
			foreach (ProceduralWall wall in room.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_exterior_doorway && (x.direction == CardinalDirection.South || x.direction == CardinalDirection.East)))
			{
				if (wall.isShowing)
					wall.ShowBlackDoor(true);
			}
		}
	}

	/// <summary>
	/// Clears the black doors on the same South and East exterior doorways, whether or not they are
	/// showing.
	/// </summary>
	private void HideBlackDoorsWhereNeeded()
	{
		foreach (ProceduralRoom room in rooms)
		{
			foreach (ProceduralWall wall in room.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_exterior_doorway && (x.direction == CardinalDirection.South || x.direction == CardinalDirection.East)))
			{
				wall.ShowBlackDoor(false);
			}
		}
	}

	/// <summary>
	/// The latch makes the hide and black-door steps run once when the player first reaches or
	/// drops below the threshold. Rising above it only removes the black doors; inside visuals are
	/// not shown again here. ShowOutsideVisuals(false), reached from UpdateCurrentPlayerRoom, is
	/// the path in this class that shows them.
	/// </summary>
	public void UpdateCurrentPlayerPosition(Vector3 playerPosition)
	{
		// If player is at a height which we cannot see the outside visuals, then hide all inside visuals
		if (playerPosition.y <= Singleton<GameSettings>.instance.PlayerYToHideAllInside)
		{
			if (!hasHiddenAllInsideVisuals)
			{
				hasHiddenAllInsideVisuals = true;
				HideInsideVisuals();
				ShowBlackDoorsWhereNeeded();
			}
		}
		else if (hasHiddenAllInsideVisuals)
		{
			hasHiddenAllInsideVisuals = false;
			HideBlackDoorsWhereNeeded();
		}
	}

	/// <summary>
	/// Acts on the first room whose final type matches, and does nothing if there is none or if it
	/// is an outside room.
	/// </summary>
	public void ShowInsideVisualsOfRoomType(ProceduralRoomType roomType, bool turnOnFurniture)
	{
		ProceduralRoom room = rooms.FirstOrNull(x => x.GetFinalProceduralRoomType() == roomType);
		if (room != null && !room.IsOutside)
		{
			room.ShowFloorPanels(true);

			// Interior doorways on the South and East sides are shown, and exterior doorways on
			// those sides lose their black door, so that side of the room reads as open.
			var x1 = room.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_doorway && (x.direction == CardinalDirection.South || x.direction == CardinalDirection.East))
				.ToList();
			var x2 = room.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_exterior_doorway && (x.direction == CardinalDirection.South || x.direction == CardinalDirection.East))
				.ToList();

			x1.ForEach(x => x.Show(true));
			x2.ForEach(x => x.ShowBlackDoor(false));

			if (turnOnFurniture)
				room.ShowFurniture(true, true);
		}
	}

	private void ShowInsideVisuals()
	{
		foreach (ProceduralRoom room in rooms)
		{
			if (!room.IsOutside)
			{
				room.ShowFurniture(true, true);
				room.ShowFloorPanels(true);
			}
		}

		ShowAllInternalDoors(true);
		ShowAllExteriorDoors(true);
	}

	/// <summary>
	/// When called because outside visuals are turning on, Entrance, Hallway and Dining keep their
	/// furniture visible; every other inside room hides it. Floors are hidden unless hideFloors is
	/// false.
	/// </summary>
	private void HideInsideVisuals(bool hideFloors = true, bool isFromOutsideVisualsTurningOn = false)
	{
		foreach (ProceduralRoom room in rooms)
		{
			if (!room.IsOutside)
			{
				if (isFromOutsideVisualsTurningOn)
				{
					if (room.GetFinalProceduralRoomType() != ProceduralRoomType.Entrance &&
					    room.GetFinalProceduralRoomType() != ProceduralRoomType.Hallway &&
					    room.GetFinalProceduralRoomType() != ProceduralRoomType.Dining)
					{
						room.ShowFurniture(false, true);
					}
				}
				else
				{
					room.ShowFurniture(false, true);
				}

				if (hideFloors)
				{
					room.ShowFloorPanels(false);
				}

				// Hides the internal doors of all rooms, so one call has the full effect; later
				// iterations repeat it.
				ShowAllInternalDoors(false);
			}
		}
	}

	/// <summary>
	/// Only doorway walls of inside rooms are changed.
	/// </summary>
	private void ShowAllInternalDoors(bool state)
	{
		foreach (ProceduralRoom room in rooms)
		{
			if (!room.IsOutside)
			{
				room.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_doorway).ToList().ForEach(x => x.ShowDoor(state));
			}
		}
	}

	/// <summary>
	/// Covers single and double exterior doorways in every room, outside rooms included.
	/// </summary>
	private void ShowAllExteriorDoors(bool state)
	{
		foreach (ProceduralRoom room in rooms)
		{
			room.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_exterior_doorway || x.wallType == WallSectionType.wall_exterior_double_doorway).ToList().ForEach(x => x.ShowDoor(state));
		}
	}

	/// <summary>
	/// Main generation coroutine; the numbered comments follow its stages. The WaitForFixedUpdate
	/// yields between stages let the Destroy calls, which Unity applies at the end of the frame,
	/// take effect before the next searches run.
	/// </summary>
	public IEnumerator GenerateCo()
	{
		// Outside the procedural and tutorial scenes the level type is fixed to House and nothing
		// is generated.
		if (!GameController.IsCurrentScene(SceneName.ProceduralLevel) && !GameController.IsCurrentScene(SceneName.ProceduralLevelBuilder)
			&& !GameController.IsCurrentScene(SceneName.Tutorial1) && !GameController.IsCurrentScene(SceneName.Tutorial3))
		{
			chosenLevelType = LevelType.House;
			yield break;
		}

		// 1. get the array of levels we can choose from
		// 2. if LevelType is SpecificHouse, then choose the one number
		// 3. if LevelType is House, then get the array of house level types that we can choose from
		yield return StartCoroutine(ChooseProceduralLevelLayout());

		// 5. load the final layout based on level types
		houseLayout.LoadFinalLayout();

		// 6. load theme based on cycle day
		int cycle = DifficultyController.Get().GetCycle();
		// The theme is chosen from the difficulty cycle, before the exterior structure is looked
		// up under the layout.
		houseLayout.LoadProceduralTheme(cycle);

		proceduralExteriorHouseStructure = houseLayout.GetComponentInChildren<ProceduralExteriorHouseStructure>();

		if (houseLayout == null)
			yield break;

		// One bound per story, in story order; later bound lookups and the spawn generation use
		// this list.
		houseGenerationBounds = houseLayout.proceduralHouseStories.Select(x => x.houseGenerationBounds).ToList();
		AnalyticsController.AddMessage(AnalyticsFlags.newGeneration);

		// Rooms from a previous run are destroyed before the list is cleared, so a second run
		// starts empty.
		foreach (ProceduralRoom room in rooms)
			Destroy(room.gameObject);

		rooms.Clear();

		// Stories other than the ground floor lose every room that is not a porch.
		ProceduralHouseStory[] proceduralHouseStories = houseLayout.proceduralHouseStories.Where(x => x.houseGenerationBounds.houseGenerationBoundType != HouseGenerationBoundType.GroundFloor).ToArray();

		List<ProceduralRoom> roomsToShowAgain = new List<ProceduralRoom>();
		foreach (ProceduralHouseStory proceduralHouseStory in proceduralHouseStories)
		{
			List<ProceduralRoom> roomsToSkipExteriorShowing = proceduralHouseStory.GetComponentsInChildren<ProceduralRoom>(true).Where(room => room.roomType != ProceduralRoomType.Porch).ToList();
			roomsToSkipExteriorShowing.ForEach(room => Destroy(room.gameObject));
			roomsToShowAgain = proceduralHouseStory.GetComponentsInChildren<ProceduralRoom>(true).Where(x => x.roomType == ProceduralRoomType.Porch).ToList();
		}

		yield return new WaitForFixedUpdate();

		// The search includes inactive children; the active template found here supplies the
		// fallback exterior type further down.
		ProceduralLevelLayoutTemplate[] proceduralLevelLayoutTemplates = GetComponentsInChildren<ProceduralLevelLayoutTemplate>(true);
		ProceduralLevelLayoutTemplate foundProceduralLevelLayoutTemplate = proceduralLevelLayoutTemplates.FirstOrNull(x => x.gameObject.activeInHierarchy);

		yield return new WaitForFixedUpdate();

		// 8. active new stuff
		List<ProceduralRoom> proceduralRooms = GetComponentsInChildren<ProceduralRoom>(true).Where(x => x.roomType != ProceduralRoomType.None).ToList();
		// The ground material comes from the first room whose final type is Hallway.
		GameObject primaryNewGroundMeshInLayout = proceduralRooms.FirstOrDefault(x => x.GetFinalProceduralRoomType() == ProceduralRoomType.Hallway).newGroundMesh;
		Material chosenGroundMaterial = primaryNewGroundMeshInLayout ? primaryNewGroundMeshInLayout.GetComponent<MeshRenderer>().material : null;

		// Rooms are added to the field list one by one, so it now holds every child room whose
		// type is not None.
		proceduralRooms.ForEach(room =>
		{
			rooms.Add(room);
		});

		yield return new WaitForFixedUpdate();

		// Dynamic rooms are set up first, with the third argument true.
		rooms.Where(x => x.roomType == ProceduralRoomType.Dynamic).ToList().ForEach(room => room.SetupRoom(false, null, true));

		yield return new WaitForFixedUpdate();

		// For Normal houses, a room is set up again with the third argument false only when it has
		// no intersecting rooms in the stairwell.
		HouseLevelType chosenHouseLevelType = houseLayout.houseLevelType;
		if (chosenHouseLevelType == HouseLevelType.Normal)
		{
			List<ProceduralRoom> roomsWhichCanMoveIntoStairWell = rooms
				.Where(x => ProceduralGenerationExtensions.GetAllIntersectingRoomsInStairwell(this, x).Count == 0)
				.ToList();
			roomsWhichCanMoveIntoStairWell.ForEach(room => room.SetupRoom(false, null, false));
		}

		// With DontLoadInterior every room is destroyed and the list emptied, so later loops over
		// rooms do nothing and interior loading is skipped.
		if (DontLoadInterior)
		{
			rooms.ForEach(r => Destroy(r.gameObject));
			rooms.Clear();
		}

		// 12. Swap any pieces out on the house according to cycle
		for (int cycleIndex = 1; cycleIndex <= DifficultyController.Get().GetCycle(); cycleIndex++)
		{
			// Every cycle from 1 up to the current one has its swappers run, so the swaps add up:
			// on cycle 3, the swaps for cycles 1, 2 and 3 all execute, in that order.
			LevelSceneSpecificStats stats = Singleton<ProceduralHouseLayout>.instance.GetStatsByCycle(cycleIndex);
			if (stats)
			{
				foreach (PrefabSwapper swapper in stats.prefabSwappers)
					swapper.Execute();
			}
		}

		// Each outside room creator builds its room info before registering it.
		ProceduralOutsideRoomCreator[] proceduralOutsideRoomCreators = FindObjectsOfType<ProceduralOutsideRoomCreator>();
		foreach (ProceduralOutsideRoomCreator roomCreator in proceduralOutsideRoomCreators)
		{
			roomCreator.SetupRoomInfo();
			roomCreator.RegisterRoomInfo();
		}

		HouseGenerationBound basementBounds = GetHouseGenerationBounds(HouseGenerationBoundType.Basement);

		if (houseLayout.houseLevelType == HouseLevelType.Normal)
		{
			// Only Normal houses set up utilities, and only for basement rooms.
			List<ProceduralRoom> basementRooms = rooms.Where(x => x.houseGenerationBoundType == HouseGenerationBoundType.Basement).ToList();
			foreach (ProceduralRoom room in basementRooms)
			{
				room.SetupPotentialUtilities();
			}
		}

		// Derives each non-outside structure's type from its exterior wall types; the whole pass
		// is skipped when there is exactly one layout template.
		ProceduralExteriorHouseStructure[] structures = FindObjectsOfType<ProceduralExteriorHouseStructure>();
		for (int i = 0; i < structures.Length; ++i)
		{
			ProceduralExteriorHouseStructure structure = structures[i];
			if (structure.ExteriorStructureType == ExteriorStructureType.Outside || proceduralLevelLayoutTemplates.Length == 1)
				continue;

			// Iterate all wall types to determine overall type of house for this level
			ExteriorStructureType finalType = (i == structures.Length - 1) ? structure.ExteriorStructureType : foundProceduralLevelLayoutTemplate.ExteriorStructureType;

			List<ProceduralExteriorWallType> wallTypes = structure.GetComponentsInChildren<ProceduralExteriorWall>().Select(l => l.ProceduralExteriorWallType).ToList();
			// Checks run from most to least specific and the first match wins. Example: walls with
			// Roof1 and Wall3 give WrapAround; Wall3 alone gives L. With no matching wall type,
			// SizeX 4, SizeY 2 and SizeZ 2 give Large; SizeX 2, SizeY 2 and SizeZ 1 give Medium;
			// anything else gives Small.
			if (wallTypes.Contains(ProceduralExteriorWallType.Roof1) && wallTypes.Contains(ProceduralExteriorWallType.Wall3)) finalType = ExteriorStructureType.WrapAround;
			else if (wallTypes.Contains(ProceduralExteriorWallType.Wall3)) finalType = ExteriorStructureType.L;
			else if (wallTypes.Contains(ProceduralExteriorWallType.Roof3)) finalType = ExteriorStructureType.WideNoIndoorRoof;
			else if (wallTypes.Contains(ProceduralExteriorWallType.Wall4)) finalType = ExteriorStructureType.WideOverhang;
			else if (wallTypes.Contains(ProceduralExteriorWallType.Roof1)) finalType = ExteriorStructureType.Wide;
			else if (wallTypes.Contains(ProceduralExteriorWallType.Wall2)) finalType = ExteriorStructureType.LargeOverhang;
			else if (wallTypes.Contains(ProceduralExteriorWallType.Roof2)) finalType = ExteriorStructureType.Large;
			else if ((structure.SizeX > 3 || structure.SizeY > 3) && structure.SizeZ > 1) finalType = ExteriorStructureType.Large;
			else if (structure.SizeX > 1 && structure.SizeY > 1) finalType = ExteriorStructureType.Medium;
			else finalType = ExteriorStructureType.Small;

			structure.SetExteriorStructureType(finalType);
		}

		Transform cachedLevelLayoutFinal = houseLayout.transform;
		ProceduralLevelLayoutTemplate levelLayoutTemplate = GetComponentsInChildren<ProceduralLevelLayoutTemplate>().FirstOrNull(x => x.gameObject.activeInHierarchy);
		// When the active template has an onlyOnExteriorRoof object, each of its Roof3 walls is
		// replaced by a copy of the wall found under the first child of the first Outside
		// structure.
		if (levelLayoutTemplate.onlyOnExteriorRoof)
		{
			ProceduralExteriorHouseStructure[] structures2 = FindObjectsOfType<ProceduralExteriorHouseStructure>();
			ProceduralExteriorHouseStructure firstOrDefaultExterior = structures2.FirstOrDefault(struc => struc.ExteriorStructureType == ExteriorStructureType.Outside);

			for (int i = 0; i < levelLayoutTemplate.onlyOnExteriorRoof.transform.childCount; ++i)
			{
				ProceduralExteriorWall exteriorWall = levelLayoutTemplate.onlyOnExteriorRoof.transform.GetChild(i).GetComponentInChildren<ProceduralExteriorWall>();
				if (exteriorWall && exteriorWall.ProceduralExteriorWallType == ProceduralExteriorWallType.Roof3 && firstOrDefaultExterior)
				{
					ProceduralExteriorWall wallToReplaceWith = firstOrDefaultExterior.transform.GetChild(0).GetComponentInChildren<ProceduralExteriorWall>();
					// The copy is placed at the old wall's parent position with identity rotation,
					// takes the source's name and joins the same parent.
					Transform wallToReplace = Instantiate(wallToReplaceWith.transform, exteriorWall.transform.parent.position, Quaternion.identity);
					wallToReplace.name = wallToReplaceWith.name;
					wallToReplace.SetParent(exteriorWall.transform.parent);
					// DestroyImmediate removes the old wall at once, so later FindObjectsOfType
					// searches in this run do not find it.
					DestroyImmediate(exteriorWall.gameObject);
				}
			}
		}

		// Runs only when onlyOnExteriorRoof is set.
		if (levelLayoutTemplate.onlyOnExteriorRoof)
			levelLayoutTemplate.onlyOnExteriorRoof.transform.SetParent(cachedLevelLayoutFinal);

		// Every prefab swapper in the scene is run here, after the cycle-specific ones above;
		// combo swappers run afterwards.
		PrefabSwapper[] faceSwapper = FindObjectsOfType<PrefabSwapper>();
		for (int f = 0; f < faceSwapper.Length; ++f)
		{
			faceSwapper[f].Execute();
		}

		PrefabSwapperCombo[] comboSwapper = FindObjectsOfType<PrefabSwapperCombo>();
		for (int f = 0; f < comboSwapper.Length; ++f)
		{
			comboSwapper[f].Execute();
		}

		ProceduralWallWindow[] procWindows = FindObjectsOfType<ProceduralWallWindow>();
		for (int i = 0; i < procWindows.Length; ++i)
		{
			procWindows[i].MakeWindowFaceRightDirection();
		}

		foreach (ProceduralRoom proceduralRoom in rooms)
		{
			// An exterior wall shows its bottom piece only when it does not overlap a wall of
			// another room.
			proceduralRoom.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_exterior).ToList().ForEach(x => { if (!x.IsOverlappingWithOtherWall(rooms)) x.ShowBottomWallPiece(true); });
		}

		// Each room-specific toggler controls the sibling right after it in the hierarchy, so a
		// toggler must not be its parent's last child. Its collider's half-size and that sibling's
		// rotation define the box used to find walls. The toggler object is destroyed after Init.
		RoomSpecificWallToggler[] specificToggler = FindObjectsOfType<RoomSpecificWallToggler>();
		foreach (RoomSpecificWallToggler wallToggler in specificToggler)
		{
			Transform toggleParent = wallToggler.transform.parent.GetChild(wallToggler.transform.GetSiblingIndex() + 1);
			Vector3 halfSize = wallToggler.GetComponent<Collider>().bounds.size / 2f;
			List<ProceduralWall> allWallsUnderBox = wallToggler.GetAllWallsUnderBox(halfSize, toggleParent.rotation);
			wallToggler.Init(allWallsUnderBox, toggleParent);
			Destroy(wallToggler.gameObject);
		}

		ProceduralExteriorWallToggler[] extWallToggle = FindObjectsOfType<ProceduralExteriorWallToggler>();
		foreach (ProceduralExteriorWallToggler toggler in extWallToggle)
		{
			Transform getParent = toggler.transform.parent.GetChild(toggler.transform.GetSiblingIndex() + 1);
			// Only exterior walls whose name, lower-cased, contains "stair" are handed to the
			// toggler; the toggler object itself is kept.
			List<ControlledByWallToggler> allExtNonstairsWalls = getParent.GetComponentsInChildren<ProceduralExteriorWall>().Where(x => x.Name.ToLower().Contains("stair")).ToList<ControlledByWallToggler>();
			toggler.Init(allExtNonstairsWalls, getParent);
		}

		// Every wall of every room sets its parent transform once all structural changes are done.
		rooms.ForEach(x => x.GetAllWalls().ForEach(wall => wall.SetWallParentTransform()));

		// Greybox mode destroys all rooms, so theme loading and room setup below see an empty
		// list.
		if (Singleton<GameController>.instance.greyboxMode)
		{
			rooms.ToList().ForEach(x => Destroy(x.gameObject));
			rooms.Clear();
		}

		yield return new WaitForFixedUpdate();

		if (houseLayout != null && !Singleton<GameController>.instance.greyboxMode)
		{
			// Follows the debugLayout chain to its last link; props are loaded from that link, not
			// from houseLayout itself.
			ProceduralLevelLayout temp = houseLayout;

			while (temp.debugLayout)
				temp = temp.debugLayout;

			// Themes are applied first; props load afterwards, and only when interior loading is
			// on.
			yield return StartCoroutine(LoadFinalLevelBasedOnLevelStats());

			if (!DontLoadInterior)
				yield return StartCoroutine(temp.LoadProps());

			yield return new WaitForFixedUpdate();
		}

		// In rooms that need the brick theme, all walls are turned off, and then each exterior
		// wall is turned back on. Since every wall was just deactivated, all exterior walls pass
		// the check, so only exterior walls stay active; facade walls skip the type reset.
		rooms.Where(room => room.strictlyNeedsBrickWallTheme).ToList().ForEach(x => x.GetAllWalls().ForEach(w => w.gameObject.SetActive(false)));

		foreach (ProceduralRoom proceduralRoom in rooms.Where(room => room.strictlyNeedsBrickWallTheme))
		{
			proceduralRoom.GetAllWalls().Where(x => x.wallType == WallSectionType.wall_exterior).ToList().ForEach(w =>
			{
				if (!w.gameObject.activeInHierarchy)
				{
					w.gameObject.SetActive(true);
					if (!(w as FacadeWall))
					{
						w.SetWallTypeGame(w.wallType);
					}
				}
			});

		}

		// Final setup pass: each room is set up against itself and then registers its info. It
		// iterates a copy of the list.
		rooms.ToList().ForEach(x => { x.SetupRoom(true, x); x.RegisterRoomInfo(); });

		if (!DontLoadInterior)
		{
			Transform newChangableParts = houseLayout.transform;
			// Generators are activated and run one at a time, each finishing before the next
			// starts.
			ProceduralGenerator[] generators = newChangableParts.GetComponentsInChildren<ProceduralGenerator>(true);
			for (int i = 0; i < generators.Length; ++i)
			{
				ProceduralGenerator generator = generators[i];
				generator.gameObject.SetActive(true);
				yield return StartCoroutine(generator.Generate());
			}

			// 10. Find an internal door and use that for the start room
			if (houseLayout.houseLevelType == HouseLevelType.Normal)
			{
				List<ProceduralWall> nonDoorWalls = rooms.SelectMany(rom => rom.GetAllWalls().Where(w => w.wallType != WallSectionType.wall_exterior_doorway)).ToList();
				List<ProceduralRoom> porchRooms1 = nonDoorWalls.Select(wwl => wwl.room).Where(rom => rom.roomType == ProceduralRoomType.Porch && !rom.IsOutside).ToList();
				// Rooms that need a door get one; then every outside-facing wall that is not
				// already an exterior doorway is set to one.
				foreach (ProceduralRoom room in rooms)
				{
					if (room.NeedsDoorCreatedInRoom)
						CreateDoorInRoom(room);
				}

				List<ProceduralWall> allWallsOnOutside = rooms.SelectMany(rm => rm.GetAllWalls()).Where(w => w.isOnOutside && w.wallType != WallSectionType.wall_exterior_doorway).ToList();
				foreach (ProceduralWall proceduralWall in allWallsOnOutside)
				{
					proceduralWall.SetWallTypeGame(WallSectionType.wall_exterior_doorway);
				}

				// A wall counts as a porch wall when its porchMustConnectToWithName equals some
				// room's name. The wall named porchMustConnectToWithNameWall in that room then
				// copies the porch wall's active state. That named wall must exist, since First
				// throws otherwise.
				List<ProceduralWall> porchWalls = rooms
					.SelectMany(rom => rom.GetAllWalls())
					.Where(w => rooms.FirstOrNull(x => { return ((UnityEngine.Object)x).name == w.porchMustConnectToWithName; }) != null)
					.ToList();

				porchWalls.ForEach(wall =>
				{
					ProceduralWall porchWallConnection = rooms.FirstOrNull(x => { return ((UnityEngine.Object)x).name == wall.porchMustConnectToWithName; }).GetAllWalls().First(x => ((UnityEngine.Object)x).name == wall.porchMustConnectToWithNameWall);
					porchWallConnection.gameObject.SetActive(wall.gameObject.activeInHierarchy);
				});

				yield return new WaitForFixedUpdate();

				// Bound togglers are pointed at their next sibling, the same layout rule as the
				// other togglers.
				RoomBoundWallToggler[] boundToggler = FindObjectsOfType<RoomBoundWallToggler>();
				foreach (RoomBoundWallToggler toggler in boundToggler)
				{
					Transform getParent = toggler.transform.parent.GetChild(toggler.transform.GetSiblingIndex() + 1);
					toggler.SetControlledBy(getParent);
				}

				// Pillars update after the wall states above are final and a fixed-update wait has
				// passed, so they match the walls.
				foreach (PillarControlledByWalls pillarController in newChangableParts.GetComponentsInChildren<PillarControlledByWalls>(true))
				{
					pillarController.UpdatePillarStates();
				}

				yield return new WaitForFixedUpdate();

				// A basement room with useExistingFloorRoomCenter is matched to the ground-floor
				// room whose GetCenterOfRoom().ToString() equals that text. The floor panels of
				// the rooms that point at the basement room's center then ignore collisions with
				// that ground room's cube or plane floor collider. Which collider is used depends
				// on the type of the first such panel.
				ProceduralRoom basementRoomOnExterior = rooms.FirstOrNull(rm => rm.houseGenerationBoundType == HouseGenerationBoundType.Basement && !string.IsNullOrEmpty(rm.useExistingFloorRoomCenter));
				if (basementRoomOnExterior)
				{
					int foundExistingFloor = rooms.IndexOf(rooms.Where(x => x.GetCenterOfRoom().ToString() == basementRoomOnExterior.useExistingFloorRoomCenter && x.houseGenerationBoundType == HouseGenerationBoundType.GroundFloor).First());
					BoxCollider floorPanelCollider = rooms.Where(room => room.useExistingFloorRoomCenter == basementRoomOnExterior.GetCenterOfRoom().ToString()).SelectMany(room => room.GetAllFloorPanels()).First().floorPanelType == ProceduralGenerationFloorPanelType.Cube ? rooms[foundExistingFloor].cubeFloorPanel : rooms[foundExistingFloor].planeFloorPanel;
					rooms.Where(room => room.useExistingFloorRoomCenter == basementRoomOnExterior.GetCenterOfRoom().ToString())
						.SelectMany(room => room.GetAllFloorPanels()).ToList()
						.ForEach(panel => panel.IgnoreCollisions(floorPanelCollider));
				}
			}
		}

		// Each bedroom recalculates the first of its custom spawn bounds.
		Bedroom[] bedRooms = FindObjectsOfType<Bedroom>();
		for (int i = 0; i < bedRooms.Length; i++)
		{
			bedRooms[i].GetComponent<EnemySpawnBounds>().customBounds[0].CalculateBounds();
		}

		// Entrance, Hallway and Dining spawn bounds are adjusted. A room without spawn bounds is
		// asserted to be Dining.
		System.Collections.Generic.List<ProceduralRoom> roomsToMoveOutsideOfBedroom = rooms.Where(x => x.GetFinalProceduralRoomType() == ProceduralRoomType.Entrance || x.GetFinalProceduralRoomType() == ProceduralRoomType.Hallway || x.GetFinalProceduralRoomType() == ProceduralRoomType.Dining).ToList();
		foreach (ProceduralRoom roomToMove in roomsToMoveOutsideOfBedroom)
		{
			EnemySpawnBounds enemySpawnBounds = roomToMove.GetComponentInChildren<EnemySpawnBounds>();
			if (enemySpawnBounds)
			{
				// Bounds are picked by exact y: one at the layout's y minus 3, and at the layout's
				// y the one with the lowest x and the one with the highest x. Each needs a match,
				// since First throws otherwise. If only one bound sits at the layout's y, it is
				// both the lowest and the highest.
				int belowIndex = enemySpawnBounds.customBounds.IndexOf(enemySpawnBounds.customBounds.Where(x => x.transform.position.y.Equals(houseLayout.transform.position.y - 3f)).First());
				int mostOutisdeIndex = enemySpawnBounds.customBounds.IndexOf(enemySpawnBounds.customBounds.Where(x => x.transform.position.y.Equals(houseLayout.transform.position.y)).OrderBy(var => var.transform.position.x).First());
				int mostInsideIndex = enemySpawnBounds.customBounds.IndexOf(enemySpawnBounds.customBounds.Where(x => x.transform.position.y.Equals(houseLayout.transform.position.y)).OrderByDescending(var => var.transform.position.x).First());

				enemySpawnBounds.customBounds[belowIndex].customSizeToMoveBy = new Vector3(-6, 0, 0);
				enemySpawnBounds.customBounds[belowIndex].CalculateBounds();

				enemySpawnBounds.customBounds[mostOutisdeIndex].customSizeToMoveBy = new Vector3(-6, 0, 0);
				enemySpawnBounds.customBounds[mostOutisdeIndex].CalculateBounds();

				enemySpawnBounds.customBounds[mostInsideIndex].customSizeToMoveBy = new Vector3(-6, 0, 0);
				// The innermost bound also gets its x range opened from 0 to int.MaxValue before
				// it is recalculated.
				enemySpawnBounds.customBounds[mostInsideIndex].maxPositionWhenParentIsRoombound = new Vector3(int.MaxValue, 0, 0);
				enemySpawnBounds.customBounds[mostInsideIndex].minPositionWhenParentIsRoombound = new Vector3(0, 0, 0);
				enemySpawnBounds.customBounds[mostInsideIndex].CalculateBounds();
			}
			else
			{
				Debug.Assert(roomToMove.GetFinalProceduralRoomType() == ProceduralRoomType.Dining);
			}
		}

		// Prefab swappers run again after the spawn-bound changes.
		PrefabSwapper[] faceSwappers = FindObjectsOfType<PrefabSwapper>();
		for (int f = 0; f < faceSwappers.Length; ++f)
		{
			PrefabSwapper prefabSwapper = faceSwappers[f];
			prefabSwapper.Execute();
		}

		houseLayout.CreateHouseBounds();

		// 9. turn on all pieces of tutorial items
		NewTutorialSpecificAsset[] newTutorialItems = houseLayout.GetComponentsInChildren<NewTutorialSpecificAsset>(true);
		// Tutorial-only assets are turned on in a tutorial game and destroyed otherwise.
		for (int i = 0; i < newTutorialItems.Length; i++)
		{
			NewTutorialSpecificAsset newTutorialItem = newTutorialItems[i];
			if (Singleton<GameController>.instance.tutorialGame == TutorialGame.Yes)
			{
				newTutorialItem.gameObject.SetActive(true);
			}
			else
			{
				Destroy(newTutorialItem.gameObject);
			}
		}


		yield return new WaitForFixedUpdate();

		// Random child choices are made late, after swappers and tutorial assets have settled the
		// hierarchy.
		ProceduralChooseRandomChild[] childChoosers = FindObjectsOfType<ProceduralChooseRandomChild>();
		for (int f = 0; f < childChoosers.Length; ++f)
		{
			childChoosers[f].Choose();
		}

		yield return new WaitForFixedUpdate();

		// 22. Get rid of evidence object spawns in the porch
		EvidenceObjectSpawnPoint[] allEvidenceSpawns = rooms.Where(x => x.GetFinalProceduralRoomType() == ProceduralRoomType.Porch).SelectMany(x => x.GetComponentsInChildren<EvidenceObjectSpawnPoint>(true)).ToArray();
		// Porch evidence spawn points are destroyed immediately; the same array is then passed to
		// the ground-floor bound's enemy spawn generation. The ground-floor bound must exist,
		// since First throws otherwise.
		for (int w = 0; w < allEvidenceSpawns.Length; ++w)
		{
			DestroyImmediate(allEvidenceSpawns[w].gameObject);
		}
		yield return StartCoroutine(houseGenerationBounds.First(x => x.houseGenerationBoundType == HouseGenerationBoundType.GroundFloor).GenerateEnemySpawnsCo(allEvidenceSpawns, false));
		// For each story bound, evidence spawns are generated from all of its spawn points and
		// from the thought and brain subsets, and then enemy spawns are generated. Each step
		// finishes before the next one starts.
		foreach (HouseGenerationBound bounds in houseGenerationBounds)
		{
			List<ProceduralRoom> roomsInBounds = bounds.AllRoomsInHouseGenerationBounds.ToList();

			EvidenceObjectSpawnPoint[] allEvidenceObjectSpawnPoints = roomsInBounds.SelectMany(x => x.GetComponentsInChildren<EvidenceObjectSpawnPoint>(true)).ToArray();
			List<EvidenceObjectSpawnPoint> allThoughtObjectSpawnPoints = roomsInBounds.SelectMany(x => x.GetComponentsInChildren<EvidenceObjectSpawnPoint>(true).Where(var => var.thoughtEvidenceName != ThoughtEvidenceName.None)).ToList();
			EvidenceObjectSpawnPoint[] allBrainObjectSpawnPoints = roomsInBounds.SelectMany(x => x.GetComponentsInChildren<EvidenceObjectSpawnPoint>(true).Where(var => var.brainEvidenceType != BrainEvidenceType.None)).ToArray();

			yield return StartCoroutine(bounds.GenerateEvidenceObjectSpawnsCo(allEvidenceObjectSpawnPoints, allThoughtObjectSpawnPoints, allBrainObjectSpawnPoints));
			yield return StartCoroutine(bounds.GenerateEnemySpawnsCo());
		}
	}

	/// <summary>
	/// Turns one random canBeDoor wall into an exterior doorway, if the room has any. When
	/// MustConnectTo is set, it links to the first room of that type (DynamicType for Dynamic
	/// rooms) on the same bound type. connectingRoom stays null when no such room is found.
	/// </summary>
	private void CreateDoorInRoom(ProceduralRoom room)
	{
		List<ProceduralWall> allValidWalls = room.GetAllWalls().Where(w => w.canBeDoor).ToList();
		if (allValidWalls.Count > 0)
		{
			ProceduralWall chosenWallForExteriorDoor = allValidWalls.RandomElement();
			chosenWallForExteriorDoor.SetWallTypeGame(WallSectionType.wall_exterior_doorway);
		}

		if (room.MustConnectTo != ProceduralRoomType.None)
		{
			ProceduralRoom connectingRoom = null;
			foreach (ProceduralRoom rm in rooms)
			{
				var roomType = rm.roomType == ProceduralRoomType.Dynamic ? rm.DynamicType : rm.roomType;
				if (roomType == room.MustConnectTo && room.houseGenerationBoundType == rm.houseGenerationBoundType)
				{
					connectingRoom = rm;
					break;
				}
			}

			ProceduralGenerationExtensions.CreateDoorToRoom(room, connectingRoom, rooms);
		}
	}

	/// <summary>
	/// Puts a matching prefab room beside the dynamic room under the same parent and deactivates
	/// the original. A null from GetRandomDynamicRoom leaves the original untouched.
	/// </summary>
	private ProceduralRoom ReplaceDynamicRoomWithChosenSize(ProceduralRoom dynamicRoom)
	{
		ProceduralRoom replacementRoom = GetRandomDynamicRoom(dynamicRoom);
		if (replacementRoom == null)
		{
			return null;
		}

		replacementRoom.transform.SetParent(dynamicRoom.transform.parent);
		replacementRoom.name = "dynamic " + dynamicRoom.DynamicType.ToString();
		dynamicRoom.gameObject.SetActive(false);
		return replacementRoom;
	}

	/// <summary>
	/// Swaps the placeholder for a matching prefab in the given list, which is the parameter and
	/// not the field. It sets newRoomParentTransform instead of parenting directly and deactivates
	/// the placeholder. A null result leaves both list and placeholder unchanged.
	/// </summary>
	private ProceduralRoom ReplaceProceduralRoomWithRealRoom(ProceduralRoom proceduralRoom, List<ProceduralRoom> rooms, bool useGridToCheckEachPosition)
	{
		ProceduralRoom replacementRoom = GetRandomRoom(proceduralRoom, useGridToCheckEachPosition);
		if (replacementRoom == null)
		{
			return null;
		}

		replacementRoom.newRoomParentTransform = proceduralRoom.transform.parent;
		ProceduralRoomType roomName = proceduralRoom.roomType == ProceduralRoomType.Dynamic ? proceduralRoom.DynamicType : proceduralRoom.roomType;
		replacementRoom.name = roomName.ToString();
		rooms.Add(replacementRoom);
		rooms.Remove(proceduralRoom);
		proceduralRoom.gameObject.SetActive(false);

		return replacementRoom;
	}

	/// <summary>
	/// Prefabs load from a Resources folder built from the first selected level type's description
	/// and the dynamic type, in shuffled order. Each candidate is set up against the dynamic room
	/// and kept if it fits inside; rejects are destroyed. When none fits it throws with the folder
	/// path.
	/// </summary>
	private ProceduralRoom GetRandomDynamicRoom(ProceduralRoom dynamicRoom)
	{
		var allRoomPrefabs = Resources.LoadAll<GameObject>("Procedural/" + chosenLevelType.GetSelectedTypes().First().ToDescription() + "/rooms/dynamic/" + dynamicRoom.DynamicType.ToString()).ToList();

		allRoomPrefabs.Shuffle();

		foreach (GameObject prefab in allRoomPrefabs)
		{
			GameObject insideRoomGameObject = (GameObject)Instantiate(prefab);
			ProceduralRoom roomPrefab = insideRoomGameObject.GetComponent<ProceduralRoom>();
			roomPrefab.SetupRoom(false, dynamicRoom);

			if (ProceduralGenerationExtensions.CanBePlacedInsideRoom(roomPrefab, dynamicRoom))
			{
				return roomPrefab;
			}
			else
			{
				Destroy(roomPrefab.gameObject);
				continue;
			}
		}
		throw new UnityException("couldn't find a dynamic room to replace: " + dynamicRoom.DynamicType + ". Put in path: Procedural/" + chosenLevelType.GetSelectedTypes().First().ToDescription() + "/rooms/dynamic/" + dynamicRoom.DynamicType.ToString());
	}

	/// <summary>
	/// Loads shuffled prefabs for the room's effective type. StairsUpper candidates must fit inside
	/// the room. In grid mode each candidate is tried at every offset from -10 to 10 on both axes
	/// (21 × 21 = 441), and the first offset with the same wall structure has its door layout
	/// copied. Otherwise only offset (0, 0) is tried. Returns null when nothing matches.
	/// </summary>
	private ProceduralRoom GetRandomRoom(ProceduralRoom room, bool useGridToCheckEachPosition)
	{
		ProceduralRoomType roomType = room.roomType == ProceduralRoomType.Dynamic ? room.DynamicType : room.roomType;
		var allRoomPrefabs = Resources.LoadAll<GameObject>("Procedural/" + chosenLevelType.GetSelectedTypes().First().ToDescription() + "/rooms/" + roomType.ToString()).ToList();

		allRoomPrefabs.Shuffle();

		foreach (GameObject prefab in allRoomPrefabs)
		{
			GameObject insideRoomGameObject = (GameObject)Instantiate(prefab);
			ProceduralRoom roomPrefab = insideRoomGameObject.GetComponent<ProceduralRoom>();
			roomPrefab.SetupRoom(false, room);

			if (roomType == ProceduralRoomType.StairsUpper)
			{
				if (ProceduralGenerationExtensions.CanBePlacedInsideRoom(roomPrefab, room))
				{
					return roomPrefab;
				}
				else
				{
					Destroy(roomPrefab.gameObject);
				}
			}
			else if (useGridToCheckEachPosition)
			{
				for (int i = -10; i <= 10; i++)
				{
					for (int j = -10; j <= 10; j++)
					{
						if (ProceduralGenerationExtensions.HasSameWallStructureAsRoom(roomPrefab, room, i, j))
						{
							ProceduralGenerationExtensions.CopyWallDoorStructure(roomPrefab, room, i, j);
							return roomPrefab;
						}
						else
						{
							continue;
						}
					}
				}
				Destroy(roomPrefab.gameObject);
			}
			else
			{
				if (ProceduralGenerationExtensions.HasSameWallStructureAsRoom(roomPrefab, room, 0, 0))
				{
					ProceduralGenerationExtensions.CopyWallDoorStructure(roomPrefab, room, 0, 0);
					return roomPrefab;
				}
				else
				{
					Destroy(roomPrefab.gameObject);
					continue;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Toggles registered hide-on-enter objects, skipping null entries. It then collects the South
	/// and East exterior walls, doorways and windows, plus every exterior pillar. Outside greybox
	/// mode it adds the exterior structure's walls and pillars, so GenerateCo must have set that
	/// structure first.
	/// </summary>
	private void ShowOutsideVisuals(bool state)
	{
		foreach (ProceduralHideObjectOnHouseEntered houseObject in ProceduralHideObjectOnHouseEntered.ObjectsToHide)
		{
			if (houseObject != null)
				houseObject.Toggle(state);
		}

		List<ProceduralWall> outsideWalls = new List<ProceduralWall>();
		List<ProceduralPillar> outsidePillars = new List<ProceduralPillar>();
		foreach (ProceduralRoom room in rooms)
		{
			outsideWalls.AddRange(room.GetAllWalls().Where(wall => (wall.wallType == WallSectionType.wall_exterior || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_exterior_double_doorway) && (wall.direction == CardinalDirection.East || wall.direction == CardinalDirection.South)).ToList());
			outsideWalls.AddRange(room.GetAllWalls().Where(wall => wall.wallType == WallSectionType.wall_window && (wall.direction == CardinalDirection.East || wall.direction == CardinalDirection.South)).ToList());

			outsidePillars.AddRange(room.GetAllPillars().Where(pillar => pillar.pillarType == PillarSectionType.pillar_exterior));
		}

		if (!Singleton<GameController>.instance.greyboxMode)
		{
			outsideWalls.AddRange(proceduralExteriorHouseStructure.GetAllWalls());
			outsidePillars.AddRange(proceduralExteriorHouseStructure.GetAllPillars());
		}

		// Pieces controlled by a specific wall toggler are left to that toggler.
		outsideWalls.Where(x => !x.isControlledBySpecificWallToggle).ToList().ForEach(wall =>
		{
			wall.Show(state);
		});

		outsidePillars.Where(x => !x.isControlledBySpecificWallToggle).ToList().ForEach(pillar =>
		{
			pillar.Show(state);
		});

		// Inside visuals go the opposite way. Turning outside on hides inside furniture but keeps
		// the floors and the Entrance, Hallway and Dining furniture; turning it off shows
		// everything inside.
		if (state)
		{
			HideInsideVisuals(false, true);
		}
		else
		{
			ShowInsideVisuals();
		}
	}

	/// <summary>
	/// Returns the first bound of the given type, or null if none matches; houseGenerationBounds
	/// must already be set by GenerateCo.
	/// </summary>
	public HouseGenerationBound GetHouseGenerationBounds(HouseGenerationBoundType houseGenerationBoundType)
	{
		return houseGenerationBounds.FirstOrDefault(x => x.houseGenerationBoundType == houseGenerationBoundType);
	}

	protected override void Awake()
	{
		base.Awake();
		// The static flag follows the inspector value, and then every debug option is cleared when
		// this is not a debug build.
		DebugRooms = ShowDebugRooms;

		// If not a debug build, don't show debug visuals
		if (!Debug.isDebugBuild)
		{
			DebugRooms = false;
			DebugGeneration = false;
			ShowDebugRooms = false;
			UseLayoutMode = false;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Same scene guard as GenerateCo: other scenes get level type House.
		if (!GameController.IsCurrentScene(SceneName.ProceduralLevel) && !GameController.IsCurrentScene(SceneName.ProceduralLevelBuilder)
			&& !GameController.IsCurrentScene(SceneName.Tutorial1) && !GameController.IsCurrentScene(SceneName.Tutorial3))
		{
			chosenLevelType = LevelType.House;
			return;
		}
	}

	/// <summary>
	/// If a house layout already exists in the scene, only the level type is chosen. Otherwise a
	/// House level type also picks a house level type and instantiates a layout of that type,
	/// avoiding recent picks. Other level types instantiate nothing here.
	/// </summary>
	public IEnumerator ChooseProceduralLevelLayout()
	{
		ProceduralHouseLayout foundHouseLayout = FindObjectOfType<ProceduralHouseLayout>();
		if (foundHouseLayout == null)
		{
			chosenLevelType = GameController.Config.levelType.GetSelectedTypes().RandomElement();
			if (chosenLevelType == LevelType.House)
			{
				HouseLevelType chosenHouseLevelType = GameController.Config.houseLevelType.GetSelectedTypes().RandomElement();

				// Every Final layout in the folder for the first selected level type is loaded,
				// and those whose houseLevelType matches are kept.
				var allLayoutsOfType = Resources.LoadAll<GameObject>("Procedural/" + chosenLevelType.GetSelectedTypes().First().ToDescription() + "/Layouts/Final");
				List<GameObject> layoutsOfType = new List<GameObject>();
				foreach (GameObject layoutPrefab in allLayoutsOfType)
				{
					if (layoutPrefab.GetComponent<ProceduralHouseLayout>().houseLevelType == chosenHouseLevelType)
					{
						layoutsOfType.Add(layoutPrefab);
					}
				}

				List<GameObject> layoutsOfTypeNotYetUsed = new List<GameObject>(layoutsOfType);

				// Layouts named in the recent-use history are excluded; if that leaves none, the
				// next branch picks from the full set of matching layouts.
				foreach (string houseLayoutName in houseLayoutsUsed)
				{
					layoutsOfTypeNotYetUsed.RemoveAll(x => x.name == houseLayoutName);
				}

				if (layoutsOfTypeNotYetUsed.Count > 0)
				{
					GameObject chosenHouseLayout = layoutsOfTypeNotYetUsed.RandomElement();
					houseLayoutsUsed.Add(chosenHouseLayout.name);
					// The history keeps 2 names, or 1 when there are 2 or 3 matching layouts.
					// Example with layouts A, B and C: pick B, giving history [B]; the next run
					// excludes B and picks A, giving [B, A], which is over 1, so B is dropped and
					// [A] remains. Only the last pick is avoided.
					int maxAmount = 2;
					if (layoutsOfType.Count == 2 || layoutsOfType.Count == 3)
					{
						maxAmount = 1;
					}
					if (houseLayoutsUsed.Count > maxAmount)
					{
						houseLayoutsUsed.RemoveAt(0);
					}
					Instantiate(chosenHouseLayout);
				}
				else if (layoutsOfType.Count > 0)
				{
					GameObject chosenHouseLayout = layoutsOfType.RandomElement();
					houseLayoutsUsed.Add(chosenHouseLayout.name);
					int maxAmount = 2;
					if (layoutsOfType.Count == 2 || layoutsOfType.Count == 3)
					{
						maxAmount = 1;
					}
					if (houseLayoutsUsed.Count > maxAmount)
					{
						houseLayoutsUsed.RemoveAt(0);
					}
					Instantiate(chosenHouseLayout);
				}
				else
				{
					// Thrown when no Final layout matches the chosen house level type.
					throw new UnityException("didn't find any house layouts with type " + chosenHouseLevelType.ToDescription());
				}
			}
		}
		else
		{
			chosenLevelType = GameController.Config.levelType.GetSelectedTypes().RandomElement();
		}


		// The end-of-frame wait comes before the lookup, so houseLayout is found whether it was
		// already in the scene or just instantiated.
		yield return new WaitForEndOfFrame();
		houseLayout = FindObjectOfType<ProceduralHouseLayout>();
	}
}
