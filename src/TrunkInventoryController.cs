/*
 * Controls the trunk object: doors, lights, the jammer animation and combat interaction. Start
 * adds an InteractableCombatObject and subscribes to its action, select and unselect events. It
 * also starts a coroutine that shows the retreat cursor while the player is in combat. In combat,
 * acting on the trunk triggers the trunk panel's retreat button, but only within the interaction
 * distance and with a gun that is not reloading and can fire.
 */
using System.Collections;
using UnityEngine;

public class TrunkInventoryController : Singleton<TrunkInventoryController>
{
	public TransformObject sideDoor;
	public TransformFade frontDriverDoor;
	public GameObject jammer;
	public GameObject lightsGo;
	public GameObject rFrontWheel;
	public GameObject lFrontWheel;

	public void OpenSideDoor()
	{
		sideDoor.Animate(true);
	}

	public void CloseSideDoor()
	{
		sideDoor.Animate(false);
	}

	public void OpenFrontDriverDoor()
	{
		OpenFrontDriverDoor(true);
	}

	public void CloseFrontDriverDoor()
	{
		OpenFrontDriverDoor(false);
	}

	/// <summary>
	/// Shared path for the parameterless door methods: true maps to FadeIn with false passed, and
	/// false maps to FadeOut.
	/// </summary>
	public void OpenFrontDriverDoor(bool state)
	{
		if (state)
		{
			frontDriverDoor.FadeIn(false);
		}
		else
		{
			frontDriverDoor.FadeOut();
		}
	}

	public void TurnLightsOn(bool state)
	{
		lightsGo.SetActive(state);
	}

	public void ToggleJammer(bool state)
	{
		if (state)
		{
			jammer.GetComponent<Animator>().SetInteger("State", 1);
		}
		else
		{
			jammer.GetComponent<Animator>().SetInteger("State", 0);
		}
	}

	/// <summary>
	/// Besides setting the animation, if the trunk inventory panel is showing, the inventory is
	/// toggled in PlayerAndTrunk mode.
	/// </summary>
	private void OnJammerActivated(bool state)
	{
		ToggleJammer(state);
		if (Singleton<UIController>.instance.IsShowingPanel(PanelEnum.TrunkInventory))
		{
			Singleton<PlayerController>.instance.ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
		}
	}

	private void Start()
	{
		InteractableCombatObject interactableCombatObject = gameObject.AddComponent<InteractableCombatObject>();
		// Highlighting starts off. OnSelected turns it on only when a retreat would be accepted.
		interactableCombatObject.ShouldHighlight(false);
		interactableCombatObject.OnCombatAction += OnCombatAction;
		interactableCombatObject.OnSelected += OnSelected;
		interactableCombatObject.OnUnselected += OnUnselected;
		StartCoroutine(UpdateHighlightIconCo());
	}

	/// <summary>
	/// Polls every 0.25 seconds until the coroutine is stopped. startCursorType is the cursor
	/// present when it began, and it is restored whenever the player is out of combat.
	/// </summary>
	private IEnumerator UpdateHighlightIconCo()
	{
		HighlightableObject highlightableObject = GetComponent<HighlightableObject>();
		CursorType startCursorType = highlightableObject.cursorType;
		CursorType retreatCursorType = CursorType.CombatRetreat;
		WaitForSeconds waitTime = new WaitForSeconds(0.25f);
		while (true)
		{
			highlightableObject.cursorType = (PlayerController.IsPlayerInCombat() ? retreatCursorType : startCursorType);
			yield return waitTime;
		}
	}

	/// <summary>
	/// Returns true only when the retreat fires. It returns false with no control, outside combat,
	/// while reloading, with no round to fire, or when too far away, which also shows a message.
	/// </summary>
	public bool OnCombatAction()
	{
		if (!Singleton<PlayerController>.instance.CanControl() || !PlayerController.IsPlayerInCombat())
		{
			return false;
		}
		if (!Singleton<PlayerController>.instance.GetEquippedGun().IsReloading() && Singleton<PlayerController>.instance.GetEquippedGun().CanFireRound())
		{
			// Distance is measured to the nearest point of this object's collider bounds, not to
			// its centre, so standing beside any part of the box counts.
			if (Vector3.Distance(Singleton<PlayerController>.instance.transform.position, gameObject.GetCollider().bounds.ClosestPoint(Singleton<PlayerController>.instance.transform.position)) < Singleton<GameSettings>.instance.CarInventoryInteractionDistance)
			{
				Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().ClickedRetreatButton(true);
				return true;
			}
			Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to retreat"));
			return false;
		}
		return false;
	}

	public void OnSelected()
	{
		if (!Singleton<PlayerController>.instance.CanControl() || !PlayerController.IsPlayerInCombat())
		{
			return;
		}
		// Repeats OnCombatAction's gun checks but not its distance check.
		if (!Singleton<PlayerController>.instance.GetEquippedGun().IsReloading() && Singleton<PlayerController>.instance.GetEquippedGun().CanFireRound())
		{
			MouseCursors.UpdateMouseIcon(CursorType.CombatRetreat);
			GetComponent<HighlightableObject>().ShowHighlight(true);
		}
		else
		{
			return;
		}
	}

	public void OnUnselected()
	{
		// Resets to the Combat cursor even when OnSelected returned without changing anything.
		MouseCursors.UpdateMouseIcon(CursorType.Combat);
		GetComponent<HighlightableObject>().ShowHighlight(false);
	}
}
