/*
 * Names clue UI elements; inside this class, GameObject refers to the nested enum.
 */
using UnityEngine;

public class CluesElementEnum {

    public enum GameObject {
        CluePopup
    }
}
