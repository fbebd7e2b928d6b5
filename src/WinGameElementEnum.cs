/*
 * Empty holder class that declares no nested enums.
 */
using UnityEngine;

public class WinGameElementEnum {

}
