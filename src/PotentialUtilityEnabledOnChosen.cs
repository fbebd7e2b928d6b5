/*
 * Setup activates the assigned object, if one is set.
 */
using UnityEngine;

public class PotentialUtilityEnabledOnChosen : MonoBehaviour
{
    public GameObject enableOnChosen;

    public void Setup()
    {
        if (enableOnChosen)
            enableOnChosen.SetActive(true);
    }
}
