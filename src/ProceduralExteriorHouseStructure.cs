/*
 * Holds four prebuilt variants of one exterior structure as child objects (normal, rotated,
 * flipped, flipped and rotated), which Awake finds by name. Setup switches every child off, picks
 * one variant from the rotate and flip flags, collects its walls and pillars, marks them as
 * exterior pieces and leaves the variant inactive again. LoadFinalWallsAndPillars then runs as a
 * coroutine: it reactivates that variant, culls walls and pillars, and loads final geometry on the
 * rest. The call order is Awake, then Setup, then the coroutine, since the wall and pillar lists
 * and the chosen variant are null until Setup fills them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProceduralExteriorHouseStructure : MonoBehaviour {

    GameObject normalGo;
    GameObject rotGo;
    GameObject flipGo;
    GameObject flipRotGo;

    /// <summary>
    /// The variant chosen by Setup; null until Setup runs, so the coroutine and the cleanup need
    /// Setup first.
    /// </summary>
    GameObject targetStructureGo = null;

    /// <summary>
    /// Walls and pillars of the chosen variant, filled by Setup; cleanup removes the entries it
    /// destroys.
    /// </summary>
    List<ProceduralWall> walls;
    List<ProceduralPillar> pillars;

    // set on the prefab; the generator replaces it with the shape it finds, except for Outside
    [SerializeField]
    ExteriorStructureType exteriorStructureType;

    public ExteriorStructureType ExteriorStructureType {
        get { return exteriorStructureType; }
    }

    public void SetExteriorStructureType(ExteriorStructureType type) {
        exteriorStructureType = type;
    }

    // Size in 3.5 unit grid cells along x (SizeX) and z (SizeY), and in stories of 3 units
    // (SizeZ), measured from the walls of the chosen variant, or of all variants before Setup.
    public int SizeX {
        get { return Mathf.RoundToInt(GetWallSpan(p => p.x) / 3.5f); }
    }

    public int SizeY {
        get { return Mathf.RoundToInt(GetWallSpan(p => p.z) / 3.5f); }
    }

    public int SizeZ {
        // Counts distinct story levels, for example walls at y 0, 3.2 and 6 round to 0, 1 and 2,
        // giving 3.
        get { return GetSizeWalls().Select(x => Mathf.RoundToInt(x.transform.position.y / 3f)).Distinct().Count(); }
    }

    List<ProceduralWall> GetSizeWalls() {
        // Before Setup the list is null, so walls of every variant, inactive ones included, are
        // measured.
        return walls ?? GetComponentsInChildren<ProceduralWall>(true).ToList();
    }

    float GetWallSpan(System.Func<Vector3, float> axis) {
        var positions = GetSizeWalls().Where(x => x != null).Select(x => axis(x.transform.position)).ToList();
        // The span is max minus min, for example walls at x 0 and 7 give 7, which SizeX rounds to
        // 2; with no walls it is 0.
        return positions.Count > 0 ? positions.Max() - positions.Min() : 0f;
    }

    public List<ProceduralWall> GetAllWalls() {
        // Returns null before Setup.
        return walls;
    }   

    public List<ProceduralPillar> GetAllPillars() {
        return pillars;
    }

    /// <summary>
    /// Uses the lists from Setup, so calling this or RotateCCW before Setup throws a
    /// NullReferenceException.
    /// </summary>
    public void FlipHorizontally() {
        walls.ForEach(x => x.FlipWallHorizontally());
        pillars.ForEach(x => x.FlipPillarHorizontally());
    }

    public void RotateCCW() {
        walls.ForEach(x => x.RotateWallCCW());
        pillars.ForEach(x => x.RotatePillarCCW());
    }

    public IEnumerator LoadFinalWallsAndPillars(List<ProceduralRoom> allRooms, ProceduralLevelStats proceduralLevelStats, ProceduralStructureStats structureStats, ProceduralExteriorStats exteriorStats) {

        // Setup leaves the variant inactive; it is switched on here, and the overlap checks wait
        // until the end of the frame.
        targetStructureGo.SetActive(true);
        yield return new WaitForEndOfFrame();

        CleanUpAnyOverlappingWallsAndPillars(allRooms);

        // Final geometry is loaded only when structureStats is given; with null, walls and pillars
        // are only culled.
        foreach (var w in walls) {
            if (structureStats != null) {
                w.LoadFinalWall(structureStats, exteriorStats);
            }
        }
        foreach (var p in pillars) {
            if (structureStats != null) {
                p.LoadFinalPillar(structureStats, exteriorStats, false);
            }
        }
    }

    void CleanUpAnyOverlappingWallsAndPillars(List<ProceduralRoom> allRooms) {
        // Togglers are set up first so HadWallAtPosition can be asked about both replacement walls
        // and culled walls.
        List<ProceduralExteriorWallToggler> extWallTogglers = targetStructureGo.GetComponentsInChildren<ProceduralExteriorWallToggler>().ToList();
        extWallTogglers.ForEach(x => x.Setup());

        List<ProceduralWall> wallsToDestroy = new List<ProceduralWall>();
        //cull any extra walls and pillars that may overlap with the houses
        foreach (var w in walls) {
            // A non-null result is a wall that w overlaps; only a doorway, double doorway or
            // window result culls w and hands the result to each toggler that had a wall there.
            var wallToReplace = w.IsOverlappingWithDoorOrWindow(allRooms, true);
            if(wallToReplace != null) {
                if(wallToReplace.wallType == WallSectionType.wall_exterior_doorway ||
                   wallToReplace.wallType == WallSectionType.wall_exterior_double_doorway ||
                   wallToReplace.wallType == WallSectionType.wall_window
                ){

                    wallsToDestroy.Add(w);

                    foreach (var extWallt in extWallTogglers) {
                        if (extWallt.HadWallAtPosition(wallToReplace)) {
                            // The replacing wall takes over w's specific-toggle flag.
                            if (w.isControlledBySpecificWallToggle) {
                                wallToReplace.SetControlledBySpecificWallToggle();
                            }
                            extWallt.AddWallDynamically(wallToReplace);
                        }
                    }                  
                }
            }

            // North- and west-facing walls are always culled, overlapping or not, so a wall can
            // enter the list twice.
            if (w.direction == CardinalDirection.North ||
                w.direction == CardinalDirection.West
            ) {
                wallsToDestroy.Add(w);
            }
        }

        var pillarsToDestroy = new List<ProceduralPillar>();
        foreach (var p in pillars) {
            if (p.pillarDirection == CardinalDirection.North ||
               p.pillarDirection == CardinalDirection.West
            ) {
                pillarsToDestroy.Add(p);
            }
        }

        // Destroy takes effect after the current update, so the same entries are also removed from
        // the lists and togglers below.
        wallsToDestroy.ForEach(x => Destroy(x.gameObject));
        pillarsToDestroy.ForEach(x => Destroy(x.gameObject));

        foreach (var wall in wallsToDestroy) {

            walls.RemoveAll(x => x == wall);

            foreach (var extWallt in extWallTogglers) {
                if (extWallt.HadWallAtPosition(wall)) {
                    extWallt.RemoveWall(wall);
                }
            }
        }
        foreach (var pillar in pillarsToDestroy) {
            pillars.RemoveAll(x => x == pillar);
        }
    }

    /// <summary>
    /// Chooses and prepares one variant; the flags pick flip_rot when both are set, rot or flip
    /// when one is set, and normal otherwise.
    /// </summary>
    public void Setup(bool rotateCCW, bool flipHorizontally) {

        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        targetStructureGo = normalGo;
        if (rotateCCW && flipHorizontally != false) {
            targetStructureGo = flipRotGo;
        } else if (rotateCCW) {
            targetStructureGo = rotGo;
        } else if (flipHorizontally) {
            targetStructureGo = flipGo;
        }

        targetStructureGo.SetActive(true);

        // The true argument includes inactive children.
        walls = targetStructureGo.GetComponentsInChildren<ProceduralWall>(true).ToList();
        pillars = targetStructureGo.GetComponentsInChildren<ProceduralPillar>(true).ToList();

        walls.ForEach(x => x.SetWallTypeGame(WallSectionType.wall_exterior));
        pillars.ForEach(x => x.SetPillarTypeGame(PillarSectionType.pillar_exterior));

        // Non-corner east or west pillars turn 90 degrees about y; calling Setup again with the
        // same variant adds another 90.
        pillars.Where(x => x.IsCornerPillar() == false &&
          (x.pillarDirection == CardinalDirection.East ||
           x.pillarDirection == CardinalDirection.West)
         ).ToList().ForEach(x => { x.transform.localEulerAngles += new Vector3(0, 90, 0); });

        // Stays inactive until LoadFinalWallsAndPillars switches it back on.
        targetStructureGo.SetActive(false);
    }

    private void Awake() {
        //store the settings so we don't need to re-generate them or destory them ever again
        normalGo = transform.FindChild("normal").gameObject;
        rotGo = transform.FindChild("rot").gameObject;
        flipGo = transform.FindChild("flip").gameObject;
        flipRotGo = transform.FindChild("flip_rot").gameObject;        
    }

}
