/*
 * Connects the journal, inventory and skills quick menu buttons to their screens. In a mission, a
 * click goes to the matching PlayerController toggle. Elsewhere it only opens the overworld screen
 * when closed, so a second click does not close it. HandleHoverTogglers resets every hover toggler
 * and keeps them active only while an overlay screen is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuickMenuController : MonoBehaviour
{
	public GameObject screenGo;
	public QuickMenuButton journalMenuButton;
	public QuickMenuButton inventoryMenuButton;
	public QuickMenuButton skillsMenuButton;

	public GameObject hoverTogglers;

	/// <summary>
	/// Hiding also deactivates every helper label. Otherwise a label left active would still be
	/// showing when the screen reappears.
	/// </summary>
	public void Show(bool state)
	{
		screenGo.SetActive (state);

		if (state == false)
		{
			journalMenuButton.HideHelperText ();
			inventoryMenuButton.HideHelperText ();
			skillsMenuButton.HideHelperText ();
		}
	}

	private void Awake()
	{
		journalMenuButton.OnClicked += OnJournalMenuButtonClicked;
		inventoryMenuButton.OnClicked += OnInventoryMenuButtonClicked;
		skillsMenuButton.OnClicked += OnSkillsMenuButtonClicked;
	}

	private void OnJournalMenuButtonClicked(QuickMenuButton.QuickMenuButtonType buttonType)
	{
		if (MainMenuController.IsInMission())
		{
			Singleton<PlayerController>.instance.ToggleJournalFromQuickMenuButtons ();
		}
		else if (!Singleton<OverworldJournalController>.instance.IsShowing())
		{
			Singleton<OverworldJournalController>.instance.Toggle();
		}
	}

	private void OnInventoryMenuButtonClicked(QuickMenuButton.QuickMenuButtonType buttonType)
	{
		if (MainMenuController.IsInMission())
		{
			Singleton<PlayerController>.instance.ToggleInventoryFromQuickMenuButtons ();
		}
		else if (!Singleton<OverworldInventoryController>.instance.screenGo.activeSelf)
		{
			Singleton<OverworldInventoryController>.instance.Toggle();
		}
	}

	private void OnSkillsMenuButtonClicked(QuickMenuButton.QuickMenuButtonType buttonType)
	{
		if (MainMenuController.IsInMission())
		{
			Singleton<PlayerController>.instance.ToggleSkillsFromQuickMenuButtons ();
		}
		else if (!Singleton<MainMenuController>.instance.skillUpgradeTable.screenGo.activeSelf)
		{
			// The flag is true only in the safehouse. IsInMission is always false in this branch,
			// so that part of the test never changes the result.
			Singleton<MainMenuController>.instance.skillUpgradeTable.Toggle (Singleton<MainMenuController>.instance.currentMainMenuLocation == MainMenuLocationType.Safehouse && !MainMenuController.IsInMission());
		}
	}
		
	public void HandleHoverTogglers(bool didShowMenu)
	{
		foreach (var item in hoverTogglers.GetComponentsInChildren<QuickMenuHoverToggler>(true))
		{
			item.Reset ();
		}

		if (Singleton<OverworldJournalController>.instance.IsShowing() || Singleton<MainMenuController>.instance.skillUpgradeTable.screenGo.activeSelf
			|| Singleton<OverworldInventoryController>.instance.screenGo.activeSelf || Singleton<SafeHouseController>.instance.IsShowingInventory())
		{
			hoverTogglers.SetActive (true);
		}
		else
		{
			hoverTogglers.SetActive (false);

			if (!didShowMenu)
			{
				// The coroutine runs on the SoundController singleton, so deactivating this object
				// does not stop it. It is stored in QuickMenuHoverToggler's static field, where
				// other code can reach it.
				QuickMenuHoverToggler.showCoroutine = Singleton<SoundController>.instance.StartCoroutine (ShowQuickMenuIconsCo ());
			}
		}
	}

	private IEnumerator ShowQuickMenuIconsCo()
	{
		yield return new WaitForSeconds (0.15f);

		screenGo.GetComponent<CanvasGroup> ().alpha = 1;
	}

	/// <summary>
	/// Closes at most one screen per call, checked in the order journal, skill table, inventory.
	/// </summary>
	public void CloseAnyOpenQuickMenus()
	{
		if (Singleton<OverworldJournalController>.instance.IsShowing ())
		{
			Singleton<OverworldJournalController>.instance.Show (false);
		}
		else if (Singleton<MainMenuController>.instance.skillUpgradeTable.IsShowing ())
		{
			Singleton<MainMenuController>.instance.skillUpgradeTable.Show (false, Singleton<MainMenuController>.instance.currentMainMenuLocation == MainMenuLocationType.Safehouse && !MainMenuController.IsInMission());
		}
		else if (Singleton<OverworldInventoryController>.instance.IsShowing ())
		{
			Singleton<OverworldInventoryController>.instance.Show (false);
		}
	}
}
