/*
 * Holds a door, left and right snap points and a list of item stats, with no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorItemPlacer : MonoBehaviour
{
	public DoorObject doorObject;
	public Transform leftPositionSnap;
	public Transform rightPositionSnap;
	public List<ItemStats> itemStats;
}
