/*
 * Drives the developer overlay. A static table of hotkey letters and their descriptions is joined
 * into two newline-separated texts, and the panel fills those texts, shows the current time scale
 * and can point an on-screen locator at an enemy. The overlay starts hidden, and F9 toggles it
 * only in the editor or when the saved player data has cheat mode enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevHotkeyDescriptions {

    /// <summary>
    /// The two arrays pair up by index, so an entry added to one needs its partner at the same
    /// position in the other.
    /// </summary>
    static string[] hotkeys = { "C", "X", "-/+", "0", "T", "P", "B", "O", "L", "P", "H" };
    static string[] descriptions = { "God Mode", "Clue Cheat mode", "Slow/Speed Time", "Pause", "Take Damage", "Collect Clue", "Summon Boss",
        "Collect Emf Clue", "Collect Blacklight Clue", "(Tutorial 1 only) Collect Clue/Clear house", "(Tutorial 1 only) Complete whole tutorial" };

    /// <summary>
    /// Each key is followed by "\n", so the keys C, X and -/+ give "C\nX\n-/+\n", ending in a
    /// newline.
    /// </summary>
    public static string GetKotkeysString() {
        string str = string.Empty;

        foreach (string item in hotkeys) {
            str += item;
            str += "\n";
        }

        return str;
    }

    public static string GetDescriptionsString() {
        string str = string.Empty;

        foreach (string item in descriptions) {
            str += item;
            str += "\n";
        }

        return str;
    }

}

public class DevUIPanel : UIPanel {

    GameObject enemyLocatorGo;
    Text timeScaleText;
    GameObject devGuiGo;

    public bool IsShowingDevUI() {
        return devGuiGo.gameObject.activeSelf;
    }

    void Start() {
        enemyLocatorGo = Singleton<UIController>.instance.GetElement<UIElement>(DevElementEnum.GameObject.EnemyLocator).gameObject;
        timeScaleText = Singleton<UIController>.instance.GetElement<UIElement>(DevElementEnum.Text.Timescale).GetComponent<Text>();
        devGuiGo = Singleton<UIController>.instance.GetElement<UIElement>(DevElementEnum.GameObject.DevGUI).gameObject;

        devGuiGo.gameObject.SetActive(false);

        Singleton<UIController>.instance.GetElement<UITextElement>(DevElementEnum.Text.Hotkeys).SetText(DevHotkeyDescriptions.GetKotkeysString());
        Singleton<UIController>.instance.GetElement<UITextElement>(DevElementEnum.Text.Descriptions).SetText(DevHotkeyDescriptions.GetDescriptionsString());

        UpdateTimeScale();
    }

    void Update() {
        // Checked every frame, so enabling cheat mode in the player data takes effect without a
        // restart.
        if (Application.isEditor || Singleton<GameDataController>.instance.gameData.playerData.cheatModeEnabled) {
            // INPUT
            // dev GUI
            if(Input.GetKeyDown(KeyCode.F9)) {
                devGuiGo.gameObject.SetActive(!devGuiGo.activeSelf);
            }
        }
    }

    /// <summary>
    /// Public so that code changing Time.timeScale can refresh the label; a scale of 0.5 shows
    /// "Time Scale: 0.5x".
    /// </summary>
    public void UpdateTimeScale() {
        timeScaleText.text = string.Format("Time Scale: {0}x", Time.timeScale);
    }

    public void SetEnemyFollower(Transform trans) {
        enemyLocatorGo.GetComponent<TranslateFollowUI>().targetTransform = trans;
    }

    public void ShowEnemyFollower(bool state) {
        enemyLocatorGo.SetActive(state);
    }

}
