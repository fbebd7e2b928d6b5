/*
 * Scatters tree prefabs at random points inside the footprint given by this object's X and Z
 * scale. For each tree type Generate draws a count and calls GenerateTree that many times. Each
 * call rebuilds the candidate grid, dropping points under active subtraction boxes, points within
 * the type's radius of any tree placed by any area, and points whose sphere overlaps walls, doors,
 * furniture, the player or default-layer colliders. The static AllTrees list carries spacing
 * across areas until ResetStaticVariables replaces it. OnDrawGizmos previews candidate points in
 * the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreeGeneratorArea : MonoBehaviour {
    /// <summary>
    /// Holds one candidate spawn point found during a single GenerateTree call.
    /// </summary>
    public class TreeGeneratorGridCell {
        public Vector3 worldPosition;
    }

    public List<TreeGeneratorContainer> trees;
    /// <summary>
    /// Objects with a BoxCollider marking regions where no tree may spawn; inactive ones are
    /// skipped, and all are destroyed after Generate.
    /// </summary>
    public List<GameObject> gridSubtraction;

    /// <summary>
    /// Static so every area sees trees spawned by the others; it keeps growing until
    /// ResetStaticVariables.
    /// </summary>
    private static List<GameObject> AllTrees = new List<GameObject>();

    private List<TreeGeneratorGridCell> gridCells = new List<TreeGeneratorGridCell>();

    /// <summary>
    /// Spacing of the candidate grid in world units; smaller values test many more points, each
    /// with a physics overlap query.
    /// </summary>
    [Range(0.5f, 10f)]
    public float gridSize = 0.5f;

    private int updateCount = 0;

    public static void ResetStaticVariables() {
        AllTrees = new List<GameObject>();
    }

    public void Generate() {
        for (var i = 0; i < trees.Count; i++) {
            // The count is drawn once per tree type before placing.
            var count = trees[i].count.GetRandom();
            for (var j = 0; j < count; j++) {
                GenerateTree(trees[i]);
            }
        }

        // Runs after all types are placed so every GenerateTree call can still test against the
        // subtraction boxes.
        gridSubtraction.ForEach(x => Destroy(x));
        gridSubtraction.Clear();
    }

    /// <summary>
    /// Swapping X and Z turns the footprint a quarter turn without rotating the transform.
    /// </summary>
    public void FlipXAndZScales() {
        transform.localScale = new Vector3(transform.localScale.z, transform.localScale.y, transform.localScale.x);
    }

    /// <summary>
    /// Returns true when a tree was placed and false when no grid point passed every test; Generate
    /// ignores the result, so a crowded area just gets fewer trees.
    /// </summary>
    private bool GenerateTree(TreeGeneratorContainer treeContainer) {
        var treeAreaX = transform.localScale.x;
        var treeAreaZ = transform.localScale.z;

        var treeAreaHalfX = transform.localScale.x / 2f;
        var treeAreaHalfZ = transform.localScale.z / 2f;
        
        var treeAreaBottomLeft = new Vector3(transform.position.x -  treeAreaHalfX, 0f, transform.position.z - treeAreaHalfZ);
        var treeAreaTopRight = new Vector3(transform.position.x + treeAreaHalfX, 0f, transform.position.z + treeAreaHalfZ);
        gridCells.Clear();
        
        for (var x = -treeAreaX; x < treeAreaX; x += gridSize) {
            for (var z = -treeAreaZ; z < treeAreaZ; z += gridSize) {
                // Points are gridSize apart; with scale 10, x runs -10..9.5 for gridSize 0.5, and
                // points outside the footprint are clipped below.
                var worldPosition = new Vector3(transform.position.x + x, transform.position.y, transform.position.z + z);

                // Strict comparisons exclude edge points; e.g. scale 10 at the origin with
                // gridSize 0.5 keeps x from -4.5 to 4.5.
                if (worldPosition.x > treeAreaBottomLeft.x && worldPosition.x < treeAreaTopRight.x &&
                    worldPosition.z > treeAreaBottomLeft.z && worldPosition.z < treeAreaTopRight.z) {

                    var allBoundariesClear = true;

                    foreach (var subtraction in gridSubtraction) {
                        if (!subtraction.activeSelf) {
                            continue;
                        }

                        var boxCollider = subtraction.GetComponent<BoxCollider>();
                        
                        RaycastHit hit;
                        // Casts down from 5 units above the point for 10 units, so a subtraction
                        // box counts only if it lies within 5 units above or below the point.
                        var ray = new Ray(worldPosition + Vector3.up * 5f, Vector3.down);
                        if (boxCollider.Raycast(ray, out hit, 10f)) {
                            allBoundariesClear = false;
                            break;
                        }
                    }

                    // Rejects points closer than this type's radius to any tree already placed by
                    // any area.
                    if (allBoundariesClear &&
                        AllTrees.Where(tree => Vector3.Distance(tree.transform.position, worldPosition) < treeContainer.radius).Count() == 0) {

                        // Sphere radius is minDistanceFromOtherTree; trigger colliders are
                        // ignored.
                        var colls = Physics.OverlapSphere(worldPosition, treeContainer.minDistanceFromOtherTree, LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Default, Layers.Player, Layers.Furniture), QueryTriggerInteraction.Ignore).ToList() ;

                        // Colliders on objects tagged as level boundaries are dropped from the
                        // hits, so such a boundary alone never blocks a point.
                        GameObject.FindGameObjectsWithTag(Tags.LevelBoundaryCollider).ToList().ForEach(boundaryGo => {
                            colls.RemoveAll(coll => coll.gameObject == boundaryGo);
                        });

                        if (colls.Count == 0) {
                            var gridCell = new TreeGeneratorGridCell();
                            gridCell.worldPosition = worldPosition;
                            gridCells.Add(gridCell);
                        }
                    }
                }
            }
        }

        if (gridCells.Count > 0) {
            // One qualifying point is picked at random; the tree gets a random yaw and is parented
            // to this area's parent.
            var randomGridCell = gridCells.RandomElement();
            var go = Instantiate(treeContainer.prefab, randomGridCell.worldPosition, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), transform.parent);
            AllTrees.Add(go);

            // Settings are looked up on this object or its parents; with none found the tree keeps
            // its colliders and bird spawners.
            var settings = GetComponentInParent<TreeGeneratorSettings>();
            if (settings != null) {

                if (settings.removeColliders) {
                    go.GetComponentsInChildren<Collider>(true).ToList().ForEach(x => Destroy(x));
                }

                if (settings.dontSpawnBirds) {
                    go.GetComponentsInChildren<TreeAmbientSoundBirdSpawner>(true).ToList().ForEach(x => Destroy(x));
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Candidate points are drawn only when enabled in GameSettingsConfig, subtraction boxes are
    /// tested only when the settings ask for it, and the clearance check uses the first tree type.
    /// The footprint outline is drawn every time.
    /// </summary>
    private void OnDrawGizmos() {
        var settings = GetComponentInParent<TreeGeneratorSettings>();

        var treeAreaX = transform.localScale.x;
        var treeAreaZ = transform.localScale.z;
        if (GameSettingsConfig.so.isTreeGeneratorAreaGizmosEnabled) {
            var treeAreaHalfX = transform.localScale.x / 2f;
            var treeAreaHalfZ = transform.localScale.z / 2f;

            var treeAreaBottomLeft = new Vector3(transform.position.x - treeAreaHalfX, 0f, transform.position.z - treeAreaHalfZ);
            var treeAreaTopRight = new Vector3(transform.position.x + treeAreaHalfX, 0f, transform.position.z + treeAreaHalfZ);
            for (var x = -treeAreaX; x < treeAreaX; x += gridSize) {
                for (var z = -treeAreaZ; z < treeAreaZ; z += gridSize) {
                    var worldPosition = new Vector3(transform.position.x + x * gridSize, transform.position.y, transform.position.z + z * gridSize);

                    if (worldPosition.x > treeAreaBottomLeft.x && worldPosition.x < treeAreaTopRight.x &&
                        worldPosition.z > treeAreaBottomLeft.z && worldPosition.z < treeAreaTopRight.z) {

                        var allBoundariesClear = true;
                        if (settings != null && settings.visualiseSubtraction) {
                            foreach (var subtraction in gridSubtraction) {
                                if (!subtraction.activeSelf) {
                                    continue;
                                }

                                var boxCollider = subtraction.GetComponent<BoxCollider>();

                                RaycastHit hit;
                                var ray = new Ray(worldPosition + Vector3.up * 5f, Vector3.down);
                                if (boxCollider.Raycast(ray, out hit, 10f)) {
                                    allBoundariesClear = false;
                                    break;
                                }
                            }
                        }

                        if (allBoundariesClear && trees.Count > 0) {
                            var colls = Physics.OverlapSphere(worldPosition, trees[0].minDistanceFromOtherTree, LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Default, Layers.Player, Layers.Furniture), QueryTriggerInteraction.Ignore).ToList();
                            GameObject.FindGameObjectsWithTag(Tags.LevelBoundaryCollider).ToList().ForEach(boundaryGo => {
                                colls.RemoveAll(coll => coll.gameObject == boundaryGo);
                            });

                            if (colls.Count == 0) {
                                Gizmos.color = new Color(0, 0.5f, 0);
                                Gizmos.DrawCube(worldPosition, new Vector3(0.2f, 0.2f, 0.2f));
                            }
                        }
                    }
                }
            }
        }

        Gizmos.color = new Color(0, 0.5f, 0);
        Gizmos.DrawWireCube(transform.position, new Vector3(treeAreaX, 2, treeAreaZ));
    }
}
