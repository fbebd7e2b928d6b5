/*
 * A group of switch buttons that show their state by rotation. When the player has a trap
 * compatible with GasBoxController, a click plays a sound, sets every switch to 0 degrees and the
 * clicked one to 180. It then raises OnValueSelected with the item stats at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GasBoxSwitches : MonoBehaviour 
{
	public List<ItemStats> switchItemStats;
	public List<Button> switches;
	public MyAudioEventData clickEvent;
	public delegate void OnValueSelectedEvent(ItemStats itemStats);
	public OnValueSelectedEvent OnValueSelected = new OnValueSelectedEvent(a => { });

	private void Awake()
	{
		for(int i = 0; i < this.switches.Count; ++i)
		{
			// Copies the index so each listener captures its own value.
			int localI = i;
			this.switches[i].onClick.AddListener(() => { this.OnSwitchClicked(localI); });
		}
	}

	private void OnSwitchClicked(int switchIndex)
	{
		if(Singleton<GasBoxController>.instance.PlayerHasCompatibleTrap())
		{
			MyEventController.PlayAudioEvent(this.clickEvent, Vector3.zero);
			this.switches.ForEach(x => 
			{
				x.transform.localEulerAngles = Vector3.zero;
			});
			this.switches[switchIndex].transform.localEulerAngles = new Vector3(0, 0, 180);
			// switchItemStats must line up with switches by index.
			OnValueSelected(this.switchItemStats[switchIndex]);
		}
	}
}
