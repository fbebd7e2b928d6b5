/*
 * Singleton that opens and closes the overworld inventory screen, keeping its safehouse item list,
 * show and hide sounds and the quick menu hover togglers in step with it. Opening first closes any
 * open quick menu.
 */
using UnityEngine;

public class OverworldInventoryController : Singleton<OverworldInventoryController> {

    public GameObject screenGo;
    public SafeHousePlayerItems safehousePlayerItems;
    public MyAudioEventData showAudio, hideAudio;

    public void RegisterDataCallbacks(){
        safehousePlayerItems.RegisterDataCallbacks();
    }

    public void Toggle() {

        // Toggle is ignored while in the safehouse if the safehouse is already showing its own
        // inventory, so the two views do not open together.
        if (Singleton<MainMenuController>.instance.currentMainMenuLocation == MainMenuLocationType.Safehouse && Singleton<SafeHouseController>.instance.IsShowingInventory()) return;

        Show(!screenGo.activeSelf);
    }

    public void Show(bool state) {

        // show
        if(state){
            Singleton<MainMenuController>.instance.quickMenuController.CloseAnyOpenQuickMenus();
            if(showAudio)MyEventController.PlayAudioEvent(showAudio);

            safehousePlayerItems.Show(true, false);
        }
        // or hide
        else {
            if(hideAudio)MyEventController.PlayAudioEvent(hideAudio);
            safehousePlayerItems.Show(false, false);
        }

        // do the actual action
        screenGo.SetActive(state);

        // hover togglers
        Singleton<MainMenuController>.instance.quickMenuController.HandleHoverTogglers(state);
    }

    public bool IsShowing() {
        // The open state is read from screenGo itself, so Toggle flips whatever state the screen
        // actually has.
        return screenGo.activeSelf;
    }

}
