/*
 * Per-tree-type spawn settings read by TreeGeneratorArea: prefab, count range, spacing radius and
 * clearance.
 */
using System;
using UnityEngine;

[Serializable]
public class TreeGeneratorContainer {
    public GameObject prefab;
    public IntRange count;
    public float radius;
    public float minDistanceFromOtherTree;
}
