/*
 * Passes its serialized stop list to the linked GasBoxDial in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class GasBoxDialController : MonoBehaviour 
{
	public List<GasBoxDialItemStats> dialItemStats;
	public GasBoxDial gasBoxDial;

	private void Awake() 
	{
		this.gasBoxDial.AddItemStats(this.dialItemStats);
	}
}
