/*
 * Chooses a house layout's orientation in Awake: normal, rotated, flipped, or flipped and rotated.
 * A static history keeps recent layouts from repeating an orientation. LoadFinalLayout then
 * applies the choice to the layout transform, the active car inventory object, the rooms, the yard
 * decors and the tree areas. Awake must run first, because it sets flipHorizontally, rotateCCW and
 * currentOrientation. The van start and player offset lookups read the child named after the
 * orientation: "normal", "flip", "rot" or "flip_rot". Other methods show stories by bound type,
 * pick a theme per cycle and fit story bounds to the floor panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProceduralHouseLayout : ProceduralLevelLayout
{
	/// <summary>
	/// LoadProceduralTheme replaces this when a cycle entry names a theme.
	/// </summary>
	public ProceduralLevelStats proceduralLevelTheme;

	public HouseLevelType houseLevelType;

	/// <summary>
	/// When true, Awake ignores the two flags below and sets them from the orientation it picks.
	/// Awake forces it true when the level is loaded from the menu, except in Tutorial1.
	/// </summary>
	public bool randomLayout;

	public bool flipHorizontally;

	public bool rotateCCW;

	public bool dontReplaceDynamicRooms;

	/// <summary>
	/// ResetScalesAndRotations detaches and reattaches this together with the stories.
	/// </summary>
	public Transform env;

	public GameObject vanStartingPoints;

	public List<ProceduralHouseLayoutOrientations> excludedOrientations;

	/// <summary>
	/// Static, so it is shared by every layout for the life of the application. Awake trims it to
	/// the two most recent orientations.
	/// </summary>
	private static List<ProceduralHouseLayoutOrientations> layoutOrientationsUsed = new List<ProceduralHouseLayoutOrientations>();

	/// <summary>
	/// Set only in Awake. FlipRotateDecors reads this value, not the two flags.
	/// </summary>
	private ProceduralHouseLayoutOrientations currentOrientation;

	public List<ProceduralHouseStory> proceduralHouseStories
	{
		get;
		private set;
	}

	public void ToggleStoriesInEditor(HouseGenerationBoundType boundTypes)
	{
		foreach (ProceduralHouseStory proceduralHouseStory in base.GetComponentsInChildren<ProceduralHouseStory>(true))
		{
			proceduralHouseStory.gameObject.SetActive(boundTypes.HasFlag(proceduralHouseStory.houseGenerationBounds.houseGenerationBoundType));
		}
	}

	public Transform GetRandomVanStartingTransform()
	{
		// The flip and rotate pair maps to a child name under vanStartingPoints. The method
		// returns null if that object, the named child or its ProceduralVanStartingPoint is
		// missing.
		string layoutType = "normal";
		if (this.rotateCCW && this.flipHorizontally)
		{
			layoutType = "flip_rot";
		}
		else if (this.flipHorizontally)
		{
			layoutType = "flip";
		}
		else if (this.rotateCCW)
		{
			layoutType = "rot";
		}
		Transform transform = (this.vanStartingPoints == null) ? null : this.vanStartingPoints.transform.FindChild(layoutType);
		if (this.vanStartingPoints == null || transform == null)
		{
			return null;
		}
		ProceduralVanStartingPoint component = transform.GetComponent<ProceduralVanStartingPoint>();
		if (component == null)
		{
			return null;
		}
		return component.GetRandomStartingPoint();
	}

	public Vector3 GetPlayerStartingOffsetFromVan()
	{
		string layoutType = "normal";
		if (this.rotateCCW && this.flipHorizontally)
		{
			layoutType = "flip_rot";
		}
		else if (this.flipHorizontally)
		{
			layoutType = "flip";
		}
		else if (this.rotateCCW)
		{
			layoutType = "rot";
		}
		// Fallback offset of 2 on x. It is used when the child or component is missing, or when
		// the component reports a zero offset.
		Vector3 result = new Vector3(2f, 0f, 0f);
		Transform transform = (this.vanStartingPoints == null) ? null : this.vanStartingPoints.transform.FindChild(layoutType);
		if (this.vanStartingPoints == null || transform == null)
		{
			return result;
		}
		ProceduralVanStartingPoint component = transform.GetComponent<ProceduralVanStartingPoint>();
		if (component == null)
		{
			return result;
		}
		// A zero vector counts as "no offset set", so the default above is used. For example, an
		// offset of (0,0,0) gives (2,0,0).
		return (!(component.GetPlayerOffsetFromStartingPoint() != default(Vector3))) ? result : component.GetPlayerOffsetFromStartingPoint();
	}

	public void ShowStory(bool state, HouseGenerationBoundType houseGenerationBoundType)
	{
		// Takes the first story whose bound type matches. If none matches, nothing changes.
		// proceduralHouseStories is filled in Awake, so calling this before Awake fails.
		ProceduralHouseStory proceduralHouseStory = (from x in this.proceduralHouseStories
		where x.houseGenerationBounds.houseGenerationBoundType == houseGenerationBoundType
		select x).FirstOrDefault<ProceduralHouseStory>();
		if (proceduralHouseStory != null)
		{
			proceduralHouseStory.gameObject.SetActive(state);
		}
	}

	public void ShowDecors(string decorSearchPath, string layoutType, ProceduralHouseLayout houseLayout)
	{
		// The path is resolved under houseLayout, not this object. Every child of the found node
		// is turned off and only the layout child is turned on, so exactly one variant stays
		// visible. If the path is missing, only an error is logged.
		Transform transform = houseLayout.transform.FindChild(decorSearchPath);
		if (transform != null && transform.FindChild(layoutType) != null)
		{
			Transform layoutChild = transform.FindChild(layoutType);
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			layoutChild.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogError("couldn't find " + decorSearchPath + "/" + layoutType + ". Add it to the " + decorSearchPath + " gameObject");
		}
	}

	public void ShowExteriorWallStructure(string layoutType, ProceduralHouseLayout houseLayout)
	{
		// Same approach as ShowDecors, with a fixed path under Env.
		Transform transform = houseLayout.transform.FindChild("Env/exterior_house_structure");
		if (transform != null && transform.FindChild(layoutType) != null)
		{
			Transform layoutChild = transform.FindChild(layoutType);
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			layoutChild.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogError("couldn't find Env/exterior_house_structure/" + layoutType + ". Add it to the Env/exterior_house_structure gameObject");
		}
	}

	public void FlipHorizontally(List<ProceduralRoom> rooms)
	{
		// Mirrors the whole layout by negating its x scale.
		base.transform.localScale = new Vector3(base.transform.localScale.x * -1f, base.transform.localScale.y, base.transform.localScale.z);
		// Uses the first active object tagged CarInventory. First throws if there is none.
		Transform transform = GameObject.FindGameObjectsWithTag(Tags.CarInventory).Where((GameObject x) => x.activeSelf).First<GameObject>().transform;
		transform.localScale = new Vector3(transform.localScale.x * -1f, transform.localScale.y, transform.localScale.z);
		// Negating the y angle mirrors the car inventory's heading to match the flipped layout.
		transform.localEulerAngles = new Vector3(0f, -transform.localEulerAngles.y, 0f);
		// Random jitter of up to 1 unit on x and z.
		transform.localPosition += new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
		foreach (ProceduralRoom proceduralRoom in rooms)
		{
			proceduralRoom.FlipHorizontally();
		}
	}

	public void RotateCCW(List<ProceduralRoom> rooms)
	{
		// Sets an absolute y angle of -90 and replaces any existing rotation. The car inventory
		// below is turned by +90 relative to its current angle instead.
		base.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		Transform transform = GameObject.FindGameObjectsWithTag(Tags.CarInventory).Where((GameObject x) => x.activeSelf).First<GameObject>().transform;
		transform.localEulerAngles += new Vector3(0f, 90f, 0f);
		transform.localPosition += new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
		foreach (ProceduralRoom proceduralRoom in rooms)
		{
			proceduralRoom.RotateCCW();
		}
	}

	public void FlipRotateDecors()
	{
		string layoutType = "normal";
		// Turns the orientation into the child name that ShowDecors looks up.
		if (this.currentOrientation == ProceduralHouseLayoutOrientations.Normal)
		{
			layoutType = "normal";
		}
		else if (this.currentOrientation == ProceduralHouseLayoutOrientations.Rotate)
		{
			layoutType = "rot";
		}
		else if (this.currentOrientation == ProceduralHouseLayoutOrientations.Flip)
		{
			layoutType = "flip";
		}
		else if (this.currentOrientation == ProceduralHouseLayoutOrientations.FlipRotate)
		{
			layoutType = "flip_rot";
		}
		this.ShowDecors("Env/exterior/decors/frontyard", layoutType, this);
		this.ShowDecors("Env/exterior/decors/backyard", layoutType, this);
		// Only the two rotated orientations call FlipXAndZScales on the tree areas; a flip alone
		// leaves them as they are. HackResetToNormalLayout undoes this when the layout has a y
		// rotation.
		if (this.currentOrientation == ProceduralHouseLayoutOrientations.Rotate || this.currentOrientation == ProceduralHouseLayoutOrientations.FlipRotate)
		{
			TreeGeneratorArea[] treeAreas = UnityEngine.Object.FindObjectsOfType<TreeGeneratorArea>();
			foreach (TreeGeneratorArea treeGeneratorArea in treeAreas)
			{
				treeGeneratorArea.FlipXAndZScales();
			}
		}
	}

	public void ResetScalesAndRotations()
	{
		foreach (ProceduralHouseStory proceduralHouseStory in this.proceduralHouseStories)
		{
			// Setting parent keeps the world pose. The stories and env therefore keep their world
			// placement while the layout transform is reset, and are then reattached under it.
			proceduralHouseStory.transform.parent = null;
			proceduralHouseStory.transform.ZeroOut(false);
		}
		this.env.parent = null;
		base.transform.ZeroOut(false);
		foreach (ProceduralHouseStory proceduralHouseStory2 in this.proceduralHouseStories)
		{
			proceduralHouseStory2.transform.parent = base.transform;
		}
		this.env.parent = base.transform;
	}

	private void Awake()
	{
		// A menu load outside Tutorial1 overrides the inspector values and always randomises.
		if (GameController.DidLoadFromMenu && !GameController.IsCurrentScene(SceneName.Tutorial1, true))
		{
			this.randomLayout = true;
			this.flipHorizontally = false;
			this.rotateCCW = false;
			this.dontReplaceDynamicRooms = false;
		}
		this.proceduralHouseStories = base.GetComponentsInChildren<ProceduralHouseStory>(true).ToList<ProceduralHouseStory>();
		if (this.randomLayout)
		{
			// These random values are always replaced below, because the chosen orientation is one
			// of the four and each case sets both flags.
			this.flipHorizontally = (UnityEngine.Random.value < 0.5f);
			this.rotateCCW = (UnityEngine.Random.value < 0.5f);
			List<ProceduralHouseLayoutOrientations> availableOrientations = new List<ProceduralHouseLayoutOrientations>
			{
				ProceduralHouseLayoutOrientations.Normal,
				ProceduralHouseLayoutOrientations.Rotate,
				ProceduralHouseLayoutOrientations.Flip,
				ProceduralHouseLayoutOrientations.FlipRotate
			};
			if (this.excludedOrientations != null && this.excludedOrientations.Count > 0)
			{
				this.excludedOrientations.ForEach(delegate(ProceduralHouseLayoutOrientations x)
				{
					availableOrientations.RemoveAll((ProceduralHouseLayoutOrientations y) => y == x);
				});
			}
			// Removes recently used orientations. Example: history [Rotate, Flip] and no
			// exclusions leaves [Normal, FlipRotate]. If Normal is picked, the history becomes
			// [Rotate, Flip, Normal]. That is more than 2, so Rotate is dropped, giving [Flip,
			// Normal].
			using (List<ProceduralHouseLayoutOrientations>.Enumerator enumerator = ProceduralHouseLayout.layoutOrientationsUsed.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ProceduralHouseLayoutOrientations usedOrientation = enumerator.Current;
					availableOrientations.RemoveAll((ProceduralHouseLayoutOrientations x) => x == usedOrientation);
				}
			}
			if (availableOrientations.Count > 0)
			{
				this.currentOrientation = availableOrientations.RandomElement<ProceduralHouseLayoutOrientations>();
				ProceduralHouseLayout.layoutOrientationsUsed.Add(this.currentOrientation);
				if (ProceduralHouseLayout.layoutOrientationsUsed.Count > 2)
				{
					ProceduralHouseLayout.layoutOrientationsUsed.RemoveAt(0);
				}
			}
			else
			{
				// Reached when exclusions plus history leave nothing. The pick ignores the history
				// and uses only the exclusions. Count is always above 0 right after Add, so the
				// oldest entry is dropped and the history length stays the same.
				availableOrientations = new List<ProceduralHouseLayoutOrientations>
				{
					ProceduralHouseLayoutOrientations.Normal,
					ProceduralHouseLayoutOrientations.Rotate,
					ProceduralHouseLayoutOrientations.Flip,
					ProceduralHouseLayoutOrientations.FlipRotate
				};
				if (this.excludedOrientations != null && this.excludedOrientations.Count > 0)
				{
					this.excludedOrientations.ForEach(delegate(ProceduralHouseLayoutOrientations x)
					{
						availableOrientations.RemoveAll((ProceduralHouseLayoutOrientations y) => y == x);
					});
				}
				this.currentOrientation = availableOrientations.RandomElement<ProceduralHouseLayoutOrientations>();
				ProceduralHouseLayout.layoutOrientationsUsed.Add(this.currentOrientation);
				if (ProceduralHouseLayout.layoutOrientationsUsed.Count > 0)
				{
					ProceduralHouseLayout.layoutOrientationsUsed.RemoveAt(0);
				}
			}
			if (this.currentOrientation == ProceduralHouseLayoutOrientations.Normal)
			{
				this.flipHorizontally = false;
				this.rotateCCW = false;
			}
			else if (this.currentOrientation == ProceduralHouseLayoutOrientations.Rotate)
			{
				this.flipHorizontally = false;
				this.rotateCCW = true;
			}
			else if (this.currentOrientation == ProceduralHouseLayoutOrientations.Flip)
			{
				this.flipHorizontally = true;
				this.rotateCCW = false;
			}
			else if (this.currentOrientation == ProceduralHouseLayoutOrientations.FlipRotate)
			{
				this.flipHorizontally = true;
				this.rotateCCW = true;
			}
		}
		else if (this.flipHorizontally && this.rotateCCW)
		{
			this.currentOrientation = ProceduralHouseLayoutOrientations.FlipRotate;
		}
		else if (this.flipHorizontally)
		{
			this.currentOrientation = ProceduralHouseLayoutOrientations.Flip;
		}
		else if (this.rotateCCW)
		{
			this.currentOrientation = ProceduralHouseLayoutOrientations.Rotate;
		}
		else
		{
			this.currentOrientation = ProceduralHouseLayoutOrientations.Normal;
		}
		// When playing directly from an editor scene, the transforms, decors and trees are put
		// back to normal. The flags and currentOrientation keep the values set above.
		if (Application.isEditor && !GameController.DidLoadFromMenu)
		{
			this.HackResetToNormalLayout();
		}
	}

	public void HackResetToNormalLayout()
	{
		// Read before the rotation is zeroed on the next lines. Any non-zero y counts, including
		// 270 left by a -90 rotation.
		bool wasRotated = base.transform.localEulerAngles.y != 0f;
		base.transform.localScale = Vector3.one;
		base.transform.localEulerAngles = Vector3.zero;
		this.ShowDecors("Env/exterior/decors/frontyard", "normal", this);
		this.ShowDecors("Env/exterior/decors/backyard", "normal", this);
		TreeGeneratorArea[] treeAreas = UnityEngine.Object.FindObjectsOfType<TreeGeneratorArea>();
		foreach (TreeGeneratorArea treeGeneratorArea in treeAreas)
		{
			if (wasRotated)
			{
				treeGeneratorArea.FlipXAndZScales();
			}
		}
	}

	/// <summary>
	/// Makes this the generator's layout, with the orientation Awake chose: the layout goes under
	/// the generator, whose lookups search its own children, and its rooms are set up with their
	/// furniture so they can be flipped, rotated and themed. Decors are swapped to match and the
	/// exterior structure picks its variant.
	/// </summary>
	public void LoadFinalLayout()
	{
		// Passing true keeps the world position while reparenting.
		base.transform.SetParent(Singleton<ProceduralRoomGenerator>.instance.transform, true);
		// Rooms of type None are skipped, such as the outside rooms that
		// ProceduralOutsideRoomCreator creates.
		List<ProceduralRoom> rooms = base.GetComponentsInChildren<ProceduralRoom>(true).Where((ProceduralRoom x) => x.roomType != ProceduralRoomType.None).ToList<ProceduralRoom>();
		foreach (ProceduralRoom proceduralRoom in rooms)
		{
			// Rooms and their furniture are set up before any flip or rotate, so the transforms
			// below act on furnished rooms.
			proceduralRoom.SetupRoom(false, null, true);
			proceduralRoom.SetupProceduralFurniture();
		}
		// The flip runs before the rotation. A layout with both flags gets a negated x scale and
		// then a fixed -90 y angle.
		if (this.flipHorizontally)
		{
			this.FlipHorizontally(rooms);
		}
		if (this.rotateCCW)
		{
			this.RotateCCW(rooms);
		}
		this.FlipRotateDecors();
		ProceduralExteriorHouseStructure proceduralExteriorHouseStructure = base.GetComponentInChildren<ProceduralExteriorHouseStructure>();
		if (proceduralExteriorHouseStructure != null)
		{
			proceduralExteriorHouseStructure.Setup(this.rotateCCW, this.flipHorizontally);
		}
	}

	/// <summary>
	/// The theme of the latest cycle up to the given one that names a theme replaces the layout's
	/// own; with none, the layout keeps proceduralLevelTheme.
	/// </summary>
	public void LoadProceduralTheme(int cycle)
	{
		// Example: entries for cycles 1 (theme A), 3 (theme B) and 5 (theme C) with cycle 4 leave
		// 1 and 3. Ordered 3 then 1, that gives B. Entries with no theme are skipped, and inactive
		// children are included.
		LevelSceneSpecificStats levelSceneSpecificStats = (from x in base.GetComponentsInChildren<LevelSceneSpecificStats>(true)
		where x.cycle <= cycle && x.proceduralLevelTheme != null
		orderby x.cycle descending
		select x).FirstOrDefault<LevelSceneSpecificStats>();
		if (levelSceneSpecificStats != null)
		{
			this.proceduralLevelTheme = levelSceneSpecificStats.proceduralLevelTheme;
		}
	}

	/// <summary>
	/// Returns null when no stats are set for that cycle.
	/// </summary>
	public LevelSceneSpecificStats GetStatsByCycle(int cycle)
	{
		// Needs an exact cycle match. If there are duplicates, the first in hierarchy order wins.
		return base.GetComponentsInChildren<LevelSceneSpecificStats>(true).FirstOrDefault((LevelSceneSpecificStats x) => x.cycle == cycle);
	}

	/// <summary>
	/// Each story's bound takes the rooms left on that story and is fitted to their floor panels:
	/// min and max are the outermost panel centres in world x and z (z stored as y). A story
	/// without panels keeps the bounds it has.
	/// </summary>
	public void CreateHouseBounds()
	{
		foreach (ProceduralHouseStory proceduralHouseStory in this.proceduralHouseStories)
		{
			HouseGenerationBound houseGenerationBounds = proceduralHouseStory.houseGenerationBounds;
			houseGenerationBounds.AllRoomsInHouseGenerationBounds = proceduralHouseStory.GetComponentsInChildren<ProceduralRoom>(true).Where((ProceduralRoom x) => x.roomType != ProceduralRoomType.None).ToList<ProceduralRoom>();
			// Uses world positions, so the bounds follow whatever flip or rotation the layout has
			// when this is called. Example: panels at x -3 and 5, z 2 and 8 give min (-3,2) and
			// max (5,8). Null panels are skipped.
			List<Vector3> panelPositions = houseGenerationBounds.AllRoomsInHouseGenerationBounds.SelectMany((ProceduralRoom x) => x.GetAllFloorPanels()).Where((ProceduralFloorPanel x) => x != null).Select((ProceduralFloorPanel x) => x.transform.position).ToList<Vector3>();
			if (panelPositions.Count > 0)
			{
				houseGenerationBounds.minRoomBounds = new Vector2(panelPositions.Min((Vector3 p) => p.x), panelPositions.Min((Vector3 p) => p.z));
				houseGenerationBounds.maxRoomBounds = new Vector2(panelPositions.Max((Vector3 p) => p.x), panelPositions.Max((Vector3 p) => p.z));
			}
		}
	}
}
