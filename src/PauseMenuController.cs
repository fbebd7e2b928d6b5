/*
 * Shows and hides the pause menu, and sets Time.timeScale to 0 while it is open and to 1 when it
 * closes. During a mission it also saves the mouse cursor settings and restores them on close, and
 * turns player control off while the menu is open. Exiting asks for confirmation through the popup
 * controller that belongs to the current context. On Yes, the menu closes before leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour
{
    public Button resumeButton;
    public Button settingsButton;
    public Button exitToMainMenuButton;

    public bool IsShowing()
    {
        // activeInHierarchy is false whenever a parent is inactive, even if this object itself is
        // active. Toggle uses the same test.
        return gameObject.activeInHierarchy;
    }

    public void Toggle()
    {
        Show(!gameObject.activeInHierarchy);
    }

    public void Show(bool state)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
        gameObject.SetActive(state);
        // Closing always sets timeScale to 1, not to any value it had before pausing.
        Time.timeScale = state ? 0 : 1;
        if (!MainMenuController.IsInMission())
        {
            exitToMainMenuButton.transform.FindChild("Text").GetComponent<Text>().text = "EXIT TO MAIN MENU";
            // Listeners are removed before one is added, so repeated Show calls do not pile up
            // handlers, including the one added in Awake.
            exitToMainMenuButton.onClick.RemoveAllListeners();
            exitToMainMenuButton.onClick.AddListener(OnExitToMainMenuClicked);
        }
        else
        {
            if (state)
            {
                // The settings are saved before the icon changes, so RevertMouseSettings on close
                // restores the cursor as it was before the pause.
                MouseCursors.SaveMouseSettings();
                MouseCursors.UpdateMouseIcon(CursorType.Generic);
                Cursor.visible = true;
            }
            else
            {
                MouseCursors.RevertMouseSettings();
            }

            // Player control is off while the menu is shown and back on when it closes.
            Singleton<PlayerController>.instance.CanControl(!state, true);
            exitToMainMenuButton.transform.FindChild("Text").GetComponent<Text>().text = "EXIT TO MAIN MENU";
            exitToMainMenuButton.onClick.RemoveAllListeners();
            exitToMainMenuButton.onClick.AddListener(OnExitToMainMenuClicked);
        }
    }

    private void OnResumeButtonClicked()
    {
        Toggle();
    }

    private void OnSettingsButtonClicked()
    {
        // The settings window is opened through MainMenuController outside a mission and through
        // UIController inside one.
        if (!MainMenuController.IsInMission())
            Singleton<MainMenuController>.instance.popupController.settingsController.Show();
        else
            Singleton<UIController>.instance.popupController.settingsController.Show();
    }

    private void OnExitToMainMenuClicked()
    {
        var list = new List<PopupWindowAction>();
        var popupWindowAction = new PopupWindowAction("Yes");
        // Toggle runs first and closes the menu, which sets timeScale back to 1. IsInMission is
        // read once, so both branches below agree on the context.
        popupWindowAction.action = delegate
        {
            Toggle();
            var isInMission = MainMenuController.IsInMission();
            if (isInMission)
            {
                Singleton<PlayerController>.instance.ExitToMainMenu();
                MouseCursors.UpdateMouseIcon(CursorType.Generic);
            }

            Singleton<MainMenuController>.instance.ExitCurrentGameSlot(isInMission);
        };
        list.Add(popupWindowAction);
        // removeDefaultNoOption is not passed, so PopupController adds a No button before Yes.
        if (MainMenuController.IsInMission())
            Singleton<UIController>.instance.popupController.Show("Are you sure?",
                "Do you really want to exit to the main menu? (any progress since the mission start will be lost)", list);
        else
            Singleton<MainMenuController>.instance.popupController.Show("Are you sure?",
                "Do you really want to exit to the main menu?", list);
    }

    private void Awake()
    {
        resumeButton.onClick.AddListener(OnResumeButtonClicked);
        settingsButton.onClick.AddListener(OnSettingsButtonClicked);
        exitToMainMenuButton.onClick.AddListener(OnExitToMainMenuClicked);
    }
}
