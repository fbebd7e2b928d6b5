/*
 * Names radar UI elements, split into GameObject and Image enums.
 */
using UnityEngine;

public class RadarElementEnum {

    public enum GameObject {
        GhostHouse, Room, GhostPlayerIcon, ZombieRadar, ZombiePlayerIcon, ZombieRooms
    }
    public enum Image {
        Detector, GhastAttackIndicatorFill, GhastAttackIndicatorIcon
    }
}
