/*
 * Shows the north and west walls and pillars of the parent ProceduralRoom while the player is
 * inside this trigger, and hides them when the player leaves. ForceShow shows them without a
 * trigger. The room is looked up in Awake, so this component must sit under a ProceduralRoom.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class RoomWallToggler : MonoBehaviour
{
    private ProceduralRoom room;

    public void ForceShow()
    {
        room.ShowWalls(true, new CardinalDirection[] { CardinalDirection.North, CardinalDirection.West });
        room.ShowPillars(true, new CardinalDirection[] { CardinalDirection.North, CardinalDirection.West });
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            room.ShowWalls(true, new CardinalDirection[] { CardinalDirection.North, CardinalDirection.West });
            room.ShowPillars(true, new CardinalDirection[] { CardinalDirection.North, CardinalDirection.West });
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            // Only entrance rooms have this height check; in any other room type, leaving the
            // trigger always hides the walls and pillars.
            if (room.roomType == ProceduralRoomType.Entrance)
            {
                if (PlayerController.instance.transform.position.y > 2) // Hack to not hide walls when player jumps on a table
                {
                    return;
                }
            }
            
            room.ShowWalls(false, new CardinalDirection[] { CardinalDirection.North, CardinalDirection.West });
            room.ShowPillars(false, new CardinalDirection[] { CardinalDirection.North, CardinalDirection.West });
        }
    }

    private void Awake()
    {
        room = GetComponentInParent<ProceduralRoom>();
    }
}
