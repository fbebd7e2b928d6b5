using UnityEngine;

/// <summary>
/// Inspector settings the room builder reads when testing a level theme.
/// </summary>
public class RoomBuilderTestTheme : MonoBehaviour {

	
	public ProceduralLevelStats testTheme;

	//in test mode, the doors will open opposite when you walk into the room
	public bool openAllDoorsInwards;

	//force testing specified spawns
	public bool snapPlayerToRoomOrigin;

}
