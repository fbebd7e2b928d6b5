/*
 * Component with no data or behaviour beyond an empty public constructor.
 */
using UnityEngine;

public class ForceSelectProceduralRoom : MonoBehaviour
{
    public ForceSelectProceduralRoom() { }
}
