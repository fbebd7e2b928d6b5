/*
 * Turns an outdoor area into a ProceduralRoom marked IsOutside, with type and MustConnectTo set to
 * None, and wires up its RoomInfo colliders. SetupRoomInfo must run before RegisterRoomInfo,
 * because RegisterRoomInfo uses the room that SetupRoomInfo assigns.
 */
using UnityEngine;

public class ProceduralOutsideRoomCreator : MonoBehaviour
{
	public RoomInfo roomInfo;

	public bool CantSpawnEnemies;

	public bool CantSpawnKeys;

	private ProceduralRoom proceduralRoom;

	public void SetupRoomInfo()
	{
		this.proceduralRoom = base.gameObject.GetOrAddComponent<ProceduralRoom>();
		// Type None keeps this room out of the room lists in LoadFinalLayout and
		// CreateHouseBounds.
		this.proceduralRoom.roomType = ProceduralRoomType.None;
		this.proceduralRoom.MustConnectTo = ProceduralRoomType.None;
		this.proceduralRoom.IsOutside = true;
		this.proceduralRoom.CantSpawnEnemies = this.CantSpawnEnemies;
		this.proceduralRoom.CantSpawnKeys = this.CantSpawnKeys;
		this.proceduralRoom.SetRoomInfoForOutsideRooms(this.roomInfo);
		this.roomInfo.gameObject.layer = LayerMask.NameToLayer(Layers.RoomColliders);
		this.roomInfo.GetComponent<Collider>().isTrigger = true;
		// Each child collider becomes a trigger, is registered with the RoomInfo, and gets a
		// RoomInfoChild that points back to it.
		this.roomInfo.gameObject.GetComponentsInChildrenWithoutSelf<Collider>().ForEach(delegate(Collider x)
		{
			x.isTrigger = true;
			this.roomInfo.AddProcedurallyGeneratedCollider(x.GetComponent<Collider>());
			RoomInfoChild roomInfoChild = x.gameObject.AddComponent<RoomInfoChild>();
			roomInfoChild.Setup(this.roomInfo);
		});
		this.roomInfo.SetProceduralRoom(this.proceduralRoom);
		this.roomInfo.AddProcedurallyGeneratedCollider(this.roomInfo.GetComponent<Collider>());
		// Unity only raises trigger events when a Rigidbody is involved. Setting it kinematic
		// keeps physics from moving the room.
		Rigidbody rigidbody = this.roomInfo.gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
	}

	public void RegisterRoomInfo()
	{
		this.proceduralRoom.RegisterRoomInfo();
	}
}
