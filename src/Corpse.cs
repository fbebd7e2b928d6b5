/*
 * Turns a corpse into a cursed enemy host or a blacklight clue source by spawning the matching
 * object at an attachment point. The two Make...Corpse methods spawn an enemy through
 * EnemySpawner, zero it under its attacher and then unparent it. The blacklight coroutines
 * instantiate a generator under its attacher and run its clue routine on ClueController, so
 * callers must start or yield on them. When a child PrefabSwapper switches, the attachers, blood
 * and flies fields are reloaded from the new prefab's CorpseProperties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Corpse : MonoBehaviour
{
    /// <summary>
    /// Set by either Make...Corpse method and cleared by either Hack_Remove method, whichever kind
    /// of corpse was made.
    /// </summary>
    public bool IsCursed { get; private set; }
    public bool IsBlacklightClue { get; private set; }
    public bool CantBeBlacklightGenerator;

    public GameObject infestedCorpseAttacher;
    public GameObject parasticCorpseAttacher;
    public GameObject blacklightClueGeneratorAttacher;

    public GameObject corpseBlood;
    public GameObject corpseBloodUv;
    
    public GameObject corpseFliesPrefab;

    /// <summary>
    /// Created in Awake or after a prefab switch; the null checks keep it to a single flies
    /// instance.
    /// </summary>
    private GameObject corpseFliesGo;
    private GameObject infestedCorpseGo;
    private GameObject parasiticCorpseGo;


    public void MakeInfestedCorpse(int packId)
    {
        IsCursed = true;
        infestedCorpseGo = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(EnemyMinionType.InfestedCorpse);
        infestedCorpseGo.transform.SetParent(infestedCorpseAttacher.transform);
        // ZeroOut runs while the enemy is a child of the attacher, so it acts relative to the
        // attacher; the enemy is unparented afterwards.
        infestedCorpseGo.transform.ZeroOut();
        infestedCorpseGo.transform.SetParent(null);
        infestedCorpseGo.GetComponent<SequenceActivator>().usesHazardControllerLogic = true;
        infestedCorpseGo.GetComponent<SequenceActivator>().enemyMinionType = EnemyMinionType.InfestedCorpse;
        infestedCorpseGo.GetComponentInChildren<MinionSpawner>(true).SetPackId(packId);
    }

    public void MakeParasiticCorpse(EnemyMinionType minionType, int packId)
    {
        IsCursed = true;
        parasiticCorpseGo = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(minionType);
        parasiticCorpseGo.transform.SetParent(parasticCorpseAttacher.transform);
        parasiticCorpseGo.transform.ZeroOut();
        parasiticCorpseGo.transform.SetParent(null);
        parasiticCorpseGo.GetComponent<SequenceActivator>().usesHazardControllerLogic = true;
        parasiticCorpseGo.GetComponent<SequenceActivator>().enemyMinionType = minionType;
        // Unlike the infested case, the pack id goes to an Enemy component rather than a
        // MinionSpawner.
        parasiticCorpseGo.GetComponentInChildren<Enemy>(true).SetPackId(packId);
    }

    public IEnumerator Hack_MakeBlacklightClue(GameObject targetGo)
    {
        IsBlacklightClue = true;
        var blacklightGeneratorGo = Instantiate(Singleton<Prefabs>.instance.BlacklightClueGenerator, blacklightClueGeneratorAttacher.transform);
        blacklightGeneratorGo.transform.ZeroOut(false);
        // The generator's coroutine runs on ClueController, and yielding here waits for it to
        // finish.
        yield return Singleton<ClueController>.instance.StartCoroutine(blacklightGeneratorGo.GetComponent<BlacklightClueGeneratorSelector>().Hack_GenerateClue(targetGo));
    }

    // Spawns a "blacklight generator" and passes the available clues to it.
    public IEnumerator MakeBlacklightClue(List<Transform> availableClues, List<ClueMono> allClues, List<BlacklightClueMono> allBlacklightClues, System.Action<GenerateUvClueResult> result)
    {
        IsBlacklightClue = true;
        var blacklightGeneratorGo = Instantiate(Singleton<Prefabs>.instance.BlacklightClueGenerator, blacklightClueGeneratorAttacher.transform);
        // Here ZeroOut gets false, and the generator stays parented to its attacher.
        blacklightGeneratorGo.transform.ZeroOut(false);
        yield return Singleton<ClueController>.instance.StartCoroutine(blacklightGeneratorGo.GetComponent<BlacklightClueGeneratorSelector>().GenerateRandom(availableClues, allClues, allBlacklightClues, result));
    }

    public void Hack_RemoveInfestedCorpse()
    {
        // IsCursed is cleared even when no infested enemy exists.
        if (infestedCorpseGo != null)
        {
            Destroy(infestedCorpseGo);
        }
        IsCursed = false;
    }

    public void Hack_RemoveParasiticCorpse()
    {
        if (parasiticCorpseGo != null)
        {
            Destroy(parasiticCorpseGo);
        }
        IsCursed = false;
    }

    private void OnSwitchedFinalPrefab(GameObject finalGo)
    {
        var properties = finalGo.GetComponentInChildren<CorpseProperties>();
        infestedCorpseAttacher = properties.infestedCorpseAttacher;
        parasticCorpseAttacher = properties.parasticCorpseAttacher;
        blacklightClueGeneratorAttacher = properties.blacklightClueGeneratorAttacher;
        corpseBlood = properties.corpseBlood;
        corpseBloodUv = properties.corpseBloodUv;
        corpseFliesPrefab = properties.corpseFliesPrefab;
        // Any ProceduralAdvancedClueControls on this corpse is destroyed once the final prefab is
        // in place.
        var clueControl = GetComponent<ProceduralAdvancedClueControls>();
        if (clueControl)
        {
            Destroy(clueControl);
        }
        // Skipped when Awake already spawned flies, which are parented to this transform rather
        // than to the swapped prefab.
        if (corpseFliesGo == null)
        {
            corpseFliesGo = Instantiate(corpseFliesPrefab, transform.position, Quaternion.identity, transform);
        }
    }

    private void Awake()
    {
        PrefabSwapper prefabSwapper = GetComponentInChildren<PrefabSwapper>();
        // Without a PrefabSwapper, the attachers assigned in the inspector are used as they are.
        if(prefabSwapper != null) prefabSwapper.OnSwitched += OnSwitchedFinalPrefab;
        // corpseFliesPrefab must be assigned, because Instantiate throws on a null original.
        if (corpseFliesGo == null)
        {
            corpseFliesGo = Instantiate(corpseFliesPrefab, transform.position, Quaternion.identity, transform);
        }
    }
}
