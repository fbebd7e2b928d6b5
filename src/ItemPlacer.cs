/*
 * Marks a snap transform and the item stats allowed to snap to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPlacer : MonoBehaviour
{
	public Transform positionSnap;
	public List<ItemStats> itemStats;
}
