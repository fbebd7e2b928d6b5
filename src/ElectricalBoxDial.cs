/*
 * A UI dial that follows the pointer while held and snaps to a 45-degree step on release, then
 * reports the stats registered for that step. Dragging starts only when the
 * ElectricalBoxController singleton reports a compatible trap. While dragging, Update turns the
 * image toward the mouse and plays a turn sound on large angle changes. OnPointerUp snaps the
 * angle, moves the straight-down step to a neighbour, and raises OnValueSelected with the entry
 * whose index matches the final step. AddItemStats must have registered an entry for every step
 * that can be reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ElectricalBoxDial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Image dialImage;
	public MyAudioEventData clickEvent;
	public MyAudioEventData turnEvent;
	public float dialTurnClickSoundRate = 5;

	private bool mouseDown;
	private float lastDialZRotation;

	private Vector3 dialStartEulerAngles;

	public delegate void OnValueSelectedEvent(ElectricalBoxDialItemStats dialItemStats);
	public OnValueSelectedEvent OnValueSelected = new OnValueSelectedEvent(a => { });
	private Dictionary<int, ElectricalBoxDialItemStats> dialItemStatsIndex = new Dictionary<int, ElectricalBoxDialItemStats>();

	public void AddItemStats(List<ElectricalBoxDialItemStats> dialItemStats)
	{
		foreach (var item in dialItemStats)
		{
			// Dictionary.Add throws if two entries share the same index.
			this.dialItemStatsIndex.Add(item.index, item);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(mouseDown)
		{
			MyEventController.PlayAudioEvent(this.clickEvent);
			this.mouseDown = false;

			Vector3 eulerAngles = this.dialImage.transform.localEulerAngles;
			// Turns the angle into a step count, e.g. z = 100 gives 100 / 45 = 2.22, which rounds
			// to 2 and snaps to 90 degrees.
			int calculatedResult = Mathf.RoundToInt(eulerAngles.z / 45);
			this.dialImage.transform.localEulerAngles = new Vector3(this.dialImage.transform.localEulerAngles.x, this.dialImage.transform.localEulerAngles.y, calculatedResult * 45);

			// Step 4 is 180 degrees, reached from about 157.5 to 202.5, and is never kept. For
			// example, a release at 170 goes to 135 (index 3) and a release at 190 goes to 225
			// (index 5).
			if(calculatedResult == 4)
			{
				Vector3 value = eulerAngles;
				if(value.z < 180)
				{
					this.dialImage.transform.localEulerAngles = new Vector3(this.dialImage.transform.localEulerAngles.x, this.dialImage.transform.localEulerAngles.y, 135);
				}
				else
				{
					this.dialImage.transform.localEulerAngles = new Vector3(this.dialImage.transform.localEulerAngles.x, this.dialImage.transform.localEulerAngles.y, 225);
				}
			}

			float rotationValue = this.dialImage.transform.localEulerAngles.z;
			{
				int index = Mathf.RoundToInt(rotationValue / 45);
				// The index comes from the angle read back after snapping. If no entry was
				// registered for that index, the dictionary lookup throws.
				OnValueSelected(this.dialItemStatsIndex[index]);
			}
		}
	}
	public void OnPointerDown(PointerEventData eventData)
	{
		if(Singleton<ElectricalBoxController>.instance.PlayerHasCompatibleTrap())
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
			// Keeps the image's forward axis and uses the vector to the mouse as its up direction,
			// so the dial's top points at the pointer.
			this.dialImage.transform.rotation = Quaternion.LookRotation(this.dialImage.transform.forward, diff);

			// Compares raw z values, so crossing the 0/360 boundary (e.g. 359 to 1, a difference
			// of 358) also counts as a large change and plays the sound.
			if(Mathf.Abs(this.dialImage.transform.localEulerAngles.z - this.lastDialZRotation) > this.dialTurnClickSoundRate)
			{
				MyEventController.PlayAudioEvent(this.turnEvent);
			}

			this.lastDialZRotation = this.dialImage.transform.localEulerAngles.z;
		}
	}

	private void Awake()
	{
		// Stores the scene's starting orientation for Reset to restore.
		this.dialStartEulerAngles = this.dialImage.transform.localEulerAngles;
	}
}
