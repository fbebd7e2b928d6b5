/*
 * The mouse wheel cycles the right-hand weapon through every database item of the same type. It
 * allows at most one switch per 0.1 s. The held item's type picks either the gun or the sidearm
 * list, each with its own index, and the index wraps at both ends. The chosen item is equipped,
 * loaded with ammo and named in a message.
 */
using System.Linq;
using UnityEngine;

public class TestBedGunSwitcher : MonoBehaviour {
    private int gunIndex;
    private int sidearmIndex;
    /// <summary>
    /// Holds the absolute time before which further scroll input is ignored.
    /// </summary>
    private float mouseScrollTimer;

    private void Update() {
        if(Input.mouseScrollDelta.y != 0f && mouseScrollTimer < Time.time) {
            mouseScrollTimer = Time.time + 0.1f;
            if(Singleton<PlayerController>.instance.GetInventory().IsTorsoItemEquipped(TorsoPosition.RightHand)) {
                InventoryItem currentInventoryItem = Singleton<PlayerController>.instance.GetInventory().GetItemFromTorso(TorsoPosition.RightHand).inventoryItem;
                if(currentInventoryItem.itemStats.itemType == ItemType.Gun) {
                    // The list is rebuilt on every switch, so the index counts positions in
                    // database order.
                    var allGuns = Singleton<ItemDatabase>.instance.GetAllItems().Where(x => x.itemStats.itemType == ItemType.Gun).ToList();
                    if(Input.mouseScrollDelta.y > 0f) {
                        gunIndex += 1;
                        // Wraps forward; for example, with four guns, index 3 plus one becomes 0.
                        if(gunIndex >= allGuns.Count) {
                            gunIndex = 0;
                        }
                    }
                    else if(Input.mouseScrollDelta.y < 0f) {
                        gunIndex -= 1;
                        if(gunIndex < 0) {
                            // Wraps backward; for example, with four guns, index 0 minus one
                            // becomes 3.
                            gunIndex = allGuns.Count - 1;
                        }
                    }
                    // The index starts at 0 rather than at the held gun, so the first scroll up
                    // picks the list's second gun whatever is equipped.
                    Singleton<PlayerController>.instance.GetInventory().ToggleRHandItem(allGuns[gunIndex]);
                    ((GunItem)Singleton<PlayerController>.instance.GetInventory().GetItemFromTorso(TorsoPosition.RightHand)).HackLoadWithAmmo();
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Current gun: {0}", allGuns[gunIndex].itemStats.name));
                }
                else if(currentInventoryItem.itemStats.itemType == ItemType.Sidearm) {
                    // Sidearms keep a separate index, so moving between guns and sidearms resumes
                    // where each list left off.
                    var allSidearms = Singleton<ItemDatabase>.instance.GetAllItems().Where(x => x.itemStats.itemType == ItemType.Sidearm).ToList();
                    if(Input.mouseScrollDelta.y > 0f) {
                        sidearmIndex += 1;
                        if(sidearmIndex >= allSidearms.Count) {
                            sidearmIndex = 0;
                        }
                    }
                    else if(Input.mouseScrollDelta.y < 0f) {
                        sidearmIndex -= 1;
                        if(sidearmIndex < 0) {
                            sidearmIndex = allSidearms.Count - 1;
                        }
                    }
                    Singleton<PlayerController>.instance.GetInventory().ToggleRHandItem(allSidearms[sidearmIndex]);
                    ((GunItem)Singleton<PlayerController>.instance.GetInventory().GetItemFromTorso(TorsoPosition.RightHand)).HackLoadWithAmmo();
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Current gun: {0}", allSidearms[sidearmIndex].itemStats.name));
                }
            }
        }
    }
}
