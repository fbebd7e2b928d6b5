/*
 * Swaps a placeholder piece of procedural furniture for a themed final prefab and then controls
 * whether its meshes are drawn. Each themed load method filters a prefab list from the shared
 * level stats by theme flag and broken state, then passes the matches to LoadFinalObject.
 * LoadFinalObject picks one at random, instantiates it under this object, removes destroy-marker
 * children, applies the hide, clue and flip options, and calls Setup. Setup caches the renderers
 * that Show later toggles, so Show acts only on what the latest Setup gathered. Kitchen sections
 * and stairs follow their own paths but end with the same Setup call and loaded flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProceduralFurniture : MonoBehaviour
{
    /// <summary>
    /// Handed to the EnumOrder attribute on furnitureType as a comma-separated list of integers.
    /// </summary>
    private const string FURNITURE_TYPE_ORDER = "0,2,3,4,1,5,6,7,8,9,10,11,12,13";

    public bool isCabinet;
    public bool isBroken;
    /// <summary>
    /// Selects which prefab list the chair, table and couch loaders search, and which stairs wall
    /// prefab is fetched.
    /// </summary>
    [EnumOrder(FURNITURE_TYPE_ORDER)] public FurnitureType furnitureType;
    /// <summary>
    /// Multi-select flags: a cabinet prefab qualifies only if its own cabinetType is among the
    /// flags set here.
    /// </summary>
    [EnumMultiSelectFlags] public FurnitureCabinetType cabinetType;
    /// <summary>
    /// Decides which Show calls take effect. When true, only calls with fromExternalDynamics false
    /// toggle renderers. When false, only external-dynamics calls do.
    /// </summary>
    public bool HideWithWalls;
    public bool HideWithWallsPerState;
    public bool HideSubObjects;
    public bool UsePotentialCluePerState;
    /// <summary>
    /// Read only when UsePotentialCluePerState is set; the PotentialClue component is then enabled
    /// exactly when this is false.
    /// </summary>
    public bool DisablePotentialClue;
    /// <summary>
    /// After loading, a positive X scale is negated; an X scale that is already negative is left as
    /// is, so a second load does not flip it back.
    /// </summary>
    [Tooltip("Only works with positive X scale starting point")]
    public bool FlipOverXAxis;

    public bool UseSharedState;
    public int SharedStateId;

    /// <summary>
    /// Set by SetControlledBySpecificWallToggle; nothing in this class clears it.
    /// </summary>
    public bool isControlledBySpecificWallToggle { get; private set; } 

    /// <summary>
    /// Renderers toggled by Show; empty until Setup runs, so an earlier Show changes only
    /// isShowing.
    /// </summary>
    private List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
    /// <summary>
    /// Last visibility set by Show, or forced by HackShowForHackToggles, which leaves the renderers
    /// alone.
    /// </summary>
    public bool isShowing = true;

    public bool TestFinalFurniture;
    public GameObject FinalFurniturePrefab;
    [HideInInspector]
    public GameObject finalFurnitureGo; 

    /// <summary>
    /// Set true at the end of each successful load path, after Setup.
    /// </summary>
    public bool hasLoadedFinalFurniture { get; private set; } 

    public void SetControlledBySpecificWallToggle()
    {
        isControlledBySpecificWallToggle = true;
    }

    public void LoadFinalFurniture(ProceduralLevelStats proceduralLevelStats, ProceduralKitchenSittingThemeType kitchenSittingThemeType)
    {
        List<GameObject> choices = new List<GameObject>();
        // Kitchen chairs search the chair themes; any other type, such as a kitchen table,
        // searches the table themes.
        var targetPrefabs = furnitureType == FurnitureType.KitchenChair ? proceduralLevelStats.sharedStats.chairThemePrefabs : proceduralLevelStats.sharedStats.tableThemePrefabs;
        foreach (var prefab in targetPrefabs)
        {
            var theme = prefab.GetComponent<ProceduralKitchenSittingTheme>();
            // A prefab matches when its theme flags include the requested theme and its broken
            // state equals this piece's; prefabs without the theme component are skipped.
            if (theme != null &&
                theme.kitchenSittingTheme.HasFlag(kitchenSittingThemeType) &&
                theme.isBroken == isBroken)
            {
                choices.Add(prefab);
            }
        }
        // With no match the placeholder stays in place and only a warning is logged.
        if (choices.Count > 0)
            LoadFinalObject(choices);
        else
            Debug.LogWarning(string.Format("Couldn't find prefabs to replace kitchen {0} with theme: {1}", furnitureType == FurnitureType.KitchenChair ? "chair" : "table", kitchenSittingThemeType), this);
    }

    public void LoadFinalFurniture(ProceduralLevelStats proceduralLevelStats, ProceduralDiningSittingThemeType diningSittingThemeType)
    {
        List<GameObject> choices = new List<GameObject>();
        // Same filtering as the kitchen overload, keyed on DiningChair and the dining theme
        // component.
        var targetPrefabs = furnitureType == FurnitureType.DiningChair ? proceduralLevelStats.sharedStats.chairThemePrefabs : proceduralLevelStats.sharedStats.tableThemePrefabs;
        foreach (var prefab in targetPrefabs)
        {
            var theme = prefab.GetComponent<ProceduralDiningSittingTheme>();
            if (theme != null &&
                theme.diningSittingTheme.HasFlag(diningSittingThemeType) &&
                theme.isBroken == isBroken)
            {
                choices.Add(prefab);
            }
        }
        if (choices.Count > 0)
            LoadFinalObject(choices);
        else
            Debug.LogWarning(string.Format("Couldn't find prefabs to replace dining {0} with theme: {1}", furnitureType == FurnitureType.DiningChair ? "chair" : "table", diningSittingThemeType), this);
    }
    
    public void LoadFinalFurniture(ProceduralLevelStats proceduralLevelStats, ProceduralOutdoorSittingThemeType outdoorSittingThemeType)
    {
        // Returns early once a final object is loaded, so a repeat call adds no second object.
        if (hasLoadedFinalFurniture)
            return;

        List<GameObject> choices = new List<GameObject>();
        var targetPrefabs = furnitureType == FurnitureType.OutdoorChair ? proceduralLevelStats.sharedStats.chairThemePrefabs : proceduralLevelStats.sharedStats.tableThemePrefabs;
        foreach (var prefab in targetPrefabs)
        {
            var theme = prefab.GetComponent<ProceduralOutdoorSittingTheme>();
            if (theme != null &&
                theme.outdoorSittingTheme.HasFlag(outdoorSittingThemeType) &&
                theme.isBroken == isBroken)
            {
                choices.Add(prefab);
            }
        }
        if (choices.Count > 0)
            LoadFinalObject(choices);
        else
            Debug.LogWarning(string.Format("Couldn't find prefabs to replace outdoor {0} with theme: {1}", furnitureType == FurnitureType.OutdoorChair ? "chair" : "table", outdoorSittingThemeType), this);
    }

    public void LoadFinalFurniture(ProceduralLevelStats proceduralLevelStats, ProceduralCouchThemeType couchThemeType)
    {
        List<GameObject> choices = new List<GameObject>();
        // Arm chairs draw from the arm-chair themes; every other type draws from the double-couch
        // themes.
        var targetPrefabs = furnitureType == FurnitureType.ArmChair ? proceduralLevelStats.sharedStats.armChairThemePrefabs : proceduralLevelStats.sharedStats.doubleCouchThemePrefabs;
        foreach (var prefab in targetPrefabs)
        {
            var theme = prefab.GetComponent<ProceduralCouchTheme>();
            if (theme != null &&
                theme.couchTheme.HasFlag(couchThemeType) &&
                theme.isBroken == isBroken)
            {
                choices.Add(prefab);
            }
        }
        if (choices.Count > 0)
            LoadFinalObject(choices);
        else
            Debug.LogWarning("Couldn't find prefabs to replace couch with theme: " + couchThemeType, this);
    }

    public void LoadFinalFurnitureBedsideTable(ProceduralLevelStats proceduralLevelStats, ProceduralCabinetThemeType cabinetThemeType)
    {
        List<GameObject> choices = new List<GameObject>();
        // Same theme and broken-state filter, applied to the bedside table list using cabinet
        // theme components.
        foreach (var prefab in proceduralLevelStats.sharedStats.bedsideTableThemePrefabs)
        {
            var theme = prefab.GetComponent<ProceduralCabinetTheme>();
            if (theme != null &&
                theme.cabinetThemes.HasFlag(cabinetThemeType) &&
                theme.isBroken == isBroken)
            {
                choices.Add(prefab);
            }
        }
        if (choices.Count > 0)
            LoadFinalObject(choices);
        else
            Debug.LogWarning("Couldn't find prefabs to replace bedside table with theme: " + cabinetThemeType, this);
    }

    public void LoadFinalFurnitureCabinets(ProceduralLevelStats proceduralLevelStats, ProceduralCabinetThemeType cabinetThemeType)
    {
        List<GameObject> choices = new List<GameObject>();
        foreach (var prefab in proceduralLevelStats.sharedStats.cabinetThemePrefabs)
        {
            var theme = prefab.GetComponent<ProceduralCabinetTheme>();
            // Besides the theme and broken state, the prefab's single cabinetType must be one of
            // the flags selected on this piece.
            if (theme.cabinetThemes.HasFlag(cabinetThemeType) &&
                cabinetType.HasFlag(theme.cabinetType) &&
                theme.isBroken == isBroken)
            {
                choices.Add(prefab);
            }
        }
        if (choices.Count > 0)
            LoadFinalObject(choices);
        else
            Debug.LogWarning("Couldn't find prefabs to replace cabinet with theme: " + cabinetThemeType, this);
    }

    public void LoadFinalKitchenSection(ProceduralLevelStats proceduralLevelStats, ProceduralKitchenPresetsStats.ProceduralKitchenPresetsSelector kitchenPresetsSelector)
    {
        // Kitchen sections are replaced through a child PrefabSwapper rather than by
        // instantiation; without one, nothing happens.
        PrefabSwapper swapper = GetComponentInChildren<PrefabSwapper>();
        if (swapper)
        {
            // Runs after the swap and repeats LoadFinalObject's post-processing. First, every
            // renderer of the new object, inactive ones included, is recoloured through the preset
            // selector.
            swapper.OnSwitched += (finalObj) =>
              {
                  foreach (var renderer in finalObj.GetComponentsInChildren<Renderer>(true))
                  {
                      kitchenPresetsSelector.SwitchRendererMaterial(renderer);
                  }
                  
                  if (finalObj != null)
                  {
                      finalObj.name = "final_mesh";
                  }

                  foreach (var destructionMarker in transform.GetComponentsInChildren<ProceduralDestroyMarker>())
                  {
                      Destroy(destructionMarker.gameObject);
                  }

                  if (HideSubObjects)
                  {
                      foreach (var hideableSubObject in transform.GetComponentsInChildren<ProceduralFurnitureHideableSubObject>(true))
                      {
                          hideableSubObject.gameObject.SetActive(false);
                      }
                  }

                  if (UsePotentialCluePerState)
                  {
                      PotentialClue potentialClue = transform.GetComponent<PotentialClue>();
                      if (potentialClue)
                      {
                          potentialClue.enabled = !DisablePotentialClue; 
                      }
                  }

                  if (FlipOverXAxis)
                  {
                      transform.localScale = new Vector3(transform.localScale.x > 0f ? transform.localScale.x * -1f : transform.localScale.x, transform.localScale.y, transform.localScale.z);
                  }

                  Setup();
                  hasLoadedFinalFurniture = true; 
              };

            // The handler is subscribed before Execute so that it receives the switch this call
            // causes.
            swapper.Execute(true);
        }
    }

    //stairs are a special case
    public void LoadFinalFurnitureStairs(ProceduralStructureStats structureStats)
    {
        // Stairs take one wall prefab, looked up by furnitureType in the structure stats, instead
        // of a themed list.
        GameObject stairsPrefab = structureStats.GetStairWallPrefab(furnitureType);
        if (stairsPrefab != null)
        {
            // The placeholder wall mesh is looked up at walls/walls_mesh. The replacement is
            // created under the same parent, and the old mesh is then destroyed.
            GameObject prototypeGameObject = transform.FindChild("walls/walls_mesh").gameObject;

            GameObject finalObject = Instantiate(stairsPrefab, prototypeGameObject.transform.parent);
            finalObject.transform.ZeroOut(); 
            Destroy(prototypeGameObject);

            Setup();
            hasLoadedFinalFurniture = true; 
        }
        else
        {
            Debug.LogWarning("Couldn't find prefabs to replace stairs wall from theme: " + structureStats.name, this);
        }
    }

    private void LoadFinalObject(List<GameObject> prefabs)
    {
        ProceduralFurnitureCollapsable collapsableFurniture = transform.GetComponentInChildren<ProceduralFurnitureCollapsable>();
        GameObject finalCollapsedPrefab = null;
        // The collapsed variant is drawn only from prefabs that carry a collapsable component, and
        // it is used only if the placeholder is collapsed.
        if (prefabs.Where(x => x.GetComponent<ProceduralFurnitureCollapsable>() != null).Count() > 0)
        {
            finalCollapsedPrefab = prefabs.Where(x => x.GetComponent<ProceduralFurnitureCollapsable>() != null).ToList().RandomElement();
        }
        // The uncollapsed choice is drawn from all matching prefabs.
        GameObject finalPrefab = CreateFinalObject(prefabs.RandomElement(), finalCollapsedPrefab, collapsableFurniture);

        if (finalPrefab != null)
        {
            finalPrefab.name = "final_mesh";
        }

        // Unity's Destroy takes effect at the end of the frame, so renderers under these markers
        // are still collected by the Setup call below.
        foreach (var destructionMarker in transform.GetComponentsInChildren<ProceduralDestroyMarker>())
        {
            Destroy(destructionMarker.gameObject);
        }

        if (HideSubObjects)
        {
            // Includes inactive children, so already-hidden sub-objects are found too.
            foreach (var hideableSubObject in transform.GetComponentsInChildren<ProceduralFurnitureHideableSubObject>(true))
            {
                hideableSubObject.gameObject.SetActive(false);
            }
        }

        if (UsePotentialCluePerState)
        {
            PotentialClue potentialClue = transform.GetComponent<PotentialClue>();
            if (potentialClue)
            {
                potentialClue.enabled = !DisablePotentialClue; 
            }
        }

        if (FlipOverXAxis)
        {
            transform.localScale = new Vector3(transform.localScale.x > 0f ? transform.localScale.x * -1f : transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        // Setup must follow instantiation so that the new object's renderers are cached for Show.
        Setup();
        hasLoadedFinalFurniture = true;
    }

    private GameObject CreateFinalObject(GameObject finalPrefab, GameObject finalCollapsedPrefab, ProceduralFurnitureCollapsable collapsableFurniture)
    {
        GameObject finalObject = null;
        // A throwable placeholder loses its ThrowableObject and its root collider before the
        // replacement is added.
        ThrowableObject throwableObject = GetComponent<ThrowableObject>();
        if (throwableObject != null)
        {
            Destroy(throwableObject);
            Destroy(GetComponent<Collider>());
        }

        // Create proper object for furniture to be replaced with (hidden collapsed, not collapsed or throwable)
        if (collapsableFurniture != null)
        {
            if (collapsableFurniture.isCollapsed)
            {
                if (finalCollapsedPrefab == null)
                {
                    Debug.LogWarning("Couldn't find prefabs to replace collapsed furniture: " + name, this);
                }
                else
                {
                    // The root collider is also removed when a collapsed replacement is used.
                    Collider prefabCollider = GetComponent<Collider>();
                    if (prefabCollider != null)
                    {
                        Destroy(prefabCollider);
                    }

                    finalObject = Instantiate(finalCollapsedPrefab, transform);

                    ProceduralFurnitureCollapsable finalCollapsableFurniture = finalObject.GetComponent<ProceduralFurnitureCollapsable>();
                    
                    // The local pose is reset first, so the pivot offset below starts from this
                    // object's origin and orientation.
                    finalObject.transform.localPosition = Vector3.zero;
                    finalObject.transform.localEulerAngles = Vector3.zero;
                    
                    // Shifts the new object so that its collapse pivot lands on the placeholder's
                    // pivot.
                    Vector3 newPositionOffset = collapsableFurniture.collapsePivot.transform.position - finalCollapsableFurniture.collapsePivot.transform.position;
                    finalObject.transform.position += newPositionOffset;
                    // The new object inherits the placeholder's collapsed tilt as its child, so
                    // only the difference is applied. For example, a placeholder at 80 and a
                    // prefab at 90 on Z store 10.
                    Vector3 newCollapseRotation = finalCollapsableFurniture.collapsedRotation - collapsableFurniture.collapsedRotation;
                    finalCollapsableFurniture.collapsedRotation = newCollapseRotation;
                    // The stored rotation is now the difference, so a later UncollapseFurniture on
                    // this object undoes only that difference.
                    finalCollapsableFurniture.CollapseFurniture();
                }
            }
            else
            {
                // Not collapsed: the chosen prefab is placed at this object's world position and
                // rotation.
                finalObject = Instantiate(finalPrefab, transform);
                finalObject.transform.position = transform.position;
                finalObject.transform.rotation = transform.rotation;
            }
        }
        else
        {
            finalObject = Instantiate(finalPrefab, transform);
            finalObject.transform.position = transform.position;
            finalObject.transform.rotation = transform.rotation;
        }

        // Null when a collapsed placeholder has no collapsed prefab to use.
        return finalObject;
    }
    
    public bool IsShowing()
    {
        return isShowing;
    }
    
    /// <summary>
    /// A call that does not match the HideWithWalls setting leaves both isShowing and the renderers
    /// unchanged.
    /// </summary>
    public void Show(bool state, bool fromExternalDynamics = false)
    {
        if (fromExternalDynamics)
        {
            if (!HideWithWalls)
            {
                isShowing = state;
                foreach (var meshRenderer in meshRenderers)
                {
                    // Renderers destroyed since Setup compare as null and are skipped.
                    if (meshRenderer)
                    {
                        meshRenderer.enabled = state;
                    }
                }
            }
        }
        else
        {
            if (HideWithWalls)
            {
                isShowing = state;
                foreach (var meshRenderer in meshRenderers)
                {
                    if (meshRenderer)
                    {
                        meshRenderer.enabled = state;
                    }
                }
            }
        }
    }

    public void Setup()
    {
        // Keeps renderers that have no SurfaceInfo, or whose SurfaceInfo opts in. Only active
        // children are found.
        meshRenderers = GetComponentsInChildren<MeshRenderer>().Where(x => x.GetComponent<SurfaceInfo>() == null || (x.GetComponent<SurfaceInfo>() != null && x.GetComponent<SurfaceInfo>().useInProceduralFurnitureHiding)).ToList();

        // Force-hide markers add their renderers even when SurfaceInfo opted out. Inactive markers
        // are searched, but only the active renderers under them are added, and a renderer can end
        // up listed twice.
        foreach (var forceHideMesh in GetComponentsInChildren<ProceduralForceHideWithWalls>(true))
        {
            meshRenderers.AddRange(forceHideMesh.GetComponentsInChildren<MeshRenderer>().ToList());
        }
    }

    /// <summary>
    /// Updates only the flag; the renderers keep their current enabled state.
    /// </summary>
    public void HackShowForHackToggles(bool state)
    {
        isShowing = state;
    }

    private void OnDrawGizmos()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        // Gizmo icons are skipped in the two prototype scenes.
        if (currentScene.name == SceneName.Prototype.ToString() ||
            SceneManager.GetActiveScene().name == SceneName.Prototype_chai.ToString())
        {
            return;
        }

        if (HideWithWalls)
        {
            // Icons sit half a unit above the object; the clue icon is also shifted left so the
            // two don't overlap.
            Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f, "Procedural/HideWithWalls");
        }

        PotentialClue p = GetComponent<PotentialClue>();
        if (p != null && p.enabled == true)
        {
            Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f + Vector3.left * 0.25f, "Procedural/PotentialClue");
        }
    }
}
