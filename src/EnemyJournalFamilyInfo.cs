using UnityEngine;

// Used to map enemy data to UI
public class EnemyJournalFamilyInfo : MonoBehaviour {
    public FamilyTraitAttribute familyType;
}
