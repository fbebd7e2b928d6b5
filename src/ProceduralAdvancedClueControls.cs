/*
 * Picks one of an object's possible thermal variants and shows a thermal copy of it on request.
 * Awake removes a random entry from potentialThermalObjs and keeps it as chosenThermalObj.
 * HandleThermalSubObjects(true) replaces any earlier clone with a fresh copy that has no
 * colliders, sits on the Thermal layer and uses the ThermalClue material in every slot; false
 * destroys the clone. The editor entry point skips its first thermal-mode call and picks again on
 * later ones, each pick removing another candidate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProceduralAdvancedClueControls : MonoBehaviour
{
    [ReadOnly]
    public GameObject _chosenThermalObj; // For debugging only
    public bool CantBeThermalClue;
    public List<GameObject> potentialThermalObjs;

    GameObject chosenThermalObj;
    GameObject thermalObjectClone;

    /// <summary>
    /// Stays false until the editor method's first thermal-mode call, which it consumes without
    /// picking; Awake has already made a pick by then.
    /// </summary>
    bool isFirstChooseAndRemove;

    public void HandleThermalSubObjects(bool state)
    {
        // Null here means nothing was picked, which happens when potentialThermalObjs was empty.
        if(chosenThermalObj == null)
        {
            Debug.LogError("You didn't assign any potential thermal objects for: " + name, gameObject);
            return;
        }

        if (state)
        {
            // Dropping the previous clone keeps repeated true calls from piling up copies.
            if (thermalObjectClone != null)
                GameObject.Destroy(thermalObjectClone);

            thermalObjectClone = GameObject.Instantiate(chosenThermalObj, chosenThermalObj.transform.position, chosenThermalObj.transform.rotation) as GameObject;
            // lossyScale is the world scale; the clone has no parent, so setting it as localScale
            // reproduces the original's size.
            thermalObjectClone.transform.localScale = chosenThermalObj.transform.lossyScale;
            thermalObjectClone.SetActive(true);

            // Colliders are removed so the copy adds nothing to physics contacts or raycasts.
            foreach (var col in thermalObjectClone.GetAllComponents<Collider>(false))
                Destroy(col);

            thermalObjectClone.SetLayerRecursively(LayerMask.NameToLayer(Layers.Thermal));

            foreach (var renderer in thermalObjectClone.GetAllComponents<Renderer>(false))
            {
                if (renderer != null)
                {
                    // Renderer.materials returns a copy of the array, so it is edited and then
                    // assigned back.
                    var mats = renderer.materials;
                    for (int i = 0; i < mats.Length; ++i)
                        mats[i] = Singleton<Materials>.instance.ThermalClue;

                    renderer.materials = mats;
                }
            }
        }
        else if (thermalObjectClone != null)
            GameObject.Destroy(thermalObjectClone);
    }

    void ChoseAndRemoveThermalSubObject()
    {
        if (potentialThermalObjs.Count > 0) // Some clues might not have different thermal variants
        {
            // The pick is removed, so each later call draws from the remaining candidates.
            chosenThermalObj = potentialThermalObjs.RandomElementAndRemove();
            _chosenThermalObj = chosenThermalObj; // For debugging only
        }
    }

    public void ChoseAndRemoveThermalSubObjectEditor(bool isThermalMode)
    {
        if (isThermalMode)
        {
            if (!isFirstChooseAndRemove)
            {
                isFirstChooseAndRemove = true;
                return;
            }

            ChoseAndRemoveThermalSubObject();
        }
    }

    void Awake()
    {
        ChoseAndRemoveThermalSubObject();
    }
}
