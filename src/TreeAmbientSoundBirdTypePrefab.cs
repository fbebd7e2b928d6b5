/*
 * Serializable pair linking a bird type to a prefab, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class TreeAmbientSoundBirdTypePrefab {

    public TreeAmbientSoundBirdType birdType;
    public GameObject prefab;
}
