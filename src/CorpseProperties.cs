/*
 * Holds the attachment points, blood objects and flies prefab that Corpse copies after a prefab
 * swap.
 */
using UnityEngine;


public class CorpseProperties : MonoBehaviour
{
    public GameObject infestedCorpseAttacher;
    public GameObject parasticCorpseAttacher;
    public GameObject blacklightClueGeneratorAttacher;

    public GameObject corpseBlood;
    public GameObject corpseBloodUv;

    public GameObject corpseFliesPrefab;
}
