/*
 * Builds a trail of clue objects along a pathfinding route that starts at this object, which sits
 * under a corpse. GenerateBlacklightClue picks a route: it filters candidate targets by height,
 * distance, room and per-room clue counts, then asks the A* library for paths one candidate at a
 * time. OnPathFound answers each request through the shared fields calculatingPath,
 * foundSuitablePath and suitablePath, which the waiting coroutines poll. Once a path qualifies,
 * CreateCurvedSymbolPath smooths and resamples it, places spaced symbol prefabs and fades some of
 * them, copies the first few as visible blood hints, and adds one initial blood mark. It then
 * registers everything with ClueController and leaves the UV symbols inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlacklightClueGenerator : MonoBehaviour
{
    /// <summary>
    /// When true, GenerateBlacklightClue runs GeneratePathTestingCo between startPoint and endPoint
    /// instead of choosing a target, and the new BlacklightClueMono components go to
    /// ClueController's list rather than the caller's list.
    /// </summary>
    public bool testingMode;

    /// <summary>
    /// When true, no prefabs are placed. CreateDebugPath marks the final points instead.
    /// </summary>
    public bool debugPath;

    /// <summary>
    /// Requests paths through a Seeker component instead of constructing XPath or ABPath directly.
    /// It also stops CreateDebugPath from drawing anything.
    /// </summary>
    public bool useSeeker;

    /// <summary>
    /// Only read when useSeeker is false. It chooses XPath, which ends within 0.1 of the target,
    /// over ABPath.
    /// </summary>
    public bool useXPath;

    public GameObject startPoint;

    public GameObject endPoint;

    public BlacklightHintType hintType;

    /// <summary>
    /// Resampling spacing for the smoothed path. Zero or less keeps every smoothed point. It is
    /// also the divisor when curvedPrefabSamplingDistance is turned into an index step.
    /// </summary>
    public float distanceBetweenPoints;

    /// <summary>
    /// Used twice as an exclusive lower bound: on the straight-line distance to each candidate in
    /// GeneratePathCo, and on the path length in OnPathFound.
    /// </summary>
    public float minPathDistance;

    /// <summary>
    /// Exclusive upper bound, applied at the same two places as minPathDistance.
    /// </summary>
    public float maxPathDistance;

    /// <summary>
    /// When true, the resampled points are replaced by a sine wave laid along them, using amplitude
    /// and frequency.
    /// </summary>
    public bool applySinCurve;

    public float amplitude;

    public float frequency;

    /// <summary>
    /// Path length walked between two placed symbols. The counter resets at each placement, so the
    /// spacing is measured from the last symbol placed.
    /// </summary>
    public float distanceBetweenClues;

    [Tooltip("The offset from the transforms position. Eg: value of 1 would make sure first point starts at least 1 distance away from transform position")]
    public float startOffset;

    [Tooltip("The y offset of the clues")]
    public float heightOffset;

    [Tooltip("The number of uv clues to duplicate and turn into blood hints")]
    public int numHintsToDuplicate;

    [Tooltip("The offset for the hints fade, eg if it's 2, will have 2 hints at 100% opacity, then will start fading from the 3rd")]
    public int hintsFadeOffset;

    [Tooltip("The fade interval for UV clues, eg 0 will do nothing, 1 will fade every other clue, 2 every 3rd clue")]
    public int uvCluesFadeInterval;

    [Tooltip("The fade alpha used for the clues fade interval")]
    public float uvCluesFadeAlpha;

    /// <summary>
    /// When true, each symbol prefab is chosen by how sharply the path bends at its point (see
    /// GetCurvedPrefabToUse). When false, cluePrefabs is cycled instead.
    /// </summary>
    public bool useCurvedPrefabs;

    /// <summary>
    /// Divided by distanceBetweenPoints and rounded to get the index step used for bend sampling.
    /// For example, 1.5 / 0.5 gives a step of 3 points.
    /// </summary>
    public float curvedPrefabSamplingDistance;

    /// <summary>
    /// Prefab used near the ends of the path, where the index step has no room on both sides, or
    /// when no bend range matches.
    /// </summary>
    public GameObject curvedPrefabsDefault;

    public Material curvedPrefabsDefaultMaterial;

    public Material curvedPrefabsDefaultUvMaterial;

    /// <summary>
    /// Each entry is given an id from 1 upward at the start of every generation. Id 0 on a hint
    /// container therefore means a default prefab was used.
    /// </summary>
    public List<BlacklightClueCurvedPrefabContainer> curvedPrefabs;

    /// <summary>
    /// Cycled round-robin. The index is kept between generations, so the next run continues where
    /// the last one stopped.
    /// </summary>
    public List<GameObject> cluePrefabs;

    public List<Material> clueHintMaterials;

    private int cluePrefabsIndex;

    /// <summary>
    /// Round-robin index into clueHintMaterials. It advances once per renderer, not once per hint.
    /// </summary>
    private int clueHintMaterialsIndex;

    /// <summary>
    /// Set at the very start of GenerateBlacklightClue, before any path is known to succeed.
    /// </summary>
    public bool hasGeneratedClue {
        get;
        private set;
    }

    /// <summary>
    /// Set to true right after a path request and cleared by OnPathFound. The waiting loops poll it
    /// every frame.
    /// </summary>
    private bool calculatingPath;

    /// <summary>
    /// Set to true by OnPathFound when the returned path's length lies within the min and max
    /// range.
    /// </summary>
    private bool foundSuitablePath;

    private Path suitablePath;

    /// <summary>
    /// UV symbol containers. At the start of each CreateCurvedSymbolPath their objects are
    /// destroyed and the list is cleared.
    /// </summary>
    private List<BlacklightHintGameObjectContainer> hintGos = new List<BlacklightHintGameObjectContainer>();

    /// <summary>
    /// Visible blood copies of the first hints plus the initial blood mark. They are rebuilt each
    /// generation, like hintGos.
    /// </summary>
    private List<GameObject> bloodHintGos = new List<GameObject>();

    /// <summary>
    /// Returns +1 when the y part of Cross(fwd, targetDir) is zero or positive, and -1 when it is
    /// negative. Example: fwd (0,0,1) and targetDir (1,0,0) give a cross of (0,1,0), so +1.
    /// Parallel vectors give 0, and Mathf.Sign returns +1 for that.
    /// </summary>
    private float AngleDir(Vector3 fwd, Vector3 targetDir)
    {
        Vector3 perpendicular = Vector3.Cross(fwd, targetDir);
        float side = Vector3.Dot(perpendicular, Vector3.up);

        return Mathf.Sign(side);
    }

    /// <summary>
    /// Turns a found path into placed objects. It runs the point pipeline (smooth, resample,
    /// optional sine), then places symbols, fades them, duplicates blood hints and adds the initial
    /// blood mark, and finally registers and hides the symbols. allBlacklightClues receives the new
    /// BlacklightClueMono components unless testingMode is on.
    /// </summary>
    private void CreateCurvedSymbolPath(Path path, List<BlacklightClueMono> allBlacklightClues)
    {
        GameObject hintsParentGo = new GameObject(this.hintType.ToString());
        // Needs a Corpse on this object or a parent. The group is placed beside the corpse under
        // the corpse's own parent.
        hintsParentGo.transform.SetParent(GetComponentInParent<Corpse>().transform.parent);

        int id = 1;
        // Ids are reassigned on every run, so the lookup by id at the blood-hint step always
        // refers to this list's current order.
        this.curvedPrefabs.ForEach(x => x.SetId(id++));

        this.hintGos.ForEach(x => Destroy(x.go));
        this.hintGos.Clear();

        this.bloodHintGos.ForEach(x => Destroy(x));
        this.bloodHintGos.Clear();

        // The raw path corners go through MakeSmoothCurve with 3.0 before anything else reads
        // them.
        Vector3[] smoothedPoints = path.vectorPath.ToArray().MakeSmoothCurve(3.0f);

        List<Vector3> finalPoints = smoothedPoints.ToList();

        List<Vector3> newPoints = new List<Vector3>();

        // Keeps the start point of each segment that pushes the running length past the spacing,
        // and drops the overshoot. Example: spacing 1 with segments of 0.6 gives 0.6, then 1.2, so
        // point 1 is kept and the count restarts at 0. The final point is never kept.
        if (this.distanceBetweenPoints > 0)
        {
            float distance = 0;
            for (int i = 0; i < finalPoints.Count - 1; ++i)
            {
                distance += Vector3.Distance(finalPoints[i], finalPoints[i + 1]);

                if (distance > this.distanceBetweenPoints)
                {
                    distance = 0;
                    newPoints.Add(finalPoints[i]);
                }
            }

            finalPoints = newPoints;
        }

        if (this.applySinCurve)
        {
            // Temporary objects give each point a facing toward the next point, which
            // MakeSinCurveAlongPath reads. The last point has no next point, so it gets no object.
            List<Transform> transforms = new List<Transform>();
            for (int i = 0; i < finalPoints.Count - 1; ++i)
            {
                Vector3 dir = finalPoints[i + 1] - finalPoints[i];

                GameObject go = new GameObject("path_point");
                go.transform.position = finalPoints[i];
                go.transform.rotation = Quaternion.LookRotation(dir);

                transforms.Add(go.transform);
            }

            finalPoints = MyExtensions.MakeSinCurveAlongPath(transforms, this.amplitude, this.frequency);
        }

        if (this.debugPath == false)
        {
            GameObject prefab = null;

            int prefabIndex = 0;

            float distance = 0.0f;
            float distanceStart = 0.0f;

            int roundIntervalInteger = 1;
            if (this.useCurvedPrefabs)
            {
                // Example: sampling distance 1.5 and spacing 0.5 give a step of 3, so bends are
                // measured between points 3 indices apart.
                roundIntervalInteger = Mathf.RoundToInt(this.curvedPrefabSamplingDistance / this.distanceBetweenPoints);
            }

            BlacklightHintGameObjectContainer hintGo = new BlacklightHintGameObjectContainer();
            // Remembers the index of the last symbol placed. The second pass starts from there.
            int startOffsetIndex = 0;
            for (int i = 0; i < finalPoints.Count - 1; i++)
            {
                float currentDist = Vector3.Distance(finalPoints[i], finalPoints[i + 1]);

                distance += currentDist;
                distanceStart += currentDist;

                // distanceStart never resets, so once the path has gone past startOffset every
                // later point is a candidate.
                if (distanceStart >= this.startOffset)
                {
                    hintGo = new BlacklightHintGameObjectContainer();

                    // Start to add hints and populate the entire length based on "distanceBetweenClues"
                    if (hintGos.Count == 0 || distance > this.distanceBetweenClues)
                    {
                        Vector3 dir = finalPoints[i + 1] - finalPoints[i];

                        BlacklightClueCurvedPrefabContainer prefabContainerToUse = null;
                        if (this.useCurvedPrefabs)
                        {
                            // Requires i - step >= 0 and i + step < Count, so GetCurvedPrefabToUse
                            // can read both neighbours. Example: step 3 and 20 points allow i from
                            // 3 to 16. Outside that window the default prefab is used and the
                            // container id stays unset.
                            if (i > roundIntervalInteger - 1 && i < finalPoints.Count - roundIntervalInteger)
                            {
                                // The symbol faces the point one step ahead, not the next point,
                                // so its facing matches the bend that was measured.
                                Vector3 dir2 = finalPoints[i + roundIntervalInteger] - finalPoints[i];
                                dir = dir2;

                                prefabContainerToUse = this.GetCurvedPrefabToUse(i, finalPoints, roundIntervalInteger);

                                hintGo.curvedPrefabContainerId = prefabContainerToUse.id;

                                prefab = prefabContainerToUse.prefab;
                            }
                            else
                            {
                                prefabContainerToUse = new BlacklightClueCurvedPrefabContainer();
                                prefabContainerToUse.prefab = this.curvedPrefabsDefault;
                                prefabContainerToUse.hintMaterial = this.curvedPrefabsDefaultMaterial;

                                prefab = prefabContainerToUse.prefab;
                            }
                        }
                        else
                        {
                            // Wraps with modulo, so a list of 3 prefabs is used as 0, 1, 2, 0, and
                            // so on.
                            prefab = this.cluePrefabs[this.cluePrefabsIndex++];
                            this.cluePrefabsIndex %= this.cluePrefabs.Count;
                        }

                        distance = 0;
                        startOffsetIndex = i;

                        // The symbol is raised by heightOffset above the path point.
                        hintGo.go = Instantiate(prefab, finalPoints[i] + (Vector3.up * this.heightOffset),
                            Quaternion.LookRotation(dir), hintsParentGo.transform);

                        this.hintGos.Add(hintGo);
                    }
                }
            }

            distance = 0;
            // A second walk from the last placed symbol. At the first point where the length
            // reaches distanceBetweenClues it places one more symbol if the length is strictly
            // greater, then stops either way.
            for (int i = startOffsetIndex; i < finalPoints.Count - 1; i++)
            {
                float currentDist = Vector3.Distance(finalPoints[i], finalPoints[i + 1]);
                distance += currentDist;

                if (distance >= this.distanceBetweenClues)
                {
                    hintGo = new BlacklightHintGameObjectContainer();

                    if (hintGos.Count == 0 || distance > this.distanceBetweenClues)
                    {
                        Vector3 dir = finalPoints[i + 1] - finalPoints[i];

                        BlacklightClueCurvedPrefabContainer container = new BlacklightClueCurvedPrefabContainer();
                        container.prefab = this.curvedPrefabsDefault;
                        container.hintMaterial = this.curvedPrefabsDefaultMaterial;
                        // In this pass the prefab is always the default one. The bend window only
                        // changes which direction the symbol faces.
                        if (this.useCurvedPrefabs)
                        {
                            prefab = container.prefab;
                            if (i + 1 > roundIntervalInteger - 1 && i + 1 < finalPoints.Count - roundIntervalInteger)
                            {
                                Vector3 dir2 = finalPoints[i + 1 + roundIntervalInteger] - finalPoints[i + 1];
                                dir = dir2;

                                hintGo.curvedPrefabContainerId = container.id;
                                prefab = container.prefab;
                            }
                        }
                        else
                        {
                            prefab = this.cluePrefabs[this.cluePrefabsIndex++];
                            this.cluePrefabsIndex %= this.cluePrefabs.Count;
                        }

                        distance = 0;
                        hintGo.go = Instantiate(prefab, finalPoints[i] + (Vector3.up * this.heightOffset),
                            Quaternion.LookRotation(dir), hintsParentGo.transform);

                        this.hintGos.Add(hintGo);
                    }

                    break;
                }
            }

            // Fades one symbol after every uvCluesFadeInterval unfaded ones. Example: interval 2
            // fades indices 2, 5, 8; interval 1 fades 1, 3, 5.
            if (this.uvCluesFadeInterval > 0)
            {
                int intervalCounter = 0;
                for (int i = 0; i < this.hintGos.Count; ++i)
                {
                    if (intervalCounter >= this.uvCluesFadeInterval)
                    {
                        intervalCounter = 0;

                        BlacklightHintGameObjectContainer head = this.hintGos[i];
                        foreach (var r in head.go.GetComponentsInChildren<Renderer>(true))
                        {
                            // Unity's Renderer.materials returns per-renderer instances. They are
                            // edited and assigned back so the shared material assets are left
                            // unchanged.
                            Material[] materials = r.materials;
                            foreach (var m in materials)
                            {
                                // Shaders with an _Opacity property are faded through it. Any
                                // other shader has the alpha of _Color replaced.
                                if (m.HasProperty("_Opacity"))
                                {
                                    m.SetFloat("_Opacity", this.uvCluesFadeAlpha);
                                }
                                else
                                {
                                    Color c = m.GetColor("_Color");
                                    m.SetColor("_Color", new Color(c.r, c.g, c.b, this.uvCluesFadeAlpha));
                                }
                            }

                            r.materials = materials;
                        }
                    }
                    else
                    {
                        intervalCounter++;
                    }
                }
            }

            // Create the blood hints that will be duplicates of the uv clue hints
            for (int i = 0; i < this.numHintsToDuplicate; ++i)
            {
                // Caps the number of copies at the number of symbols placed.
                if (i < this.hintGos.Count)
                {
                    // The copy is explicitly activated, and it gets hint materials in place of the
                    // symbol's own.
                    GameObject bloodHint = Instantiate(this.hintGos[i].go, hintsParentGo.transform);
                    bloodHint.SetActive(true);

                    this.bloodHintGos.Add(bloodHint);

                    Renderer[] renderers = bloodHint.GetComponentsInChildren<Renderer>();
                    foreach (var r in renderers)
                    {
                        if (this.useCurvedPrefabs)
                        {
                            // A non-zero id means the symbol came from curvedPrefabs, so its
                            // matching hintMaterial is used. Id 0 falls back to the default hint
                            // material.
                            if (this.hintGos[i].curvedPrefabContainerId > 0)
                            {
                                r.material = this.curvedPrefabs
                                    .First(x => x.id == this.hintGos[i].curvedPrefabContainerId).hintMaterial;
                            }
                            else
                            {
                                r.material = this.curvedPrefabsDefaultMaterial;
                            }
                        }
                        else
                        {
                            // Advances once per renderer, so a hint with several renderers takes
                            // several materials from the cycle.
                            r.material = this.clueHintMaterials[this.clueHintMaterialsIndex++];
                            this.clueHintMaterialsIndex %= this.clueHintMaterials.Count;
                        }
                    }
                }
            }

            // Fade the start of the blood hints
            {
                // Alpha falls in equal steps from the hint at hintsFadeOffset to the last one.
                // Example: 5 blood hints and offset 2 give a step of 1/4, so hints 2, 3 and 4 get
                // 0.75, 0.5 and 0.25. Hints 0 and 1 stay opaque.
                float colorStepIncrease = (100.0f / (this.bloodHintGos.Count - this.hintsFadeOffset + 1)) / 100.0f;
                int colorStepReminder = 1;
                for (int i = this.hintsFadeOffset; i < this.bloodHintGos.Count; ++i)
                {
                    float newAlpha = 1.0f - (colorStepIncrease * colorStepReminder++);

                    Renderer[] renderers = this.bloodHintGos[i].GetComponentsInChildren<Renderer>();
                    foreach (var r in renderers)
                    {
                        if (r.material.HasProperty("_Opacity"))
                        {
                            r.material.SetFloat("_Opacity", newAlpha);
                        }
                        else
                        {
                            Color c = r.material.GetColor("_Color");
                            r.material.SetColor("_Color", new Color(c.r, c.g, c.b, newAlpha));
                        }
                    }
                }

                // Create the final one
                this.CreateInitialBloodHint(finalPoints, hintsParentGo);
            }
        }
        else
        {
            this.CreateDebugPath(finalPoints, hintsParentGo);
        }

        {
            // A BlacklightClueGeneratorSelector in debug mode adds debug markers on top of
            // whatever was placed.
            BlacklightClueGeneratorSelector myGenerator = this.transform.GetComponentInParent<BlacklightClueGeneratorSelector>();
            if (myGenerator && myGenerator.debugMode)
            {
                CreateDebugPath(finalPoints, hintsParentGo);
            }

            // The blood hints stay active and are registered with ClueController.
            this.bloodHintGos.ForEach(x => Singleton<ClueController>.instance.GetAllBlacklightBloodHints().Add(x));

            if (!this.testingMode)
            {
                this.hintGos.ForEach(x => allBlacklightClues.Add(x.go.AddComponent<BlacklightClueMono>()));
            }
            else
            {
                this.hintGos.ForEach(
                    x => Singleton<ClueController>.instance.GetAllBlacklightClues().Add(x.go.AddComponent<BlacklightClueMono>()));
            }

            // Every UV symbol is left inactive after registration, including the copy added by
            // CreateInitialBloodHint.
            this.hintGos.ForEach(x => x.go.SetActive(false));
        }
    }

    /// <summary>
    /// Walks along the points until the length reaches the selector's initialBloodDistanceOffset.
    /// At point i + 1 it places one curved blood mark, choosing its prefab from the selector's
    /// initialBlood set by comparing directions to the points about initialBloodDotDistanceSearch
    /// ahead and behind. It then adds an inactive copy with the UV hint material to hintGos. It
    /// needs a BlacklightClueGeneratorSelector in the parents, and it places nothing if the path is
    /// shorter than the offset.
    /// </summary>
    private void CreateInitialBloodHint(List<Vector3> points, GameObject parentGo)
    {
        BlacklightClueGeneratorSelector myGenerator = this.transform.GetComponentInParent<BlacklightClueGeneratorSelector>();

        float distance = 0.0f;
        // The bound Count - 2 keeps i + 2 valid for the fallbacks below.
        for (int i = 0; i < points.Count - 2; i++)
        {
            float currentDist = Vector3.Distance(points[i], points[i + 1]);

            distance += currentDist;

            if (distance >= myGenerator.initialBloodDistanceOffset)
            {
                int forwardIndexToUse = -1;
                distance = 0;
                // The forward search measures from point i and records the point just past the
                // search distance.
                for (int j = i; j < points.Count - 1; j++)
                {
                    currentDist = Vector3.Distance(points[j], points[j + 1]);
                    distance += currentDist;

                    if (distance >= myGenerator.initialBloodDotDistanceSearch)
                    {
                        forwardIndexToUse = j + 1;

                        break;
                    }
                }

                int backwardIndexToUse = -1;
                distance = 0;
                // The backward search runs toward index 0 and records the point just before the
                // search distance is reached.
                for (int j = i; j >= 1; j--)
                {
                    currentDist = Vector3.Distance(points[j], points[j - 1]);
                    distance += currentDist;

                    if (distance >= myGenerator.initialBloodDotDistanceSearch)
                    {
                        backwardIndexToUse = j - 1;

                        break;
                    }
                }

                if (forwardIndexToUse < 0)
                {
                    // Fallback when the forward search runs off the end of the path. The outer
                    // loop stops one segment early, so i + 2 is always in range.
                    forwardIndexToUse = i + 2;
                }

                if (backwardIndexToUse < 0)
                {
                    // If the search runs out, the path's first point serves as the backward
                    // reference.
                    backwardIndexToUse = 0;
                }

                Vector3 dir = points[forwardIndexToUse] - points[i + 1];
                // A forward index of i + 1 would make dir a zero vector for LookRotation, so the
                // next point along is used instead.
                if (forwardIndexToUse == i + 1)
                {
                    dir = points[i + 2] - points[i + 1];
                }

                BlacklightHintGameObjectContainer go = new BlacklightHintGameObjectContainer();

                // The step of 1 is overridden by the explicit forward and backward indices.
                // Passing the selector switches the prefab set and the defaults to its
                // initialBlood values.
                BlacklightClueCurvedPrefabContainer prefabContainerToUse = this.GetCurvedPrefabToUse(i + 1, points, 1, forwardIndexToUse, backwardIndexToUse, myGenerator);
                go.curvedPrefabContainerId = prefabContainerToUse.id;

                go.go = Instantiate(prefabContainerToUse.prefab, points[i + 1] + (Vector3.up * this.heightOffset),
                    Quaternion.LookRotation(dir), parentGo.transform);
                go.go.SetActive(true);

                this.bloodHintGos.Add(go.go);

                BlacklightHintGameObjectContainer go2 = new BlacklightHintGameObjectContainer();

                // Id 0 marks this UV copy as not tied to a curvedPrefabs entry.
                go2.curvedPrefabContainerId = 0;

                // The UV counterpart copies the visible mark's pose, moves to the Blacklight
                // layer, and starts inactive.
                GameObject ett = Instantiate(go.go, go.go.transform.position, go.go.transform.rotation, parentGo.transform);

                ett.layer = LayerMask.NameToLayer(Layers.Blacklight);
                
                ett.SetActive(false);

                go2.go = ett;
                
                this.hintGos.Add(go2);

                Renderer[] renderers = ett.GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    r.material = prefabContainerToUse.hintMaterial;
                }

                break;
            }
        }
    }

    private void CreateDebugPath(List<Vector3> finalPoints, GameObject parentGo)
    {
        // With a Seeker nothing is drawn. Otherwise a red sphere marks each point, grouped under
        // one DebugPath object.
        if (this.useSeeker == false)
        {
            GameObject go = new GameObject("DebugPath");
            go.transform.SetParent(parentGo.transform);

            foreach (var p in finalPoints)
            {
                BlacklightHintGameObjectContainer container = new BlacklightHintGameObjectContainer();
                container.go = Log.DrawPrimitive(PrimitiveType.Sphere, p, Color.red, 0.2f);
                container.go.transform.SetParent(go.transform);
            }
        }
    }

    /// <summary>
    /// Measures the signed bend at points[index] from the vectors to a point ahead and a point
    /// behind. A straight line has the two vectors 180 degrees apart, which maps to 0. Example:
    /// forward (0,0,1) and backward (1,0,0) are 90 apart, giving 180 - 90 = 90, and AngleDir gives
    /// +1, so the result is +90. The prefab is then chosen by that angle's range.
    /// </summary>
    private BlacklightClueCurvedPrefabContainer GetCurvedPrefabToUse(int index, List<Vector3> points, int pointSearchRange, int forwardIndex = -1, int backwardIndex = -1, BlacklightClueGeneratorSelector generatorSelector = null)
    {
        // Both reads need index - range >= 0 and index + range < Count. Callers check this before
        // calling.
        Vector3 forward = points[index + pointSearchRange] - points[index];
        Vector3 backward = points[index - pointSearchRange] - points[index];

        if (forwardIndex >= 0)
        {
            forward = points[forwardIndex] - points[index];
        }

        if (backwardIndex >= 0)
        {
            backward = points[backwardIndex] - points[index];
        }

        float angle = Vector3.Angle(forward, backward);

        float direction = this.AngleDir(forward, backward);

        angle = 180.0f - angle;
        angle *= direction;

        BlacklightClueCurvedPrefabContainer prefabContainerToUse = null;

        // A range may be written in either order, so min 30 and max -30 covers -30 to 30. The loop
        // does not stop at a match, so the last matching entry wins.
        foreach (var prefData in generatorSelector != null ? generatorSelector.initialBloodPrefabs : this.curvedPrefabs)
        {
            if (prefData.range.min < prefData.range.max)
            {
                if (angle >= prefData.range.min && angle <= prefData.range.max)
                {
                    prefabContainerToUse = prefData;
                }
            }
            else
            {
                if (angle >= prefData.range.max && angle <= prefData.range.min)
                {
                    prefabContainerToUse = prefData;
                }
            }
        }

        // Returned when no range matches. The defaults come from the selector when one is passed
        // and from this component otherwise.
        BlacklightClueCurvedPrefabContainer containerToUseIfNull = new BlacklightClueCurvedPrefabContainer();
        if (generatorSelector == null)
        {
            containerToUseIfNull.prefab = this.curvedPrefabsDefault;
            containerToUseIfNull.hintMaterial = this.curvedPrefabsDefaultMaterial;
        }
        else
        {
            containerToUseIfNull.prefab = generatorSelector.initialBloodDefault;
            containerToUseIfNull.hintMaterial = generatorSelector.initialBloodDefaultUvMaterial;
        }

        return prefabContainerToUse ?? containerToUseIfNull;
    }

    /// <summary>
    /// Marks this generator as used, then runs the chosen coroutine on ClueController and waits for
    /// it to finish.
    /// </summary>
    public IEnumerator GenerateBlacklightClue(List<Transform> availableClues, List<ClueMono> allClues,
        List<BlacklightClueMono> allBlacklightClues, Action<GenerateUvClueResult> result)
    {
        this.hasGeneratedClue = true;

        if (this.testingMode == false)
        {
            yield return Singleton<ClueController>.instance.StartCoroutine(
                this.GeneratePathCo(availableClues, allClues, allBlacklightClues, result));
        }
        else
        {
            yield return Singleton<ClueController>.instance.StartCoroutine(this.GeneratePathTestingCo());
        }
    }

    /// <summary>
    /// Points startPoint at this object and endPoint at targetGo, widens the distance range to 0
    /// through 99999, and runs GeneratePathCo with targetGo as the only candidate and an empty
    /// callback. The candidate still goes through GeneratePathCo's height, room and count filters.
    /// </summary>
    public IEnumerator Hack_GenerateBlacklightClue(GameObject targetGo)
    {
        this.startPoint = this.gameObject;

        this.endPoint = targetGo;
        this.minPathDistance = 0.0f;
        this.maxPathDistance = 99999.0f;

        ClueController controller = Singleton<ClueController>.instance;

        List<Transform> list = new List<Transform>();
        list.Add(targetGo.transform);

        yield return controller.StartCoroutine(this.GeneratePathCo(list, new List<ClueMono>(),
            Singleton<ClueController>.instance.GetAllBlacklightClues(),
            result => {
            }));
    }

    public IEnumerator GeneratePathTestingCo()
    {
        // Repeats requests to endPoint until one path qualifies. The loop has no attempt limit and
        // no timeout.
        while (true)
        {
            Vector3 targetPosition = this.GetCenterOfTargetClue(endPoint.transform);

            if (this.useSeeker)
            {
                Seeker seeker = gameObject.GetOrAddComponent<Seeker>();
                seeker.StartPath(this.startPoint.transform.position, targetPosition, this.OnPathFound);
            }
            else
            {
                if (this.useXPath)
                {
                    XPath xpath = XPath.Construct(this.startPoint.transform.position, targetPosition, this.OnPathFound);
                    xpath.endingCondition = new CustomEndingCondition(xpath, targetPosition, 0.1f);
                    // The mask restricts the nearest-node lookup to the blacklight grid graph.
                    xpath.nnConstraint.graphMask = 1 << AStarSettings.GridGraphBlacklight;

                    AstarPath.StartPath(xpath);
                }
                else
                {
                    ABPath abPath = ABPath.Construct(this.startPoint.transform.position, targetPosition, this.OnPathFound);
                    abPath.nnConstraint.graphMask = 1 << AStarSettings.GridGraphBlacklight;
                    AstarPath.StartPath(abPath);
                }
            }

            this.calculatingPath = true;
            // Waits for OnPathFound to clear the flag, however many frames that takes.
            while (this.calculatingPath)
            {
                yield return null;
            }

            if (this.foundSuitablePath)
            {
                break;
            }

            yield return null;
        }

        this.CreateCurvedSymbolPath(suitablePath, new List<BlacklightClueMono>());
    }

    /// <summary>
    /// Filters candidates, requests paths to random candidates until one qualifies or none remain,
    /// then either reports failure or builds the trail and turns the target into an important UV
    /// clue reported through result.
    /// </summary>
    private IEnumerator GeneratePathCo(List<Transform> availableClues, List<ClueMono> allClues,
        List<BlacklightClueMono> allBlacklightClues, Action<GenerateUvClueResult> result)
    {
        RoomInfo roomOfClue = Singleton<RoomController>.instance.GetRoomContainingTransform(this.transform);

        List<Transform> cluesWithinRange = new List<Transform>();
        foreach (Transform clue in availableClues)
        {
            Vector3 pos = this.transform.position;
            // A candidate must be within 1 unit of this object's height and strictly inside the
            // distance range.
            if (Mathf.Abs(pos.y - clue.position.y) < 1.0f)
            {
                float dist = Vector3.Distance(this.transform.position, clue.position);
                if (dist > this.minPathDistance && dist < this.maxPathDistance)
                {
                    RoomInfo room = Singleton<RoomController>.instance.GetRoomContainingTransform(clue);
                    // A candidate must be in a different room. When both lookups return null they
                    // compare equal, so such a candidate is dropped.
                    if (roomOfClue != room)
                    {
                        cluesWithinRange.Add(clue);
                    }
                }
            }
        }

        // Counts the existing clues in each room number. Clues outside any room are not counted.
        Dictionary<int, int> cluesPerRoomDict = new Dictionary<int, int>();
        foreach (ClueMono clue in allClues)
        {
            RoomInfo room = Singleton<RoomController>.instance.GetRoomContainingTransform(clue.transform);
            if (room == null)
            {
                continue;
            }

            if (cluesPerRoomDict.ContainsKey(room.GetRoomNumber()) == false)
            {
                cluesPerRoomDict.Add(room.GetRoomNumber(), 0);
            }

            cluesPerRoomDict[room.GetRoomNumber()] += 1;
        }

        List<Transform> cluesToRemove = new List<Transform>();
        foreach (Transform clue in cluesWithinRange)
        {
            RoomInfo roomOfClue2 = Singleton<RoomController>.instance.GetRoomContainingTransform(clue);
            if (roomOfClue2 == null)
            {
                cluesToRemove.Add(clue);

                continue;
            }

            // Only rooms that already hold clues can reach their cap. Example: with a cap of 3, a
            // room already holding 3 clues loses its candidates.
            if (cluesPerRoomDict.ContainsKey(roomOfClue2.GetRoomNumber()))
            {
                int maxCount = roomOfClue2.IsOutside
                    ? Singleton<GameSettings>.instance.ClueMaxCountPerOutsideRoom
                    : Singleton<GameSettings>.instance.ClueMaxCountPerRoom;
                if (cluesPerRoomDict[roomOfClue2.GetRoomNumber()] >= maxCount)
                {
                    cluesToRemove.Add(clue);
                }
            }
        }

        cluesToRemove.ForEach(x =>
        {
            // Removal compares instance ids, so duplicates of the same transform all go.
            cluesWithinRange.RemoveAll(clue => clue.transform.GetInstanceID() == x.GetInstanceID());
        });

        // Candidates that carry a Corpse component are never targets.
        cluesWithinRange.RemoveAll(x =>
        {
            var corpse = x.GetComponent<Corpse>();
            return corpse != null;
        });

        Transform targetClue = null;

        // Counts XPath and ABPath requests only. Seeker requests are not counted.
        int attempts = 0;
        while (cluesWithinRange.Count > 0)
        {
            // Each candidate is removed when picked, so it is tried at most once.
            targetClue = cluesWithinRange.RandomElementAndRemove();

            Vector3 targetPosition = this.GetCenterOfTargetClue(targetClue);

            if (this.useSeeker)
            {
                Seeker seeker = gameObject.GetOrAddComponent<Seeker>();
                seeker.StartPath(this.transform.position, targetPosition, this.OnPathFound);
            }
            else
            {
                if (this.useXPath)
                {
                    XPath xpath = XPath.Construct(this.transform.position, targetPosition, this.OnPathFound);
                    xpath.endingCondition = new CustomEndingCondition(xpath, targetPosition, 0.1f);
                    xpath.nnConstraint.graphMask = 1 << AStarSettings.GridGraphBlacklight;

                    AstarPath.StartPath(xpath);

                    attempts++;
                }
                else
                {
                    if (transform == null || transform.gameObject == null)
                    {
                        var resultData = new GenerateUvClueResult();
                        resultData.success = false;
                        resultData.clueMono = null;
                        result.Invoke(resultData);
                    }

                    ABPath path = ABPath.Construct(this.transform.position, targetPosition, this.OnPathFound);
                    path.nnConstraint.graphMask = 1 << AStarSettings.GridGraphBlacklight;
                    AstarPath.StartPath(path);

                    attempts++;
                }
            }

            this.calculatingPath = true;
            float elapsedTime = 0.0f;
            // A request gets 2.25 seconds of frame time. After that the next candidate is tried.
            while (this.calculatingPath && elapsedTime < 2.25f)
            {
                elapsedTime += Time.deltaTime;

                yield return null;
            }

            if (this.foundSuitablePath)
            {
                break;
            }

            yield return null;
        }

        // Fails when no path qualified, when the path has fewer than 4 waypoints, or when more
        // than 50 requests were made.
        if (this.foundSuitablePath == false || this.suitablePath == null || this.suitablePath.vectorPath.Count < 4 ||
            attempts > 50)
        {
            var resultData = new GenerateUvClueResult();
            resultData.success = false;
            resultData.clueMono = null;
            result.Invoke(resultData);
        }
        else
        {
            // Needs a Corpse ancestor. Its blood object is registered as a blood hint and its UV
            // blood as a blacklight clue.
            Corpse corpse = GetComponentInParent<Corpse>();
            Singleton<ClueController>.instance.GetAllBlacklightBloodHints().Add(corpse.corpseBlood);

            // This will be the blood hint that will spawn when UV is on
            Singleton<ClueController>.instance.GetAllBlacklightClues().Add(corpse.corpseBloodUv.AddComponent<BlacklightClueMono>());

            this.CreateCurvedSymbolPath(this.suitablePath, allBlacklightClues);

            // Removing the target from the shared pool keeps later generators from picking it
            // again.
            availableClues.RemoveAll(t => t == targetClue);

            // The PotentialClue restrictions are copied onto the new ClueMono before the
            // PotentialClue is destroyed.
            PotentialClue pc = targetClue.GetComponent<PotentialClue>();
            ClueMono clue = targetClue.gameObject.GetOrAddComponent<ClueMono>();
            if (pc != null)
            {
                clue.CantBePathologicClue = pc.CantBePathologic;
                clue.CantBeThermalClue = pc.CantBeThermalClue;
                GameObject.Destroy(pc);
            }

            AddMeToRoomInfo ammtri = clue.GetComponent<AddMeToRoomInfo>();
            if (ammtri != null)
            {
                Destroy(ammtri);
            }

            clue.SetImportant(InvestigationClueType.UV);
            // When the clue is destroyed, every entry with its id is removed from allClues.
            clue.onDestroyed += (clueId) => { allClues.RemoveAll(x => x.id == clueId); };
            allClues.Add(clue);

            var resultData = new GenerateUvClueResult();
            resultData.success = true;
            resultData.clueMono = clue;
            result.Invoke(resultData);

            if (GameController.LoadedSceneName == SceneName.Tutorial1 ||
                SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString())
            {
                CreateTutorialTriggers();
            }
        }
    }

    private Vector3 GetCenterOfTargetClue(Transform targetClue)
    {
        // Uses the child tagged ClueCenter when there is one, and the target's own position
        // otherwise.
        GameObject gameObject = targetClue.FindWithTag(Tags.ClueCenter);

        Vector3 targetPosition = gameObject != null ? gameObject.transform.position : targetClue.position;
        return targetPosition;
    }

    private void CreateTutorialTriggers()
    {
        // Unity's CreatePrimitive sphere already has a SphereCollider, so GetOrAddComponent reuses
        // it. Removing the MeshRenderer leaves an invisible trigger of radius 2 at the corpse.
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.name = "find_corpse_trigger";
        go.transform.position = this.transform.position;
        Destroy(go.GetComponent<MeshRenderer>());

        var tut = go.AddComponent<TutorialCompleteChecklistItemTrigger>();
        tut.triggerType = TutorialCompleteChecklistItemTriggerType.FindBloodyCorpse;

        go.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);
        var col = go.GetOrAddComponent<SphereCollider>();
        col.isTrigger = true;
        col.radius = 2.0f;
    }

    /// <summary>
    /// Accepts a path only when it has no error and its length lies strictly between
    /// minPathDistance and maxPathDistance. The calculatingPath flag is cleared on every callback,
    /// including failed ones, so the waiting loops always move on.
    /// </summary>
    private void OnPathFound(Path p)
    {
        if (p.error == false && p.GetTotalLength() > this.minPathDistance &&
            p.GetTotalLength() < this.maxPathDistance)
        {
            foundSuitablePath = true;
            suitablePath = p;
        }

        this.calculatingPath = false;
    }
}
