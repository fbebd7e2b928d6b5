using UnityEngine;

// Used to map enemy data to UI
public class EnemyJournalInfo : MonoBehaviour {
    public EnemyType enemyType;
}
