/*
 * Holds no data and no behaviour beyond its empty public constructor.
 */
using UnityEngine;

public class ProceduralBlackLightHidingObject : MonoBehaviour
{
    public ProceduralBlackLightHidingObject() { }
}
