using UnityEngine;
using MyBox;
using System.Collections.Generic;

/// <summary>
/// One condition under which a wall can be removed, keyed by the house bound type.
/// </summary>
[System.Serializable]
public class ProceduralRemoveWallCondition
{

    public HouseGenerationBoundType houseGenerationBoundType;

}

/// <summary>
/// Runs in edit mode as well, so the editor-only helpers below can rebuild sections outside play.
/// </summary>
[ExecuteInEditMode]
[SelectionBase]
public class ProceduralWall : MonoBehaviour {

    public WallSectionType wallType;

    public CardinalDirection direction;

    public List<ProceduralRemoveWallCondition> RemoveWallConditions;


    public List<ProceduralFurniture> windowLinkedFurniture;
    
    [HideInInspector]
    public bool cantBeDoor;

    [HideInInspector]
    public bool isEmptyWall;

    [HideInInspector]
    public bool flipDoorOnCreation;    

    //only called true when generating houses
    public bool canBeDoor;

    List<GameObject> greyboxSegmentsToShowWhenHidden = new List<GameObject>();
    public bool isControlledBySpecificWallToggle { get; private set; }
    public bool isShowing { get; private set; }


    //used in roombuilder to test entrance doors
    [Tooltip("Used in RoomBuilder to test entrance doors")]
    public bool forceEntranceDoor;

    //walls that open to the outside become exterior doorways when houses are generated
    public bool isOnOutside;

    //a porch wall takes the active state of the wall of this name in the room of this name
    public string porchMustConnectToWithName;
    public string porchMustConnectToWithNameWall;

    //strip along the bottom of an exterior wall, shown where no other wall overlaps it
    public GameObject bottomWallPiece;

    //the room whose walls this wall was last set up in
    public ProceduralRoom room { get; set; }

    public void ShowBottomWallPiece(bool state)
    {
        if (bottomWallPiece != null)
        {
            bottomWallPiece.SetActive(state);
        }
    }

    /// <summary>
    /// Puts the wall under its room's folder for its direction ("north_walls", "south_walls",
    /// "west_walls", "east_walls"), so the folders match the directions after a flip or rotation.
    /// A room without that folder keeps the wall where it is.
    /// </summary>
    public void SetWallParentTransform()
    {
        if (room == null)
        {
            return;
        }
        Transform folder = room.transform.FindChild(direction.ToString().ToLower() + "_walls");
        if (folder != null && transform.parent != folder)
        {
            transform.SetParent(folder, true);
        }
    }
    



    public void SetControlledBySpecificWallToggle()
    {
        isControlledBySpecificWallToggle = true;
    }

    /// <summary>
    /// Replaces the greybox with the themed wall prefab and, for doorways and windows, adds door or
    /// window meshes.
    /// </summary>
    public void LoadFinalWall(ProceduralStructureStats proceduralStructureStats, ProceduralExteriorStats proceduralExteriorStats)
	{

        GameObject wallPrefab = null;
        GameObject wallGo = null;

        //hide greybox
        if (wallType == WallSectionType.wall_doorway || wallType == WallSectionType.wall_exterior_doorway || wallType == WallSectionType.wall_exterior_double_doorway)
        {                      
            // Greybox pieces marked to keep are left casting shadows only and are listed so Show
            // can swap them in when the wall hides.
            foreach (ProceduralDestroyMarker t in transform.GetComponentsInChildren<ProceduralDestroyMarker>())
            {
                //keep the greybox
                if (!t.KeepGreyboxInFinal)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    Renderer rend = t.GetComponent<Renderer>();
                    if (rend != null)
                    {
                        rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                    }
                    greyboxSegmentsToShowWhenHidden.Add(t.gameObject);
                }
            }

            //these are actually doorways now that have a door attached to it
            //but we keep the same wall type to store more info since it's a door

            if (wallType == WallSectionType.wall_exterior_double_doorway)
            {
                // Double doorways use the exterior theme facing North or West, while other walls
                // use it facing South or East.
                if (direction == CardinalDirection.North || direction == CardinalDirection.West)
                {
                    wallPrefab = proceduralExteriorStats.GetWallFromType(wallType);
                } else
                {
                    wallPrefab = proceduralStructureStats.GetWallFromType(wallType);
                }
            }
            else if (wallType == WallSectionType.wall_exterior_doorway)
            {
                if (direction == CardinalDirection.South || direction == CardinalDirection.East)
                {
                    wallPrefab = proceduralExteriorStats.GetWallFromType(wallType);
                }
                else
                {
                    // Exterior doorways not facing South or East take the interior plain doorway
                    // prefab.
                    wallPrefab = proceduralStructureStats.GetWallFromType(WallSectionType.wall_doorway);
                }
            }
            else
            {
                wallPrefab = proceduralStructureStats.GetWallFromType(wallType);
            }

            // The wall prefab goes under this transform with its local position and rotation reset
            // to zero.
            wallGo = Instantiate(wallPrefab, transform);
            wallGo.transform.localPosition = Vector3.zero;
            wallGo.transform.localEulerAngles = Vector3.zero;


            //add the proper door prefab to each door
            GameObject doorPrefab;
            if (wallType == WallSectionType.wall_exterior_double_doorway)
            {
                doorPrefab = proceduralExteriorStats.GetRandomDoor();
            } else 
            {
                doorPrefab = proceduralStructureStats.GetRandomDoor();
            }

            //the last say is for wallsection2_half_door
            if (transform.GetComponentInChildren<DoubleDoorObject>())
            {
                doorPrefab = proceduralExteriorStats.GetRandomDoubleDoor();
            }
            
            // Runs after the wall is added, so door objects inside the new prefab get a mesh too;
            // each needs a child named "door".
            foreach (DoorObject d in transform.GetComponentsInChildren<DoorObject>())
            {
                GameObject doorMesh = Instantiate(doorPrefab, d.transform.FindChild("door"));
                doorMesh.transform.localPosition = Vector3.zero;
                doorMesh.transform.localEulerAngles = Vector3.zero;
                d.transform.GetComponentInChildren<DoorObject>().SetDoorMeshGo(doorMesh);
            }


        }
        else
        {
            //regular wall
            if (wallType == WallSectionType.wall_exterior || direction == CardinalDirection.South || direction == CardinalDirection.East)
            {
                wallPrefab = proceduralExteriorStats.GetWallFromType(wallType);
            }
            else
            {
                wallPrefab = proceduralStructureStats.GetWallFromType(wallType);

            }

            //find the greybox
            foreach (ProceduralDestroyMarker t in transform.GetComponentsInChildren<ProceduralDestroyMarker>())
            {
                //keep the greybox
                if (!t.KeepGreyboxInFinal)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    Renderer rend = t.GetComponent<Renderer>();
                    if (rend != null)
                    {
                        rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                    }
                    greyboxSegmentsToShowWhenHidden.Add(t.gameObject);
                }
            }


