/*
 * Each time this is enabled, it waits frame by frame until the mission starts, then applies the
 * lock and kick-only flags to every outside door.
 */
using UnityEngine;
using System.Collections;

public class TutorialLockAllExternalDoorsActivator : MonoBehaviour {
    public bool lockAllExternalDoors;
    public bool canOnlyBeKickedOpen;
    public bool onlyUnlockEntranceDoor;

    private void OnEnable() {
        StartCoroutine(LockAllDoorsCo());
    }

    private IEnumerator LockAllDoorsCo() {
        while (!GameController.instance.hasStartedMission) {
            yield return null;
        }

        RoomController.instance.GetAllOutsideDoors().ForEach(x => {
            // With onlyUnlockEntranceDoor set, only double doors take the lock flag, and the other
            // doors keep their lock state.
            if (onlyUnlockEntranceDoor) {
                if (x.IsDoubleDoors()) {
                    x.LockedByKey(lockAllExternalDoors);
                }
            } else {
                x.LockedByKey(lockAllExternalDoors);
            }
            
            x.CanOnlyBeKickedOpen(canOnlyBeKickedOpen);
        });
    }
}
