/*
 * Spends one charm to protect a door after a timed channel. UseCharm runs a coroutine on the game
 * controller that locks player control, stores the door and starts a countdown shown by the UI
 * timer. Update then ticks that countdown each frame and either finishes through EnchantComplete
 * or cancels on a left click, and both routes give control back.
 */
using UnityEngine;
using static UnityEngine.Object;
using System.Collections;

public class CharmItem : BaseItem
{
    private float enchantTimer;
    private bool isEnchanting;
    private DoorObject doorToEnchant;

    public void UseCharm(DoorObject door)
    {
        Singleton<GameController>.instance.StartCoroutine(UseCharmCo(door));
    }

    /// <summary>
    /// The flags are set only after the end-of-frame wait, so Update cannot see them in the frame
    /// the coroutine started, and a mouse press from that frame is not read as a cancel.
    /// </summary>
    IEnumerator UseCharmCo(DoorObject door)
    {
        Singleton<PlayerController>.instance.CanControl(false, true);
        yield return new WaitForEndOfFrame();
        doorToEnchant = door;
        isEnchanting = true;
        enchantTimer = Singleton<GameSettings>.instance.WardEnchantingTime;
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowInteractionTimer(go, enchantTimer);
        Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject(true);
    }

    public override void Equipped()
    {
        go = Instantiate(inventoryItem.itemStats.handModelPrefab);
        base.Equipped();
    }

    public override void Unequipped(bool skipUnequipAnimation = false)
    {
        base.Unequipped(skipUnequipAnimation);
    }

    public override void Update()
    {
        if (isEnchanting)
        {
            // With a WardEnchantingTime of 3 at 60 fps, roughly 180 frames each subtract about
            // 0.0167 before the timer reaches zero.
            enchantTimer -= Time.deltaTime;
            if (enchantTimer <= 0)
            {
                isEnchanting = false;
                EnchantComplete();
            }

            // A cancel spends no charm and leaves the door unprotected.
            if (Input.GetMouseButtonDown(0))
            {
                isEnchanting = false;
                Singleton<PlayerController>.instance.CanControl(true, true);
                Singleton<UIController>.instance.GetPanel<GameUIPanel>().HideInteractionTimer();
            }
        }
    }

    void EnchantComplete()
    {
        isEnchanting = false;
        Singleton<PlayerController>.instance.CanControl(true, true);

        // We should still have the charm to do this.
        inventoryItem.quantity--;
        // quantity is lowered before UpdateQuantity runs, so the display shows the new count.
        doorToEnchant.IsProtectedFromAttacks(true, this);
        UpdateQuantity(inventoryItem.quantity, inventoryItem.startingQuantity);
    }
}
