/*
 * Awake adds a StorageBox when the type is StorageShelf. Setup activates every
 * PotentialUtilityEnabledOnChosen child, including inactive ones. RemoveUtility destroys that box
 * and this component.
 */
using UnityEngine;

public class PotentialUtility : MonoBehaviour
{
    public UtilityType utilityType;

    StorageBox storageBox;

    public void Setup()
    {
        PotentialUtilityEnabledOnChosen[] chosenOrNot = GetComponentsInChildren<PotentialUtilityEnabledOnChosen>(true);
        foreach (PotentialUtilityEnabledOnChosen chosen in chosenOrNot)
            chosen.Setup();
    }

    public void RemoveUtility()
    {
        if (storageBox)
            Destroy(storageBox);

        Destroy(this);
    }

    void Awake()
    {
        switch (utilityType)
        {
            case UtilityType.StorageShelf:
                storageBox = gameObject.AddComponent<StorageBox>();
                break;
            default:
                break;
        }
    }
}
