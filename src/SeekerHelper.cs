/*
 * ORs 8 into the sibling Seeker's traversableTags bitmask at start, keeping its other bits.
 */
using UnityEngine;

public class SeekerHelper : MonoBehaviour {

	void Start () {
        Seeker seeker = GetComponent<Seeker>();
        seeker.traversableTags |= 8;
	}
}
