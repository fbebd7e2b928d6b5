/*
 * Singleton that shows and hides the journal panel in the overworld. It tracks the open state in
 * its own flag rather than reading the panel's objects, and it fires OnOpened on each open.
 */
using UnityEngine;

public class OverworldJournalController : Singleton<OverworldJournalController> {

    public delegate void OnOpenedEvent();
    /// <summary>
    /// Starts as an empty lambda, so it can be invoked without a null check even when nothing has
    /// subscribed.
    /// </summary>
    public OnOpenedEvent OnOpened = () => {};

    public JournalUIPanel journalUIPanel;
    bool isShowing;

    public void Toggle() {
        Show(!isShowing);
    }

    public void Show(bool state) {
        // show
        if(state){
            Singleton<MainMenuController>.instance.quickMenuController.CloseAnyOpenQuickMenus();
            journalUIPanel.Show();

            OnOpened();

        }
        // or hide
        else{
            journalUIPanel.Hide();
        }

        // do the actual action
        isShowing = state;

        // hover togglers
        Singleton<MainMenuController>.instance.quickMenuController.HandleHoverTogglers(state);
    }

    public bool IsShowing() {
        return isShowing;
    }

    protected override void Awake(){
        base.Awake();
        journalUIPanel.InitializeForOverworld();
    }

}
