/*
 * Names player inventory UI elements in a single GameObject enum.
 */
using UnityEngine;

public class PlayerInventoryElementEnum {

    public enum GameObject {
        ItemSlots
    }
}
