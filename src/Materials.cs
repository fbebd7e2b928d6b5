/*
 * Singleton that holds two materials loaded from Resources in Awake. base.Awake runs first, before
 * the loads.
 */
using UnityEngine;

public class Materials : Singleton<Materials>
{
    [HideInInspector]
    public Material ItemSilhoutte;
    [HideInInspector]
    public Material ThermalClue;

    protected override void Awake()
    {
        base.Awake();

        ItemSilhoutte = Resources.Load<Material>("Materials/ItemSilhouette");
        ThermalClue = Resources.Load<Material>("Materials/ThermalClue");
    }
}
