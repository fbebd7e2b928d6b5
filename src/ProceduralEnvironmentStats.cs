/*
 * Theme asset listing ground materials. GetRandomGroundMaterial returns one at random and throws a
 * UnityException naming the asset when the list is empty, so a single-entry list always yields
 * that entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[CreateAssetMenu(menuName = "Procedural/Procedural Environment Theme")]
public class ProceduralEnvironmentStats : ScriptableObject
{
    [Header("Outside")]
    public List<Material> groundMaterials;

    // Some environment themes have multiple ground materials, others just have one
    public Material GetRandomGroundMaterial()
    {
        if(groundMaterials.Count > 0)
        {
            return groundMaterials.RandomElement();
        }
        else
        {
            throw new UnityException("You didn't assign any ground materials to SO: " + name);
        }
    }
}
