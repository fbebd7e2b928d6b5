/*
 * Keeps the serialized list of dial stops (index, label, item stats) and passes it to the linked
 * ElectricalBoxDial in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ElectricalBoxDialItemStats
{
	public int index;
	public string displayText;
	public ItemStats itemStats;
}

public class ElectricalBoxDialController : MonoBehaviour 
{
	public List<ElectricalBoxDialItemStats> dialItemStats;
	public ElectricalBoxDial electricalBoxDial;

	private void Awake() 
	{
		this.electricalBoxDial.AddItemStats(this.dialItemStats);
	}
}
