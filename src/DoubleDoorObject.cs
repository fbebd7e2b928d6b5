/*
 * Ties the two leaves of a double door together, so they open, close and highlight as one. Each
 * call goes to door1 and then to door2 with the same arguments. The force-open calls pass true as
 * an extra argument, and manual open and close use each leaf's double-door variants. Both
 * serialized fields must be assigned in the Inspector before any method here is called.
 */
using UnityEngine;

public class DoubleDoorObject : MonoBehaviour
{
    [SerializeField] private DoorObject door1 = null;
    [SerializeField] private DoorObject door2 = null;

    public void ForceDoorOpenByPlayer(Transform playerTransform)
    {
        door1.ForceDoorOpenByPlayer(playerTransform, true);
        door2.ForceDoorOpenByPlayer(playerTransform, true);
    }

    public void ForceDoorOpenByEnemy(Transform enemyTransform, Enemy enemy)
    {
        door1.ForceDoorOpenByEnemy(enemyTransform, enemy, true);
        door2.ForceDoorOpenByEnemy(enemyTransform, enemy, true);
    }

    public void HighlightDoors(bool state)
    {
        door1.HighlightDoor(state);
        door2.HighlightDoor(state);
    }

    public void OpenFromSprint(Transform transThatOpened)
    {
        door1.OpenFromSprint(transThatOpened);
        door2.OpenFromSprint(transThatOpened);
    }

    public void OpenDoorsManually(Transform transThatOpened)
    {
        door1.OpenAsDoubleDoor(transThatOpened);
        door2.OpenAsDoubleDoor(transThatOpened);
    }

    public void CloseDoorsManually(float closeTime)
    {
        door1.CloseAsDoubleDoor(closeTime);
        door2.CloseAsDoubleDoor(closeTime);
    }
}
