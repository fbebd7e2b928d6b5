/*
 * A radio-style group of switch buttons. A click counts only when the player holds a trap
 * compatible with the ElectricalBoxController. It then plays a click, shows the off sprite on
 * every button and the on sprite on the clicked one, and raises OnValueSelected with the item
 * stats at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ElectricalBoxSwitches : MonoBehaviour 
{
	public List<ItemStats> switchItemStats;
	public List<Button> switches;
	public MyAudioEventData clickEvent;
	public delegate void OnValueSelectedEvent(ItemStats itemStats);
	public OnValueSelectedEvent OnValueSelected = new OnValueSelectedEvent(a => { });

	public Sprite switchOnSprite;
	public Sprite switchOffSprite;

	/// <summary>
	/// Only changes sprites and raises no event.
	/// </summary>
	public void Reset()
	{
		this.switches.ForEach(x => 
		{
			x.GetComponent<Image>().sprite = this.switchOffSprite;
		});
	}
		
	private void Awake()
	{
		for(int i = 0; i < this.switches.Count; ++i)
		{
			// Copies the index so each listener captures its own value instead of the shared loop
			// variable.
			int localI = i;
			this.switches[i].onClick.AddListener(() => { this.OnSwitchClicked(localI); });
		}
	}

	private void OnSwitchClicked(int switchIndex)
	{
		if(Singleton<ElectricalBoxController>.instance.PlayerHasCompatibleTrap())
		{
			MyEventController.PlayAudioEvent(this.clickEvent, Vector3.zero);
			this.switches.ForEach(x => 
			{
				x.GetComponent<Image>().sprite = this.switchOffSprite;
			});
			this.switches[switchIndex].GetComponent<Image>().sprite = this.switchOnSprite;
			// switchItemStats must have an entry at every switch index.
			OnValueSelected(this.switchItemStats[switchIndex]);
		}
	}
}
