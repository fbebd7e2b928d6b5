/*
 * A UI dial for the gas box that follows the pointer while held and, on release, snaps to
 * whichever configured stop angle is nearest. It then raises OnValueSelected with that stop.
 * Dragging starts only when GasBoxController reports a compatible trap. Each stop also writes its
 * label into a Text during setup. AddItemStats must supply at least one stop before the first
 * release.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[System.Serializable]
public class GasBoxDialItemStats
{
	public float targetAngle;
	public string displayText;
	public ItemStats itemStats;
	public Text targetText;

	public void Setup()
	{
		// Shows this stop's label on its assigned Text.
		this.targetText.text = this.displayText;
	}
}

public class GasBoxDial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Image dialImage;
	public MyAudioEventData clickEvent;
	public MyAudioEventData turnEvent;
	public float dialTurnClickSoundRate = 5;

	private bool mouseDown;
	private float lastDialZRotation;

	public delegate void OnValueSelectedEvent(GasBoxDialItemStats dialItemStats);
	public OnValueSelectedEvent OnValueSelected = new OnValueSelectedEvent(a => { });
	private List<GasBoxDialItemStats> dialItemStats = new List<GasBoxDialItemStats>();

	private Vector3 dialStartEulerAngles;

	public void AddItemStats(List<GasBoxDialItemStats> dialItemStats)
	{
		// Copies the list, so later changes to the caller's list don't change the stops.
		this.dialItemStats = new List<GasBoxDialItemStats>(dialItemStats);
		dialItemStats.ForEach(x => x.Setup());
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(mouseDown)
		{
			this.mouseDown = false;
			MyEventController.PlayAudioEvent(this.clickEvent);

			float zRotation = this.dialImage.transform.localEulerAngles.z;
			// Shifts a negative angle up by 360 so it lies in the same 0 to 360 range as the
			// stops.
			float dialAngle = zRotation < 0 ? zRotation + 360 : zRotation;
			float bestAngle = Mathf.Infinity;
			// The first stop is the starting best, so an empty list throws here.
			var bestItemStats = this.dialItemStats[0];
			float calculatedAngle = 0;
			foreach(var itemStats in this.dialItemStats)
			{
				// Shortest difference with wrap-around, e.g. a stop at 350 is 20 away from a dial
				// at 10.
				calculatedAngle = Mathf.Abs(Mathf.DeltaAngle(itemStats.targetAngle, dialAngle));
				// The strict comparison means a tie keeps the earlier stop. For example, with
				// stops at 0, 90, 180 and 270 and the dial at 50, the differences are 50, 40, 130
				// and 140, so 90 wins.
				if(calculatedAngle < bestAngle)
				{
					bestAngle = calculatedAngle;
					bestItemStats = itemStats;
				}
			}

			// Sets z to the exact target angle of the chosen stop.
			this.dialImage.transform.localEulerAngles = new Vector3(this.dialImage.transform.localEulerAngles.x, this.dialImage.transform.localEulerAngles.y, bestItemStats.targetAngle);
			OnValueSelected(bestItemStats);
		}
	}
	public void OnPointerDown(PointerEventData eventData)
	{
		if(Singleton<GasBoxController>.instance.PlayerHasCompatibleTrap())
		{
			this.mouseDown = true;
		}
	}

	public void Reset()
	{
		this.dialImage.transform.localEulerAngles = this.dialStartEulerAngles;
	}

	private void Update()
	{
		if(this.mouseDown)
		{
			Vector2 diff = (Vector2)Input.mousePosition - (Vector2)this.dialImage.transform.position;
			this.dialImage.transform.rotation = Quaternion.LookRotation(this.dialImage.transform.forward, diff);

			// Raw z values are compared, so wrapping past 0/360 also plays the turn sound.
			if(Mathf.Abs(this.dialImage.transform.localEulerAngles.z - this.lastDialZRotation) > this.dialTurnClickSoundRate)
			{
				MyEventController.PlayAudioEvent(this.turnEvent);
			}

			this.lastDialZRotation = this.dialImage.transform.localEulerAngles.z;
		}
	}

	private void Awake()
	{
		// Stores the starting orientation for Reset.
		this.dialStartEulerAngles = this.dialImage.transform.localEulerAngles;
	}
}
