/*
 * Names static in-game UI images in a single Image enum.
 */
using UnityEngine;

public class GameStaticElementEnum {

    public enum Image {
        GadgetParabolicIcon
    }
}
