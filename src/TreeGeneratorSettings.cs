/*
 * Flags read from a parent by TreeGeneratorArea to skip subtraction previews and to strip
 * colliders or bird spawners from spawned trees.
 */
using UnityEngine;

public class TreeGeneratorSettings : MonoBehaviour {
    [Tooltip("This is to turn off the visualization as it chomps performance on my potato!")]
    public bool visualiseSubtraction;
    [Tooltip("This removes all colliders from the trees that spawn")]
    public bool removeColliders;
    [Tooltip("This says not to spawn birds on them")]
    public bool dontSpawnBirds;
}
