/*
 * Turns a shelf's switches into a single-choice control that reports the clicked switch's item
 * stats through OnValueSelected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorageBoxSwitches : MonoBehaviour {
    public delegate void OnValueSelectedEvent(ItemStats itemStats);

    public OnValueSelectedEvent OnValueSelected = delegate { };

    public List<StorageBoxSwitch> switches;

    public void Reset() {
        switches.ForEach(x => x.Select(false));
    }

    private void Awake() {
        for (var i = 0; i < switches.Count; i++) {
            // Copies the index so each listener captures its own value rather than the shared loop
            // variable.
            var localI = i;
            var button = switches[i].GetComponent<Button>();
            button.onClick.AddListener(() => OnSwitchClicked(localI));
        }
    }

    private void OnSwitchClicked(int switchIndex) {
        // Clicks do nothing without a compatible held trap; otherwise every switch is cleared and
        // only the clicked one is selected.
        if (Singleton<StorageBoxController>.instance.PlayerHasCompatibleTrap()) {
            switches.ForEach(x => x.Select(false));
            switches[switchIndex].Select(true);
            OnValueSelected(switches[switchIndex].itemStats);
        }
    }
}
