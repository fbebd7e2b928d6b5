/*
 * Turns marker objects placed in the level into investigation clues and keeps the lists the rest
 * of the game queries. SetupClues starts a generation coroutine that draws transforms from a
 * shared pool of PotentialClue markers. UV clues tied to corpses come first, then EMF, thermal and
 * parabolic mic clues, then clue family assignment, locked door keys and fragments. Every marker
 * left unused at the end becomes a non-important ClueMono. allClues is the central state: creation
 * methods append to it, CollectClue moves entries to collectedClues, and destruction callbacks
 * remove them by id. Distance queries scan allClues for important clues, measuring from the
 * player's position or from the mouse ray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using UnityEngine.SceneManagement;

public class ClueController : Singleton<ClueController> {

    /// <summary>
    /// Starts as an empty delegate so CollectClue can invoke it without a null check when nothing
    /// has subscribed.
    /// </summary>
    public OnCollectedClueEvent OnCollectedClue = delegate {
    };

    private OnGeneratedUvClueEvent OnGeneratedUvClue = delegate {
    };

    /// <summary>
    /// Holds every registered ClueMono, important or not. The creation methods and the final setup
    /// pass append here, and entries leave through CollectClue or OnClueDestroyed.
    /// </summary>
    private List<ClueMono> allClues = new List<ClueMono>();
    /// <summary>
    /// Handed to Corpse.MakeBlacklightClue as the same list object, not a copy. This controller
    /// never adds to it directly.
    /// </summary>
    private List<BlacklightClueMono> allBlacklightClues = new List<BlacklightClueMono>();
    /// <summary>
    /// Receives clues that CollectClue takes out of allClues. OnClueDestroyed does not touch this
    /// list.
    /// </summary>
    private List<ClueMono> collectedClues = new List<ClueMono>();
    private List<GameObject> allBlacklightBloodHintGos = new List<GameObject>();

    /// <summary>
    /// Set once, at the end of CreateAllCluesInLevelCo, to the number of important clues whose
    /// ClueStats type is not Item. Later collection, destruction or on-the-fly creation does not
    /// change it.
    /// </summary>
    public int totalNumOfClues { get; private set; }
    /// <summary>
    /// Builds a new filtered list on each call. The getters below instead hand out the live
    /// internal lists, so any change a caller makes to them alters this controller's state.
    /// </summary>
    public List<ClueMono> GetAllImportantClues() {
        return allClues.Where(x => x.important).ToList();
    }
    public List<BlacklightClueMono> GetAllBlacklightClues() {
        return allBlacklightClues;
    }
    public List<GameObject> GetAllBlacklightBloodHints() {
        return allBlacklightBloodHintGos;
    }
    public List<ClueMono> GetAllClues() {
        return allClues;
    }
    public List<ClueMono> GetCollectedClues() {
        return collectedClues;
    }

    /// <summary>
    /// Linear scan of allClues. A clue qualifies when its center is strictly closer than distance
    /// to the player's transform position, with no height or line-of-sight check. Returns an empty
    /// list when nothing matches.
    /// </summary>
    public List<ClueMono> GetImportantCluesWithin(PlayerController player, float distance) {
        List<ClueMono> clues = new List<ClueMono>();

        foreach (ClueMono clue in allClues) {
            if (clue.important) {
                if (Vector3.Distance(clue.GetCenterPosition(), player.transform.position) < distance) {
                    clues.Add(clue);
                }
            }
        }

        return clues;
    }

    /// <summary>
    /// Finds the nearest important clue of the tool's clue type. Distance runs from a point one
    /// unit above the player's feet to the nearest point of the clue collider's world-space
    /// bounding box. The starting distance of 99999 serves as the value reported when no clue
    /// qualifies.
    /// </summary>
    public ClosestClue GetDistanceFromClosestImportantClue(PlayerController player, ItemType itemType) {
        ClosestClue closestClue = new ClosestClue(99999f);

        // Lets a clue whose box top sits up to 0.12 below the player's feet still count. Example
        // with the player at y = 0: a box point at y = 0.5 gives difY = 0.62 and is measured; a
        // box top at y = -0.05 gives 0.07 and still counts; one at y = -0.2 gives -0.08 and is
        // skipped.
        float buffer = .12f;
        foreach (ClueMono clue in allClues.Where(x => x.IsImportant() && x.InvestigationClueType == itemType.ToClueType())) {
            // A clue without a collider is logged against its GameObject and skipped, so the
            // bounds access below is never reached for it.
            Collider clueCollider = clue.myGameObject.GetCollider();
            if (clueCollider == null) {
                Debug.LogError("no collider on important clue: " + clue.name, clue.gameObject);
                continue;
            }
            // Bounds.ClosestPoint returns the probe point itself when that point lies inside the
            // box. A box enclosing the point one unit above the player therefore gives distance 0.
            Vector3 clueClosestPUp = clue.myGameObject.GetCollider().bounds.ClosestPoint(player.transform.position + Vector3.up);
            if (clueClosestPUp.y + buffer >= player.transform.position.y) { //enough so we don't check if clue is under our feet
                float difY = (clueClosestPUp.y + buffer) - player.transform.position.y;
                if (difY > 0) {
                    // Vertical reach is bounded: difY must lie strictly between 0 and 3.25, so
                    // with the player at y = 0 a clue point above about y = 3.13 is ignored.
                    if (difY < 3.25f) { //close enough (no need to check farther clues when on the floor for example)
                        float distToClue = Vector3.Distance(clueClosestPUp, player.transform.position + Vector3.up);
                        if (distToClue < closestClue.distance) {
                            closestClue.distance = distToClue;
                            closestClue.clue = clue;
                        }
                    }
                }
            }
        }
        return closestClue;
    }

    public ClosestClue GetCursorDistanceFromClosestImportantClue(ItemType itemType) {
        ClosestClue closestClue = new ClosestClue(99999f);

        foreach (ClueMono clue in allClues.Where(x=>x.IsImportant() && x.InvestigationClueType == itemType.ToClueType() && x.IsShowing())) {
            // The mouse ray is cast up to 100 units through walls, floor, furniture and highlight
            // layers. RaycastAll reports every hit along the ray, not only the first, so a hit
            // beyond a wall also counts. A clue's score is its smallest center-to-hit distance,
            // and the lowest score wins.
            Ray ray = CameraController.instance.GetMouseScreenToRay();
            float shortestClueDist = 99999;
            foreach (RaycastHit hit in Physics.RaycastAll(ray, 100f, LayerMask.GetMask(Layers.Walls, Layers.Floor, Layers.Furniture, Layers.Highlight))) {
                float dist = Vector3.Distance(hit.point, clue.GetCenterPosition());
                if (dist < shortestClueDist) {
                    shortestClueDist = dist;
                }
            }
            // A clue whose ray hit nothing keeps 99999. Because the comparison is strict, it can
            // never replace the starting sentinel.
            if (shortestClueDist < closestClue.distance) {
                closestClue.distance = shortestClueDist;
                closestClue.clue = clue;
            }
        }

        return closestClue;
    }

    /// <summary>
    /// Single-clue form of the cursor query. Returns 99999 when the ray hits none of the masked
    /// layers within 100 units.
    /// </summary>
    public float GetCursorDistanceFromClue(ClueMono clue) {
        Ray ray = CameraController.instance.GetMouseScreenToRay();
        float shortestClueDist = 99999;
        foreach (RaycastHit hit in Physics.RaycastAll(ray, 100f, LayerMask.GetMask(Layers.Walls, Layers.Floor, Layers.Furniture, Layers.Highlight))) {
            float dist = Vector3.Distance(hit.point, clue.GetCenterPosition());
            if (dist < shortestClueDist) {
                shortestClueDist = dist;
            }
        }
        return shortestClueDist;
    }


    public bool IsImportantClue(ClueMono clue) {
        return clue.IsImportant();
    }

    /// <summary>
    /// The order matters. Subscribers and GameController see the clue while it is still in
    /// allClues; only afterwards does it move to collectedClues. From then on, GetAllImportantClues
    /// and the distance queries no longer find it.
    /// </summary>
    public void CollectClue(ClueMono clue) {
        OnCollectedClue(clue);
        clue.CollectClue();
        Singleton<GameController>.instance.AddToCluesCollected(clue);

        allClues.Remove(clue);
        collectedClues.Add(clue);
    }

    /// <summary>
    /// Only forwards to the clue. Unlike CollectClue, it fires no event and leaves the clue in
    /// allClues.
    /// </summary>
    public void CollectLevelItemClue(ClueMono clue) {
        clue.CollectLevelItemClue();
    }

    /// <summary>
    /// Only important thermal clues still in allClues are toggled; collected ones keep whatever
    /// state they had.
    /// </summary>
    public void ShowThermalClues(bool state) {
        foreach (ClueMono clue in allClues.Where(clue => clue.InvestigationClueType == InvestigationClueType.ThermalScanner && clue.IsImportant())) {
            clue.ShowThermalModel(state);
        }
    }

    /// <summary>
    /// Each call adds another subscription to GameController's static cheat-mode event, so repeated
    /// calls make every toggle reach OnClueCheatModeToggled once per call. A caller can yield on
    /// this method to wait until generation finishes.
    /// </summary>
    public IEnumerator SetupClues(int numEmfClues, int numParabolicMicClues, int numThermalClues, int numUvClues, int numLockedDoorClues, List<ClueFamilyType> availableClueFamilyTypes = null) {
        GameController.OnClueCheatModeToggled += OnClueCheatModeToggled;

        yield return StartCoroutine(CreateAllCluesInLevelCo(numEmfClues, numParabolicMicClues, numThermalClues, numUvClues, numLockedDoorClues, availableClueFamilyTypes));
    }

    IEnumerator CreateAllCluesInLevelCo(int numEmfClues, int numParabolicMicClues, int numThermalClues, int numUvClues, int numLockedDoorClues, List<ClueFamilyType> availableClueFamilyTypes) {

        // Pool of marker transforms that the creation steps draw from. Each creator removes the
        // transform it uses, and whatever remains at the end becomes a non-important clue.
        List<Transform> availableClues = new List<Transform>();

        {
            List<PotentialClue> potentialProceduralClues = new List<PotentialClue>();
            // Only active root objects tagged as level contribute, but markers under their
            // inactive children are included because of GetComponentsInChildren(true). Markers
            // whose component is disabled are dropped next.
            foreach (GameObject levelPart in SceneManager.GetActiveScene().GetRootGameObjects()) {
                if (levelPart.CompareTag(Tags.Level) && levelPart.activeSelf) {
                    potentialProceduralClues.AddRange(levelPart.GetComponentsInChildren<PotentialClue>(true).ToList());
                }
            }

            potentialProceduralClues.RemoveAll(x => !x.enabled);
            potentialProceduralClues.ForEach(x => availableClues.Add(x.transform));


            //create uv clues first so the corpse isn't destroyed by another clue
            for (int i = 0; i < numUvClues; i++) {
                bool wasSuccessful = false;

                // The corpse list is rebuilt for each requested UV clue. The while condition below
                // re-reads each corpse's flags on every pass, so flag changes made by a previous
                // attempt are seen.
                List<RoomInfo> roomsWithCorpses = Singleton<RoomController>.instance.GetRooms().Where(x => x.GetCorpses().Count > 0).ToList();
                List<Corpse> corpses = new List<Corpse>();
                roomsWithCorpses.ForEach(x => corpses.AddRange(x.GetCorpses()));

                // Attempts repeat until one succeeds or no corpse remains that is neither already
                // a blacklight clue nor barred from generating one. With no eligible corpse the
                // body never runs and that UV clue is skipped.
                while (!wasSuccessful && corpses.Where(x => !x.IsBlacklightClue && !x.CantBeBlacklightGenerator).Count() > 0) {
                    wasSuccessful = false;

                    yield return StartCoroutine(CreateUvClueWithBlacklightGeneratorCo(availableClues, (result) => { wasSuccessful = result.success; }));
                }
            }
        }
        // Each call places at most one clue and shrinks availableClues. Fewer clues than requested
        // appear when the pool, the candidate filters or the per-room caps leave no choice.
        for (int i = 0; i < numEmfClues; i++) {
            CreateClue(ref availableClues, InvestigationClueType.Emf);
        }

        for (int i = 0; i < numThermalClues; i++) {
            CreateClue(ref availableClues, InvestigationClueType.ThermalScanner);
        }

        for (int i = 0; i < numParabolicMicClues; i++) {
            // Parabolic mic clues are created last and pass isLastPaintingChance. In CreateClue
            // this forces the pathology-only candidate filter whenever no registered clue's marker
            // allows pathology.
            CreateClue(ref availableClues, InvestigationClueType.ParabolicMic, true);
        }

        // Copy of allClues as it stands after the creation steps. Entries are removed from this
        // copy as they receive a family, which leaves allClues itself intact.
        List<ClueMono> createdClues = new List<ClueMono>(allClues);


        // Defaults to every ClueFamilyType. A supplied list replaces it without copying, so draws
        // taken from clueFamilyTypes below act on the caller's list.
        List<ClueFamilyType> clueFamilyTypes = ((ClueFamilyType[])Enum.GetValues(typeof(ClueFamilyType))).ToList();
        if (availableClueFamilyTypes != null) {
            clueFamilyTypes = availableClueFamilyTypes;
        }

        List<ClueFamilyType> clueFamilyChosenTypes = new List<ClueFamilyType>();

        // Choose family types randomly
        int numClues = Singleton<GameController>.instance.numCluesPerLevel.GetRandom(true);

        // Draws numClues family types with RandomElementAndRemove. Each chosen family therefore
        // appears once, and clueFamilyTypes keeps only the unchosen ones for the substitutes
        // below.
        for (int i = 0; i < numClues; i++) {
            ClueFamilyType clueFamilyType = clueFamilyTypes.RandomElementAndRemove();
            clueFamilyChosenTypes.Add(clueFamilyType);
        }
        // Put Pathology first and Evps last
        clueFamilyChosenTypes = clueFamilyChosenTypes.OrderByDescending(x => x == ClueFamilyType.Pathology).ThenBy(x => x == ClueFamilyType.Evp).ToList();

        // The sort above relies on true ordering after false. OrderByDescending on "is Pathology"
        // moves Pathology to the front, and ThenBy on "is Evp" moves Evp to the back. LINQ sorting
        // is stable, so the other families keep their draw order. Example: Evp, Blood, Pathology
        // becomes Pathology, Blood, Evp. Pathology thus claims a pathology-capable clue before
        // other families can take it.
        foreach (ClueFamilyType chosenClueFamilytype in clueFamilyChosenTypes) {
            // EVP goes to the first ParabolicMic clue left in createdClues. Without one, a
            // substitute family is picked from the fixed list, or drawn from the still-unchosen
            // families when any remain, and given to the first clue that is not a ParabolicMic
            // clue.
            if (chosenClueFamilytype == ClueFamilyType.Evp) {
                int i = 0;
                while ((i < createdClues.Count && createdClues[i].InvestigationClueType != InvestigationClueType.ParabolicMic)) {
                    i++;
                }

                if (i < createdClues.Count) {
                    createdClues[i].SetAsClue(chosenClueFamilytype);
                    createdClues.RemoveAt(i);
                } else {
                    i = 0;
                    List<ClueFamilyType> randomAvailableFamilyTypes = new List<ClueFamilyType>();

                    randomAvailableFamilyTypes.Add(ClueFamilyType.Blood);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Ectoplasm);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Structural);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Symbol);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Pathology);

                    ClueFamilyType randomFamilyType = randomAvailableFamilyTypes.RandomElement();
                    if (clueFamilyTypes.Count > 0) {
                        randomFamilyType = clueFamilyTypes.RandomElementAndRemove();
                    }

                    if (chosenClueFamilytype == ClueFamilyType.Pathology) {
                        i = 0;
                        while ((i < createdClues.Count && createdClues[i].GetComponent<PotentialClue>() != null && createdClues[i].GetComponent<PotentialClue>().CantBePathologic)) {
                            i++;
                        }

                        if (i < createdClues.Count) {
                            createdClues[i].SetAsClue(chosenClueFamilytype);
                            createdClues.RemoveAt(i);
                        } else {
                            i = 0;
                            randomAvailableFamilyTypes = new List<ClueFamilyType>();
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Blood);
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Ectoplasm);
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Structural);
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Symbol);
                            randomFamilyType = randomAvailableFamilyTypes.RandomElement();
                            if (clueFamilyTypes.Count > 0) {
                                randomFamilyType = clueFamilyTypes.RandomElementAndRemove();
                            }
                            while ((i < createdClues.Count && createdClues[i].InvestigationClueType == InvestigationClueType.ParabolicMic)) {
                                i++;
                            }
                            if (i < createdClues.Count) {
                                createdClues[i].SetAsClue(randomFamilyType);
                                createdClues.RemoveAt(i);
                            }
                        }
                    } else {
                        // Parabolic mic clues are skipped here. If every remaining clue is a
                        // parabolic mic clue, no clue receives the substitute.
                        i = 0;
                        while ((i < createdClues.Count && createdClues[i].InvestigationClueType == InvestigationClueType.ParabolicMic)) {
                            i++;
                        }

                        if (i < createdClues.Count) {
                            createdClues[i].SetAsClue(randomFamilyType);
                            createdClues.RemoveAt(i);
                        }
                    }

                }
            } else if (chosenClueFamilytype == ClueFamilyType.Pathology) {
                // The scan skips clues whose marker forbids pathology; a clue with no
                // PotentialClue counts as allowed. ParabolicMic clues are not excluded in this
                // search.
                int i = 0;
                while ((i < createdClues.Count && createdClues[i].GetComponent<PotentialClue>() != null && createdClues[i].GetComponent<PotentialClue>().CantBePathologic)) {
                    i++;
                }

                if (i < createdClues.Count) {
                    createdClues[i].SetAsClue(chosenClueFamilytype);
                    createdClues.RemoveAt(i);
                } else {
                    // No pathology-capable clue is left, so a substitute family is used. It comes
                    // from a fixed list that includes Evp, or from the unchosen families when any
                    // remain.
                    i = 0;
                    List<ClueFamilyType> randomAvailableFamilyTypes = new List<ClueFamilyType>();

                    randomAvailableFamilyTypes.Add(ClueFamilyType.Blood);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Ectoplasm);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Structural);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Symbol);
                    randomAvailableFamilyTypes.Add(ClueFamilyType.Evp);

                    ClueFamilyType randomFamilyType = randomAvailableFamilyTypes.RandomElement();

                    if (clueFamilyTypes.Count > 0) {
                        randomFamilyType = clueFamilyTypes.RandomElementAndRemove();
                    }

                    // A substitute EVP still needs a ParabolicMic clue. Failing that, a second
                    // substitute goes to the first non-parabolic clue; it comes from the four
                    // non-EVP families, or again from the unchosen ones when available.
                    if (randomFamilyType == ClueFamilyType.Evp) {

                        while ((i < createdClues.Count && createdClues[i].InvestigationClueType != InvestigationClueType.ParabolicMic)) {
                            i++;
                        }

                        if (i < createdClues.Count) {
                            createdClues[i].SetAsClue(randomFamilyType);
                            createdClues.RemoveAt(i);
                        } else {
                            i = 0;
                            randomAvailableFamilyTypes = new List<ClueFamilyType>();
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Blood);
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Ectoplasm);
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Structural);
                            randomAvailableFamilyTypes.Add(ClueFamilyType.Symbol);
                            randomFamilyType = randomAvailableFamilyTypes.RandomElement();

                            if (clueFamilyTypes.Count > 0) {
                                randomFamilyType = clueFamilyTypes.RandomElementAndRemove();
                            }
                            while ((i < createdClues.Count && createdClues[i].InvestigationClueType == InvestigationClueType.ParabolicMic)) {
                                i++;
                            }
                            if (i < createdClues.Count) {
                                createdClues[i].SetAsClue(randomFamilyType);
                                createdClues.RemoveAt(i);
                            }
                        }
                    } else {
                        while ((i < createdClues.Count && createdClues[i].InvestigationClueType == InvestigationClueType.ParabolicMic)) {
                            i++;
                        }
                        if (i < createdClues.Count) {
                            createdClues[i].SetAsClue(randomFamilyType);
                            createdClues.RemoveAt(i);
                        }
                    }
                }
            } else {
                // Every other family takes the first remaining clue that is not a ParabolicMic
                // clue. When no such clue remains, the family is dropped.
                int i = 0;
                while ((i < createdClues.Count && createdClues[i].InvestigationClueType == InvestigationClueType.ParabolicMic)) {
                    i++;
                }
                if (i < createdClues.Count) {
                    createdClues[i].SetAsClue(chosenClueFamilytype);
                    createdClues.RemoveAt(i);
                }
            }
        }


        // Locked doors come after family assignment, and their key clues are added to allClues but
        // not to createdClues. They therefore never get a family or become fragments.
        // CreateLockedDoorClue throws when fewer than two rooms qualify, and the exception ends
        // this coroutine.
        if (!Singleton<GameController>.instance.DisableLockedDoors) {
            for (int i = 0; i < numLockedDoorClues; i++) {
                CreateLockedDoorClue(ref availableClues);
            }
        }



        // Every clue still in createdClues, meaning each one that received no family, becomes a
        // fragment. Passing the list's own count means the size check in CreateFragmentClues
        // cannot fail here. Example: three leftover clues are all linked to one another.
        CreateFragmentClues(ref createdClues, createdClues.Count);

        // Registered clues lose their PotentialClue marker here, without the marker's flags being
        // copied onto their ClueMono as the loop below does for leftover markers.
        foreach (ClueMono clue in allClues) {
            Destroy(clue.GetComponent<PotentialClue>());
        }

        // Each unused marker becomes a non-important ClueMono that keeps the marker's pathology
        // and thermal restrictions. CreateRandomClueOnFlyCo later filters on these copied flags
        // when it promotes one of them.
        foreach (Transform unusedClueTrans in availableClues) {
            PotentialClue potentialClue = unusedClueTrans.GetComponent<PotentialClue>();
            var clueMono = unusedClueTrans.gameObject.GetOrAddComponent<ClueMono>();
            if (potentialClue != null) {
                clueMono.CantBePathologicClue = potentialClue.CantBePathologic;
                clueMono.CantBeThermalClue = potentialClue.CantBeThermalClue;
                Destroy(potentialClue);
            }
            var clueInRoom = unusedClueTrans.GetComponent<AddMeToRoomInfo>();
            if (clueInRoom != null) {
                Destroy(clueInRoom);
            }

            clueMono.onDestroyed += OnClueDestroyed;
            allClues.Add(clueMono);
        }
        // Counted after the leftover markers have joined allClues; the IsImportant filter keeps
        // them out of the total.
        totalNumOfClues = allClues.Where(x => x.IsImportant() && !(x.ClueStats.ClueType == ClueType.Item)).ToList().Count;
    }

    /// <summary>
    /// Demotes one random important clue, chosen only from a type whose current important count is
    /// above GameController's minimum for that type. The demoted clue is removed from createdClues
    /// by id and its type is returned. Candidates are sampled without replacement until one
    /// qualifies.
    /// </summary>
    InvestigationClueType RemoveClueForLockedDoorClue(ref List<ClueMono> createdClues) {
        int numEmfClues = allClues.Where(clue => clue.IsImportant() && clue.InvestigationClueType == InvestigationClueType.Emf).Count();
        int numParabolicMicClues = allClues.Where(clue => clue.IsImportant() && clue.InvestigationClueType == InvestigationClueType.ParabolicMic).Count();
        int numThermalScannerClues = allClues.Where(clue => clue.IsImportant() && clue.InvestigationClueType == InvestigationClueType.ThermalScanner).Count();
        List<ClueMono> availableClues = new List<ClueMono>(allClues.Where(x => x.IsImportant()));

        do {
            int randIndex = UnityEngine.Random.Range(0, availableClues.Count);
            if (availableClues[randIndex].InvestigationClueType == InvestigationClueType.Emf && numEmfClues > Singleton<GameController>.instance.numEmfClues.min) {
                availableClues[randIndex].SetNotImportant();
                if (createdClues.Exists(clue => clue.id == availableClues[randIndex].id)) {
                    int i = createdClues.FindIndex(clue => clue.id == availableClues[randIndex].id);
                    if (i < createdClues.Count) {
                        createdClues.RemoveAt(i);
                    }
                }
                return InvestigationClueType.Emf;
            } else if (availableClues[randIndex].InvestigationClueType == InvestigationClueType.ThermalScanner && numThermalScannerClues > Singleton<GameController>.instance.numThermalScannerClues.min) {
                availableClues[randIndex].SetNotImportant();
                if (createdClues.Exists(clue => clue.id == availableClues[randIndex].id)) {
                    int i = createdClues.FindIndex(clue => clue.id == availableClues[randIndex].id);
                    if (i < createdClues.Count) {
                        createdClues.RemoveAt(i);
                    }
                }
                return InvestigationClueType.ThermalScanner;
            } else if (availableClues[randIndex].InvestigationClueType == InvestigationClueType.ParabolicMic && numParabolicMicClues > Singleton<GameController>.instance.numParabolicMicClues.min) {
                availableClues[randIndex].SetNotImportant();
                if (createdClues.Exists(clue => clue.id == availableClues[randIndex].id)) {
                    int i = createdClues.FindIndex(clue => clue.id == availableClues[randIndex].id);
                    if (i < createdClues.Count) {
                        createdClues.RemoveAt(i);
                    }
                }
                return InvestigationClueType.ParabolicMic;
            }
            availableClues.RemoveAt(randIndex);
        } while (availableClues.Count > 0);

        // No clue could be demoted, so a type is picked with two independent rolls. Emf has
        // probability 0.33, ThermalScanner about 0.67 × 0.33 ≈ 0.22, and ParabolicMic the
        // remaining ≈ 0.45.
        InvestigationClueType clueType = InvestigationClueType.Emf;

        if (UnityEngine.Random.value < .33f) {
            clueType = InvestigationClueType.Emf;
        } else if (UnityEngine.Random.value < .33f) {
            clueType = InvestigationClueType.ThermalScanner;
        } else {
            clueType = InvestigationClueType.ParabolicMic;
        }
        return clueType;
    }

    /// <summary>
    /// Marks the first numFragmentClues entries as fragments and links every pair in both
    /// directions, so n fragments make n × (n − 1) LinkedClue calls; three fragments make six.
    /// Throws when the list is shorter than requested.
    /// </summary>
    void CreateFragmentClues(ref List<ClueMono> clues, int numFragmentClues) {
        if (clues.Count < numFragmentClues) {
            throw new UnityException("You are trying to create too many fragments, not enough potential clues");
        }
        List<ClueMono> linkedClues = new List<ClueMono>();
        for (int i = 0; i < numFragmentClues; i++) {
            ClueMono clue = clues[i];
            CreateFragmentClue(clue, ref linkedClues);
        }
        foreach (ClueMono clueA in linkedClues) {
            foreach (ClueMono clueB in linkedClues) {
                if (clueA != clueB)
                    clueA.LinkedClue(clueB);
            }
        }
    }

    /// <summary>
    /// Places one important clue of the given type on a random pool transform and removes that
    /// transform from availableClues. When the filters and room caps leave no candidate, nothing is
    /// created. A thermal clue needs a marker that allows thermal or, on procedural levels, a child
    /// ProceduralAdvancedClueControls that allows it.
    /// </summary>
    public void CreateClue(ref List<Transform> availableClues, InvestigationClueType clueType, bool isLastPaintingChance = false) {
        List<Transform> clues = null;

        if (clueType == InvestigationClueType.ThermalScanner) {
            if (Singleton<GameController>.instance.isProcedurallyGeneratedLevel) {
                clues = availableClues.Where(x => x.GetComponent<PotentialClue>() != null && (!x.GetComponent<PotentialClue>().CantBeThermalClue || x.GetComponentInChildren<ProceduralAdvancedClueControls>() != null && !x.GetComponentInChildren<ProceduralAdvancedClueControls>().CantBeThermalClue)).ToList();
            } else {
                clues = availableClues.Where(clue => clue.GetComponent<PotentialClue>() != null && !clue.GetComponent<PotentialClue>().CantBeThermalClue).ToList();
            }
        } else {
            clues = availableClues.ToList();
        }

        // This check passes only when no registered clue still carries a marker that allows
        // pathology. In the setup pool every transform came from a PotentialClue, so the marker
        // lookup in the filter below finds one. If no candidate allows pathology, the list ends up
        // empty and no clue is placed.
        if (!allClues.Exists(c => c.GetComponent<PotentialClue>() != null && !c.GetComponent<PotentialClue>().CantBePathologic)) {
            if (UnityEngine.Random.value < .2f || isLastPaintingChance) { // 20% chance of a pathologic clue to spawn in a level if there are no available in others rooms. or if the last painting has not spawned a pathologic clue
                clues = availableClues.Where(x => !x.GetComponent<PotentialClue>().CantBePathologic).ToList();
            }
        }

        // Counts registered clues per room number. Clues outside every room are not counted.
        Dictionary<int, int> roomIdToClueAmount = new Dictionary<int, int>();
        foreach (ClueMono clue in allClues) {
            RoomInfo roomInfo = Singleton<RoomController>.instance.GetRoomContainingTransform(clue.transform);
            if (roomInfo == null) {
                //there shouldn't really be anymore clues that aren't assigned to a room
                continue;
            }

            if (!roomIdToClueAmount.ContainsKey(roomInfo.GetRoomNumber())) {
                roomIdToClueAmount.Add(roomInfo.GetRoomNumber(), 0);
            }

            roomIdToClueAmount[roomInfo.GetRoomNumber()]++;
        }

        // availableCluesLeft gathers the candidates to discard: those in no room, and those in a
        // room whose count has reached the cap, with outdoor rooms using their own cap. Rooms with
        // no clue yet are absent from the dictionary and stay eligible. Example with a cap of 2: a
        // room holding two clues loses its candidates, while a room holding one keeps them.
        List<Transform> availableCluesLeft = new List<Transform>();
        foreach (Transform clue in clues) {
            RoomInfo roomInfo = Singleton<RoomController>.instance.GetRoomContainingTransform(clue);
            if (roomInfo == null) {
                availableCluesLeft.Add(clue);
                continue;
            }
            if (roomIdToClueAmount.ContainsKey(roomInfo.GetRoomNumber())) {
                if (roomIdToClueAmount[roomInfo.GetRoomNumber()] >= (roomInfo.IsOutside ? GameSettings.instance.ClueMaxCountPerOutsideRoom : GameSettings.instance.ClueMaxCountPerRoom))
                    availableCluesLeft.Add(clue);
            }
        }

        availableCluesLeft.ForEach(x => clues.RemoveAll(clue => clue.transform.GetInstanceID() == x.GetInstanceID()));

        if (clues.Count > 0) {
            int randomIndex = UnityEngine.Random.Range(0, clues.Count);
            var clue = clues[randomIndex].gameObject.AddComponent<ClueMono>();
            var infoRoom = clue.GetComponent<AddMeToRoomInfo>();
            if (infoRoom != null) {
                Destroy(infoRoom);
            }

            clue.SetImportant(clueType);
            clue.onDestroyed += OnClueDestroyed;
            allClues.Add(clue);

            // The chosen transform is taken out of the caller's pool so that no later creation
            // step reuses it.
            int indexToRemove = availableClues.FindIndex(x => x.transform.GetInstanceID() == clue.transform.GetInstanceID());
            availableClues.RemoveAt(indexToRemove);
        }
    }

    /// <summary>
    /// Promotes an existing non-important clue at runtime into a forced clue of the given type and
    /// family. Candidates are active, enabled ClueMonos that are not important and have never been
    /// important. They are filtered by the thermal and pathology flags copied from their markers
    /// during setup; if none remain, nothing happens.
    /// </summary>
    public IEnumerator CreateRandomClueOnFlyCo(InvestigationClueType clueType, ClueFamilyType clueFamilyType, ClueStats clueStats) {

        List<Transform> availableClues = new List<Transform>();


        foreach (ClueMono clue in FindObjectsOfType<ClueMono>()) {
            if (clue.gameObject.activeInHierarchy && clue.enabled && !clue.IsImportant() && !clue.HasBeenImportantClue()) {
                availableClues.Add(clue.transform);
            }
        }

        if (clueType == InvestigationClueType.ThermalScanner) {
            if (Singleton<GameController>.instance.isProcedurallyGeneratedLevel) {
                availableClues = availableClues.Where(x => x.GetComponent<ClueMono>() != null && (!x.GetComponent<ClueMono>().CantBeThermalClue || x.GetComponentInChildren<ProceduralAdvancedClueControls>() != null && !x.GetComponentInChildren<ProceduralAdvancedClueControls>().CantBeThermalClue)).ToList();
            } else {
                availableClues = availableClues.Where(clue => clue.GetComponent<ClueMono>() != null && !clue.GetComponent<ClueMono>().CantBeThermalClue).ToList();
            }
        }

        if (clueFamilyType == ClueFamilyType.Pathology) {
            availableClues = availableClues.Where(clue => clue.GetComponent<ClueMono>() != null && !clue.GetComponent<ClueMono>().CantBePathologicClue).ToList();
        }

        if (availableClues.Count > 0) {
            // UV clues are produced through a corpse. The forced family and stats are applied to
            // whichever clue the corpse reports on success; with no eligible corpse, nothing is
            // created.
            if (clueType == InvestigationClueType.UV) {
                bool wasSuccessful = false;

                List<Corpse> corpses = FindObjectsOfType<Corpse>().ToList();

                while (!wasSuccessful && corpses.Where(x => !x.IsBlacklightClue && !x.CantBeBlacklightGenerator).Count() > 0) {
                    wasSuccessful = false;

                    yield return StartCoroutine(CreateUvClueWithBlacklightGeneratorCo(availableClues, (result) => {
                        wasSuccessful = result.success;
                        if (wasSuccessful) {
                            result.clueMono.SetAsForcedClue(clueFamilyType, clueStats);
                        }
                    }));
                }
            } else {
                // Other types pick a random candidate, which normally already has a ClueMono, so
                // GetOrAddComponent reuses it. Any marker still attached has its flags copied
                // before the marker is removed.
                int index = UnityEngine.Random.Range(0, availableClues.Count);
                var clueMono = availableClues[index].gameObject.GetOrAddComponent<ClueMono>();
                var potentialClue = clueMono.GetComponent<PotentialClue>();
                if (potentialClue != null) {
                    clueMono.CantBePathologicClue = potentialClue.CantBePathologic;
                    clueMono.CantBeThermalClue = potentialClue.CantBeThermalClue;
                    Destroy(potentialClue);
                }
                var clueInRoom = clueMono.GetComponent<AddMeToRoomInfo>();
                if (clueInRoom != null) {
                    Destroy(clueInRoom);
                }

                clueMono.SetImportant(clueType);
                clueMono.SetAsForcedClue(clueFamilyType, clueStats);

                clueMono.onDestroyed += OnClueDestroyed;
                allClues.Add(clueMono);
            }
        }
        // Waits one frame before the coroutine ends.
        yield return null;
    }

    /// <summary>
    /// Promotes a specific transform directly, bypassing the pool, the room caps and the candidate
    /// flags that CreateClue applies.
    /// </summary>
    public void CreateForcedClue(Transform clueTransform, InvestigationClueType clueType, ClueFamilyType clueFamilyType, ClueStats clueStats) {
        var clueMono = clueTransform.gameObject.GetOrAddComponent<ClueMono>();
        var clueInRoom = clueMono.GetComponent<AddMeToRoomInfo>();
        if (clueInRoom != null) {
            Destroy(clueInRoom);
        }

        clueMono.SetImportant(clueType);
        clueMono.SetAsForcedClue(clueFamilyType, clueStats);
        clueMono.onDestroyed += OnClueDestroyed;
        allClues.Add(clueMono);
    }

    void CreateFragmentClue(ClueMono clue, ref List<ClueMono> linkedClues) {
        clue.SetAsFragment();
        linkedClues.Add(clue);
    }

    /// <summary>
    /// Locks a door in a random eligible room and places the key's clue on a pool transform outside
    /// that room. A room qualifies when it has no locked door yet and can spawn keys; fewer than
    /// two qualifying rooms throws.
    /// </summary>
    void CreateLockedDoorClue(ref List<Transform> availableClues) {
        List<RoomInfo> rooms = new List<RoomInfo>(Singleton<RoomController>.instance.GetRooms().Where(x => !x.HasLockedDoor && x.CanSpawnKeys));

        if (rooms.Count < 2) {
            throw new UnityException("not enough rooms available to create locked door and keys");
        }

        int randomRoomIndex;
        RoomInfo room = null;
        // Rooms are tried in random order without repetition until one has a door that is neither
        // double nor jammed. If none has such a door, room is reset to null and the method only
        // logs a warning.
        while (rooms.Count > 0) {
            randomRoomIndex = UnityEngine.Random.Range(0, rooms.Count);
            room = rooms[randomRoomIndex];
            rooms.RemoveAt(randomRoomIndex);

            if (room.GetDoors().Exists(x => !x.IsDoubleDoors() && !x.IsJammed())) {
                break;
            } else if (rooms.Count == 0) {
                room = null;
                break;
            }
        }

        if (room == null) {
            Debug.LogWarning("couldn't find a room with available doors to lock to create locked door and keys");
            return;
        }

        Transform clueTrans = null;
        List<Transform> rndAvailableClues = availableClues.ToList();
        // Candidates are drawn without repetition until one lies outside every collider bound of
        // the chosen room. Bounds are world-space boxes, so a point inside a box but outside the
        // room's actual shape still counts as inside. If the pool is empty or every candidate is
        // inside, clueTrans ends null.
        while (rndAvailableClues.Count > 0) {
            clueTrans = rndAvailableClues.RandomElementAndRemove();

            bool isClueInRoom = false;
            foreach (Collider collider in room.GetColliders()) {
                Bounds bounds = collider.bounds;
                if (bounds.Contains(clueTrans.transform.position)) {
                    isClueInRoom = true;
                }
            }

            if (!isClueInRoom) {
                break;
            } else if (rndAvailableClues.Count == 0) {
                clueTrans = null;
                break;
            }
        }

        if (clueTrans == null) {
            Debug.LogWarning("couldn't find an available clue in an available room to create locked door and keys");
            return;
        }

        // The door is locked only after both a room and a key position are found, so the early
        // returns leave the level unchanged.
        LockedDoorKey key = room.CreateLockedDoor();
        ClueMono lockedDoorClue = clueTrans.gameObject.AddComponent<ClueMono>();
        var clueInRoom = lockedDoorClue.GetComponent<AddMeToRoomInfo>();
        if (clueInRoom != null) {
            Destroy(clueInRoom);
        }


        // The key clue's investigation type is drawn from the types whose configured minimum is
        // above zero.
        List<InvestigationClueType> clueTypes = new List<InvestigationClueType>();
        if (Singleton<GameController>.instance.numEmfClues.min > 0) {
            clueTypes.Add(InvestigationClueType.Emf);
        }
        if (Singleton<GameController>.instance.numParabolicMicClues.min > 0) {
            clueTypes.Add(InvestigationClueType.ParabolicMic);
        }
        if (Singleton<GameController>.instance.numThermalScannerClues.min > 0) {
            clueTypes.Add(InvestigationClueType.ThermalScanner);
        }
        lockedDoorClue.SetAsLockedDoorKey(key, clueTypes.RandomElement());
        lockedDoorClue.onDestroyed += OnClueDestroyed;
        allClues.Add(lockedDoorClue);

        int indexToRemove = availableClues.FindIndex(x => x.transform.GetInstanceID() == clueTrans.GetInstanceID());
        availableClues.RemoveAt(indexToRemove);
    }

    /// <summary>
    /// Picks a random eligible corpse among all Corpse objects in the scene and waits for its
    /// MakeBlacklightClue coroutine. The corpse receives the pool, this controller's live clue
    /// lists and the result callback.
    /// </summary>
    IEnumerator CreateUvClueWithBlacklightGeneratorCo(List<Transform> availableClues, Action<GenerateUvClueResult> result) {
        Corpse corpse = FindObjectsOfType<Corpse>().ToList().Where(x => !x.IsBlacklightClue && !x.CantBeBlacklightGenerator).ToList().RandomElement();
        yield return StartCoroutine(corpse.MakeBlacklightClue(availableClues, allClues, allBlacklightClues, result));
    }

    /// <summary>
    /// Removes every entry with that id from allClues; collectedClues is left as it is.
    /// </summary>
    void OnClueDestroyed(int clueId) {
        allClues.RemoveAll(x => x.id == clueId);
    }

    /// <summary>
    /// Returns a random description from the first FamilyClueHints entry whose attribute matches,
    /// or a fixed message when no entry matches.
    /// </summary>
    string GetFamilyClueHintFromAttribute(FamilyTraitAttribute attribute) {
        for (int i = 0; i < GameSettings.instance.FamilyClueHints.Count; i++) {
            FamilyClueHint clueHint = GameSettings.instance.FamilyClueHints[i];
            if (clueHint.attribute == attribute) {
                return clueHint.description[UnityEngine.Random.Range(0, clueHint.description.Length)];
            }
        }
        return "Nothing was set in game settings";
    }

    /// <summary>
    /// Same lookup as for family hints, over BehaviourClueHints.
    /// </summary>
    string GetBehaviourClueHintFromAttribute(BehaviourTraitAttribute attribute) {
        for (int i = 0; i < GameSettings.instance.BehaviourClueHints.Count; i++) {
            BehaviourClueHint clueHint = GameSettings.instance.BehaviourClueHints[i];
            if (clueHint.attribute == attribute) {
                return clueHint.description[UnityEngine.Random.Range(0, clueHint.description.Length)];
            }
        }
        return "Nothing was set in game settings";
    }

    /// <summary>
    /// Same lookup, over DietClueHints, keyed by ingestion attribute.
    /// </summary>
    string GetIngestionClueHintFromAttribute(IngestionTraitAttribute attribute) {
        for (int i = 0; i < GameSettings.instance.DietClueHints.Count; i++) {
            IngestionClueHint clueHint = GameSettings.instance.DietClueHints[i];
            if (clueHint.attribute == attribute) {
                return clueHint.description[UnityEngine.Random.Range(0, clueHint.description.Length)];
            }
        }
        return "Nothing was set in game settings";
    }

    /// <summary>
    /// Applies the cheat state to important clues still in allClues; collected clues are not
    /// toggled.
    /// </summary>
    void OnClueCheatModeToggled(bool state) {
        foreach (ClueMono clue in GetAllImportantClues()) {
            clue.ToggleCheatMode(state);
        }
    }
    /// <summary>
    /// Signature of OnCollectedClue, which CollectClue invokes with the clue before the clue leaves
    /// allClues.
    /// </summary>
    public delegate void OnCollectedClueEvent(ClueMono clueMono);
    public delegate void OnGeneratedUvClueEvent(bool success, ClueMono clueMono);
}
