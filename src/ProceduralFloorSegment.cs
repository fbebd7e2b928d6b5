/*
 * An empty marker component placed on floor segment objects.
 */
using UnityEngine;

public class ProceduralFloorSegment : MonoBehaviour {

}
