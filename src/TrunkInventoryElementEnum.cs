/*
 * Names trunk inventory UI elements in a single Button enum.
 */
using UnityEngine;

public class TrunkInventoryElementEnum {

    public enum Button {
        RetreatButton
    }
}
