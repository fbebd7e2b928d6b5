/*
 * Replaces a placeholder object with one prefab picked at random from a list, at most once per
 * instance. Start runs the swap right away in test mode; otherwise Execute runs it, and when
 * specificManualActivation is set only manual calls get through. Switch chooses where to place the
 * new object by checking for a collapsable child component, then for a child named "mesh". It then
 * removes destroy markers, configures any ProceduralFurniture it finds, raises OnSwitched and sets
 * hasSwapped. The placeholder itself is destroyed unless its "mesh" child was the thing replaced.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabSwapper : MonoBehaviour {

    /// <summary>
    /// When true, Start swaps immediately without waiting for an Execute call.
    /// </summary>
    public bool testMode;

    /// <summary>
    /// When true, Execute ignores every call that does not pass isManualActivation as true.
    /// </summary>
    public bool specificManualActivation;

    public delegate void OnSwitchedEvent(GameObject go);

    [SerializeField]
    public List<GameObject> prefabs;

    /// <summary>
    /// Set at the end of a completed swap so later calls to Switch return early.
    /// </summary>
    bool hasSwapped = false;

    /// <summary>
    /// Starts as an empty lambda so the Invoke at the end of Switch works with no subscribers.
    /// </summary>
    public OnSwitchedEvent OnSwitched = (GameObject a) => { };

    void Start() {
        if (testMode) {
            Switch();
        }
    }

    public void Execute(bool isManualActivation = false) {
        if (specificManualActivation) {
            if (isManualActivation) {
                Switch();
            }
        }
        else {
            Switch();
        }
    }

    /// <summary>
    /// Randomly selects a prefab to spawn in the schema, then sets up its
    /// furniture component and potential clue if present.
    /// </summary>
    protected virtual void Switch() {
        if (hasSwapped) return;

		// If the schema has a prefab to swap to
        if (prefabs.Count > 0) {
            // randomly select the prefab
            GameObject furniturePrefab = prefabs.RandomElement();
            GameObject furniture = null;

            // Simply replace it
            Transform visualMesh = null;
			// first check for collapsable furniture
			ProceduralFurnitureCollapsable collapseFurnComponent = transform.GetComponentInChildren<ProceduralFurnitureCollapsable> ();
			if (collapseFurnComponent != null) { // found a collapsable furniture component
				// The new object is placed as a sibling and collapsed, then shifted so its
				// collapsePivot lands on the old one. For example, an old pivot at (2,0,0) and a
				// new pivot at (1.5,0,0) give an offset of (0.5,0,0).
				if(collapseFurnComponent.isCollapsed) { // It is destroyed so instantiate the pre-destroyed version and collapse it.
					furniture = Instantiate(furniturePrefab, transform.parent) as GameObject;
					furniture.GetComponent<ProceduralFurnitureCollapsable>().CollapseFurniture();
					furniture.transform.position = transform.position;
					furniture.transform.rotation = transform.rotation;
					// offset to keep the wall behind the furniture
					Vector3 furnitureOffset = collapseFurnComponent.collapsePivot.transform.position - furniture.GetComponent<ProceduralFurnitureCollapsable>().collapsePivot.transform.position;
					furniture.transform.position += furnitureOffset;
				}
				else { // Spawn the pre-destroyed version
					furniture = Instantiate(furniturePrefab, transform.parent) as GameObject;
					furniture.transform.position = transform.position;
					furniture.transform.rotation = transform.rotation;
				}
			}
			else {
				// With no collapsable component, a child named "mesh" is taken as the visual to
				// replace, and the new prefab becomes a child of this object in its place.
				visualMesh = transform.FindChild("mesh");
				if (visualMesh != null) // Has a visual mesh
				{
					furniture = Instantiate(furniturePrefab, transform) as GameObject;
					// Unity defers Destroy until the end of the frame, so visualMesh's position
					// and rotation are still readable on the next lines.
					Destroy(visualMesh.gameObject);
					furniture.name = "final_mesh";
					furniture.transform.position = visualMesh.position;
					furniture.transform.rotation = visualMesh.rotation;
				}
				else if (furniturePrefab != null) // Doesn't have a visual mesh, just is something like an electrical board
				{
					furniture = Instantiate(furniturePrefab, transform.parent) as GameObject;
					furniture.name += " (final)";
					furniture.transform.position = transform.position;
					furniture.transform.rotation = transform.rotation;
				}
				else
				{
					Debug.LogWarning("found a null game object in the prefab swapper array", this);
					return;
				}
			}

            // Any destroy-marker objects inside the spawned prefab are removed.
            foreach (ProceduralDestroyMarker marker in furniture.GetComponentsInChildren<ProceduralDestroyMarker>()) {
                Destroy(marker.gameObject);
            }

            // When the new object has a ProceduralFurniture, its flags drive the optional steps
            // below, and then Setup runs.
            ProceduralFurniture furnitureComponent = furniture.GetComponentInParentRecursive<ProceduralFurniture>(true);
            if (furnitureComponent != null) {
                if (furnitureComponent.HideSubObjects) {
                    foreach (ProceduralFurnitureHideableSubObject hideSubObject in furnitureComponent.GetComponentsInChildren<ProceduralFurnitureHideableSubObject>(true)) {
                        hideSubObject.gameObject.SetActive(false);
                    }
                }
                if (furnitureComponent.UsePotentialCluePerState) {
                    PotentialClue pc = furnitureComponent.GetComponent<PotentialClue>();
                    if (pc) {
                        pc.enabled = !furnitureComponent.DisablePotentialClue;
                    }
                }
                if (furnitureComponent.FlipOverXAxis) {
					// Only a positive x scale is negated, so an already mirrored object stays
					// mirrored. For example, 1.2 becomes -1.2, while -1.2 is left as it is.
					furnitureComponent.transform.localScale = new Vector3(furnitureComponent.transform.localScale.x > 0 ? furnitureComponent.transform.localScale.x * -1f : furnitureComponent.transform.localScale.x, furnitureComponent.transform.localScale.y, furnitureComponent.transform.localScale.z);
                }
                furnitureComponent.Setup();
            }
            OnSwitched.Invoke(furniture);
            hasSwapped = true;
			// When visualMesh is null, the new object was parented to transform.parent, so the
			// placeholder can go; in the mesh path the furniture is a child of this object, so
			// this object is kept.
			if (visualMesh == null)
				Destroy (gameObject);
        }
    }
}
