/*
 * A floor asset pairing a material with surface info, both read by LoadFinalFloors.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Procedural/Procedural Floor")]
public class ProceduralFloorStats : ScriptableObject {

    public Material material;
    public SurfaceInfoStats surfaceInfo;

}
