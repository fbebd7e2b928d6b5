/*
 * Holds two inspector flags for this object; it has no behaviour of its own.
 */
using UnityEngine;

public class PotentialClue : MonoBehaviour
{
    public bool CantBeThermalClue;
    public bool CantBePathologic;

    void Start()
    {
    }
}
