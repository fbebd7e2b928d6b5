/*
 * Names developer UI elements, split into GameObject and Text enums.
 */
using UnityEngine;

public class DevElementEnum {

    public enum GameObject {
        EnemyLocator, DevGUI
    }
    public enum Text {
        Hotkeys, Descriptions, Timescale
    }
}
