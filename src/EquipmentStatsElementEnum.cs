/*
 * Names equipment stats UI elements in one GameObject enum.
 */
using UnityEngine;

public class EquipmentStatsElementEnum {

    public enum GameObject {
        SlotsList, EquippedItem, StatsMisc, StatsGun, Attachment, StatsAudio, StatsEMF
    }
}
