/*
 * Records, for each key wall, which objects under the room's tagged furniture transform are
 * inactive, and deactivates that same set again when the wall is selected later. Setup snapshots
 * the objects active at that moment so that ShowAll can switch them back on. SaveFurnitureStates
 * writes the inactive set for currentKeyDoor into doorData. SetCurrentKeyDoor stores the wall and
 * calls Load, which hides the set saved for it. Clear drops every saved entry but keeps the Setup
 * snapshot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ProceduralRoomSingleDoorData{
	public ProceduralWall keyWall;
	public List<GameObject> objectsToHide;

}

public class ProceduralRoomSingleDoorSaver : MonoBehaviour {

    [HideInInspector]
    public ProceduralWall currentKeyDoor;


    [HideInInspector]
    public List<ProceduralRoomSingleDoorData> doorData = new List<ProceduralRoomSingleDoorData>();
    [HideInInspector]
    public List<GameObject> initialGameObjectStates = new List<GameObject>();
   


    public void Setup()
    {
        initialGameObjectStates.Clear();
        Transform furnitureTransform = null;
        // Uses the first transform with the furniture tag in GetComponentsInChildren order;
        // inactive children are searched too.
        foreach(Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if(t.CompareTag(Tags.ProceduralFurnitureTransform))
            {
                furnitureTransform = t;
                break;
            }
        }
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            // IsChildOf is also true for the furniture transform itself, so that transform is
            // included; everything outside its subtree is skipped.
            if (!t.IsChildOf(furnitureTransform))
            {
                continue;
            }
            // activeSelf ignores the parents' state, so an object switched on under an inactive
            // parent is still recorded.
            if (t.gameObject.activeSelf)
            {
                initialGameObjectStates.Add(t.gameObject);                
            }
        }
    }

    
    
	public void SetCurrentKeyDoor(ProceduralWall keyDoor)
	{
		currentKeyDoor = keyDoor;
		Load (currentKeyDoor);
	}


	public void SaveFurnitureStates()
	{
        if (doorData == null)
            return;

		// Each key wall keeps at most one entry: the first match is reused and its list rewritten,
		// otherwise a new entry is appended.
		ProceduralRoomSingleDoorData roomSingleDoorData = doorData.FirstOrDefault( x => x.keyWall == currentKeyDoor);

		if (roomSingleDoorData == null) {
			roomSingleDoorData = new ProceduralRoomSingleDoorData ();
			roomSingleDoorData.keyWall = currentKeyDoor;
			roomSingleDoorData.objectsToHide = new List<GameObject>();
			doorData.Add (roomSingleDoorData);
		}
        

        Transform furnitureTransform = null;
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (t.CompareTag(Tags.ProceduralFurnitureTransform))
            {
                furnitureTransform = t;
                break;
            }
        }

        // The list is rebuilt from scratch, so an object re-enabled since the last save is no
        // longer hidden on load.
        roomSingleDoorData.objectsToHide.Clear();
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (!t.IsChildOf(furnitureTransform))
            {
                continue;
            }
            if (!t.gameObject.activeSelf)
            {
                roomSingleDoorData.objectsToHide.Add(t.gameObject);
            }
        }

        
    }


    public void ShowAll()
    {
        // Only objects from the Setup snapshot are reactivated; destroyed ones fail Unity's null
        // check and are skipped.
        foreach (var g in initialGameObjectStates)
        {
            if(g != null)
            {
                g.SetActive(true);
            }
        }
    }



	/// <summary>
	/// Load only deactivates objects and never activates any, so the other objects keep whatever
	/// state they have. Calling ShowAll beforehand resets them to the Setup snapshot.
	/// </summary>
	public void Load(ProceduralWall keyWall)
	{

        if (doorData != null) { 
		    ProceduralRoomSingleDoorData roomSingleDoorData = doorData.FirstOrDefault( x => x.keyWall == keyWall);

		    if (roomSingleDoorData != null) {

                if (roomSingleDoorData.objectsToHide != null)
                {

                    //load objects to hide
                    foreach (GameObject g in roomSingleDoorData.objectsToHide)
                    {
                        if (g != null)
                        {
                            g.SetActive(false);

                        }
                    }
                }
            }
        }
     

    }



    public void Clear()
    {
        if (doorData != null)
        {
            doorData.Clear();
        }
    }
}
