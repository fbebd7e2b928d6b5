/*
 * At start, hides the listed objects and adds a ClueMono to each direct child of
 * potentialCluesGrp.
 */
using UnityEngine;

public class KsForceRightClue : MonoBehaviour
{
    public GameObject potentialCluesGrp;
    public GameObject[] disableObjs;

	void Start ()
    {
        foreach (GameObject obj in disableObjs)
            obj.SetActive(false);

        // Iterating a Transform visits only its direct children, not deeper descendants.
        foreach (Transform clueTr in potentialCluesGrp.transform)
            clueTr.gameObject.AddComponent<ClueMono>();
	}
}
