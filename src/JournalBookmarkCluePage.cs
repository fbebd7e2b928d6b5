using UnityEngine;

// Used to map the clue type to each page in the clue specific journal pages
public class JournalBookmarkCluePage : MonoBehaviour {
    public ClueFamilyType clueFamilyType;
}