            //now assign the wall from the underlying type
            wallGo = Instantiate(wallPrefab, transform);
            wallGo.transform.localPosition = Vector3.zero;
            wallGo.transform.localEulerAngles = Vector3.zero;

        }



        // Windows follow the same rule: South and East get exterior windows and are marked as
        // external.
        if (wallType == WallSectionType.wall_window)
		{
            GameObject windowPrefab;
            if (direction == CardinalDirection.South || direction == CardinalDirection.East)
            {
                windowPrefab = proceduralExteriorStats.GetRandomWindow();
            }
            else
            {
                windowPrefab = proceduralStructureStats.GetRandomWindow();
            }


            // The window is parented to the new wall object, not to this transform, so it goes
            // with the wall prefab.
            GameObject windowSection = Instantiate(windowPrefab, wallGo.transform);

            //set window state
            ProceduralWallWindow wallWindow = windowSection.AddComponent<ProceduralWallWindow>();
            wallWindow.IsExternalWindow = direction == CardinalDirection.South || direction == CardinalDirection.East;

            windowSection.transform.localPosition = Vector3.zero;
            windowSection.transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Gives every floor segment renderer under this wall the floor material from the given stats.
    /// </summary>
    public void LoadFinalFloorSegments(ProceduralFloorStats floorStats)
	{
        //change materials
        foreach(ProceduralFloorSegment  segment in GetComponentsInChildren<ProceduralFloorSegment>())
        {
            Renderer rend = segment.GetComponent<Renderer>();
            if (rend != null)
            {
                rend.material = floorStats.material;
            }
        }

	}


    /// <summary>
    /// Toggles this wall's hideable parts, swaps the kept greybox in when hidden and sets the door
    /// state; alsoHideDoor hides the door and floor as well.
    /// </summary>
    public void Show(bool state, bool alsoHideDoor=false)
    {
        isShowing = state;
        //will enable or disable the render     
        foreach (ProceduralHideRendererOnWallToggled go in GetComponentsInChildren<ProceduralHideRendererOnWallToggled>(true))
        {
            // Outside greybox mode the parts are turned on or off, with reverse-marked ones
            // opposite; in greybox mode only their shadow mode changes.
            if (!Singleton<GameController>.instance.greyboxMode)
            {
                if (go.reverse)
                {
                    go.gameObject.SetActive(!state);
                }
                else
                {
                    go.gameObject.SetActive(state);
                }
            }
            else
            {

                if (go == null)
                {
                    continue;
                }
                
                Renderer rend = go.GetComponent<Renderer>();
                // Door and floor pieces with these names keep their shadow mode when the greybox
                // wall is toggled.
                if (rend && rend.name != "door" && rend.name != "door_mesh" && rend.name != "doorway_floor" && rend.name != "wallsection2_half_floor" )
                {
                    if (!state)
                        rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                    else
                        rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                }
            }
        }

        // Kept greybox segments are shown only while the wall is hidden.
        foreach (GameObject go in greyboxSegmentsToShowWhenHidden)
            go.SetActive(!state);

        if (!state)
        {
            //hide the black door too
            ShowBlackDoor(false);
        }
        else
        {
            //whenever we show a wall inside a house (or exterior,
            //we need to show its door not its black door
            ShowDoor(true);
        }



        //also controls the door, is set in DestructibleWallManager (for proc doors) and ProceduralRoomGenerator
        if (alsoHideDoor)
        {
            // Runs after the ShowDoor(true) above, so it can hide the door again when state is
            // false.
            ShowDoor(state);
            ProceduralFloorSegment floorSegment = GetComponentInChildren<ProceduralFloorSegment>(true);
            if (floorSegment != null)
            {
                // Expects a Renderer on the floor segment; without one this line throws.
                floorSegment.GetComponent<Renderer>().enabled = state;
            }
        }
    }


    //when walls is hidden, we want to show the door variant
    public void ShowBlackDoor(bool state)
    {
        // Includes inactive children, so hidden black door objects can be turned back on.
        foreach (ProceduralBlackLightHidingObject t in GetComponentsInChildren<ProceduralBlackLightHidingObject>(true))
        {
            t.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Sets the door renderers, then in a basement lets the room generator pick which black doors
    /// to show.
    /// </summary>
    public void ShowDoor(bool state)
    {        
        DoorObject[] doors = GetComponentsInChildren<DoorObject> (true);
        if (doors != null)
        {
            foreach (DoorObject d in doors)
            {
                d.doorProperties.GetComponent<Renderer> ().enabled = state;
            }
        }

        //if player is in a basement
        //show the black doors not regular doors, since basement walls don't get hidden
        if (Singleton<PlayerController>.instance.transform.position.y <= Singleton<GameSettings>.instance.PlayerYToHideAllInside)
        {
            //go through the room and toggle all the rooms that are behind walls only
            Singleton<ProceduralRoomGenerator>.instance.ShowBlackDoorsWhereNeeded();
        }
    }
       


    //used for animating fade out
    public void FadeRenderer(bool state)
    {
        foreach (ProceduralHideRendererOnWallToggled t in GetComponentsInChildren<ProceduralHideRendererOnWallToggled>(true))
        {
            if (t == null) { continue; }
            Renderer rend = t.GetComponent<Renderer>();
            if (rend)
            {
                if (t.reverse)
                    rend.shadowCastingMode = state == false ? UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly : UnityEngine.Rendering.ShadowCastingMode.On;
                else
                    rend.shadowCastingMode = state == false ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;

            }
        }
        
    }



    //editor only
    public void CreateWallFromWallType(WallSectionType lastWallType, WallSectionType newWallType)
    {
        // Rebuilds only on a real type change, with DestroyImmediate since this runs in the
        // editor.
        if (lastWallType != newWallType)
        {
            wallType = newWallType;
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
            CreateWallSection(wallType);
        }
    }

    
	/// <summary>
	/// Destroy is deferred to the end of the frame, so old children sit beside the new section
	/// until then.
	/// </summary>
	public void SetWallTypeGame(WallSectionType type)
	{                
        foreach (Transform t in transform)
            Destroy(t.gameObject);
        CreateWallSection(type);
        wallType = type;
	}


	private void CreateWallSection(WallSectionType type)
	{
  
        // The section prefab is loaded from Resources by the enum name, so each type needs a
        // prefab of that exact name.
        GameObject wallsection = Instantiate(Resources.Load<GameObject>("Procedural/Base/wallsection/" + type.ToString())) as GameObject;
		wallsection.transform.SetParent (transform);
		wallsection.transform.localScale = Vector3.one;
		wallsection.transform.localPosition = Vector3.zero;
        wallsection.transform.localEulerAngles = Vector3.zero;	


        //do door flip
        if (type == WallSectionType.wall_doorway || type == WallSectionType.wall_exterior_doorway)
        {
            // Turns the door's parent 180 degrees on Y; needs a DoorObject in the section or this
            // throws.
            if (flipDoorOnCreation)
            {
                Transform door = wallsection.GetComponentInChildren<DoorObject>().transform.parent;
                door.localEulerAngles = new Vector3(door.localEulerAngles.x, (flipDoorOnCreation ? 180 : 0), door.localEulerAngles.z);
            }

        }
	}



    //editor only
	public void SetWallTypeEditor(WallSectionType type)
	{            
		for (int i = transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(transform.GetChild(i).gameObject);
		CreateWallSectionEditor(type);
		wallType = type;
	}


    //editor only
	private void CreateWallSectionEditor(WallSectionType type)
	{
	
	}






    /// <summary>
    /// Draws at most one icon, 4 units above the wall, in the order can-be-door, cant-be-door,
    /// empty wall.
    /// </summary>
    void OnDrawGizmos()
    {
        

        if (canBeDoor)
        {
            Gizmos.DrawIcon(transform.position + Vector3.up * 4, "Procedural/CanBeDoor");

        }
        else if (cantBeDoor)
        {
            Gizmos.DrawIcon(transform.position + Vector3.up * 4, "Procedural/CantBeDoor");
        }
        else if(isEmptyWall)
        {
            Gizmos.DrawIcon(transform.position + Vector3.up * 4, "Procedural/IsEmptyWall");
        }

    }

}
