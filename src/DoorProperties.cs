/*
 * Holds Inspector-assigned references to a door's optional visual objects and to its jammed-door
 * collider.
 */
using UnityEngine;

public class DoorProperties : MonoBehaviour
{
    public GameObject doorShadowGo;
    public GameObject doorMimicAttacherGo;
    public GameObject doorMimicKnobFix;
    public GameObject lockedDoorChains;
    public GameObject enchantedSymbol;
    public JammedDoorCollider jammedDoorCollider;
}
