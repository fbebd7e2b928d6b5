/*
 * Holds this object's surface stats and a flag that marks it for use when procedural furniture is
 * hidden.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SurfaceInfo : MonoBehaviour
{
    public SurfaceInfoStats surfaceInfoStats;

    [Tooltip("THIS IS A HACK, the real fix it to go through all the furniture and anything with a surface info" +
        " shouldn't have a mesh renderer if it's not meant to")]
    public bool useInProceduralFurnitureHiding;
}
