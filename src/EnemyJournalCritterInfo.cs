using UnityEngine;

// Used to map enemy data to UI
public class EnemyJournalCritterInfo : MonoBehaviour {
    public FamilyTraitAttribute familyType;
}
