/*
 * Shows tutorial prompts in response to gameplay events and records how often each one has been
 * completed. TutorialPromptController subscribes to game events and maps each to a
 * TutorialConditionType. While no other prompt is showing, it picks the lowest-displayOrder
 * displayer for that condition whose saved shownCount is still below its showCount. The chosen
 * TutorialDisplayer enables its UI and may pause or slow time; on hide it restores time and
 * reports back through SetTutorialComplete, which clears the showing flag, bumps the count in
 * TutorialData and saves it. Progress is stored in the persistent data folder as a JSON string of
 * TutorialData written with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Saved tutorial progress: one TutorialStatus per displayOrder that has been completed at least
/// once.
/// </summary>
[Serializable]
public class TutorialData {
    public List<TutorialStatus> tutorialStatuses;

    public TutorialData() {
        tutorialStatuses = new List<TutorialStatus>();
    }

    /// <summary>
    /// A first completion adds a status with shownCount 1 and each later one increments it, so
    /// three completions leave shownCount at 3.
    /// </summary>
    public void SetTutorialComplete(TutorialDisplayer tutorialDisplayer) {
        if (!tutorialStatuses.Exists(x => x.displayOrder == tutorialDisplayer.displayOrder)) {
            var status = new TutorialStatus();
            status.displayOrder = tutorialDisplayer.displayOrder;
            status.shownCount = 1;

            tutorialStatuses.Add(status);
        } else {
            var existingStatus = tutorialStatuses.First(x => x.displayOrder == tutorialDisplayer.displayOrder);
            existingStatus.shownCount++;
        }
    }
}

[Serializable]
public class TutorialStatus {
    /// <summary>
    /// Matches TutorialDisplayer.displayOrder, so displayers that share a displayOrder also share
    /// one count.
    /// </summary>
    public int displayOrder;
    public int shownCount;
}

[Serializable]
public class TutorialCondition {
    public TutorialConditionType conditionType;
    public TutorialHideConditionType hideConditionType;
}

[Serializable]
public class TutorialDisplayer {
    public int displayOrder;
    /// <summary>
    /// Number of completions after which this prompt is no longer offered; it is compared against
    /// TutorialStatus.shownCount.
    /// </summary>
    public int showCount;
    public bool pauseUntilAction;
    public bool slowMoUntilAction;
    /// <summary>
    /// Time.timeScale used while a slow-motion prompt is up; HideTutorial sets it back to 1.
    /// </summary>
    public float slowMoMulti;
    public MyAudioEventData slowMoAudio;

    public TutorialCondition tutorialCondition;
    public GameObject objectToEnable;
    [Multiline]
    public string message;
    public Text messageText;
    public Button okayButton;
    public Button closeButton;

    // This is used in the case where the message takes in as a parameter the key code that the user has bound.
    public List<KeyBindingType> keyBindingsToHide;

    /// <summary>
    /// Marks this displayer as current first, because the key handling in Update and the trap,
    /// skill and ghast handlers all act on the current displayer.
    /// </summary>
    public void ShowTutorial() {
        TutorialPromptController.instance.SetCurrentTutorial(this);
        TutorialPromptController.instance.canvasGo.SetActive(true);
        objectToEnable.SetActive(true);

        if (message.Length > 0 && messageText != null) {
            // Key names are added in keyBindingsToHide order and fill the message's {0}, {1}
            // placeholders. With an empty list, string.Format throws if the message contains any
            // placeholder.
            var formatParameters = new List<string>();
            if (keyBindingsToHide.Count > 0) {
                foreach (var keyBinding in keyBindingsToHide) {
                    formatParameters.Add(LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding(keyBinding)
                        .ToPrettyString());
                }
            }

            messageText.text = string.Format(message, formatParameters.ToArray());
        }

        if (okayButton != null) {
            // Removing before adding keeps a single listener when the same displayer is shown
            // again; both buttons hide the prompt.
            okayButton.onClick.RemoveListener(OnOkayButtonClicked);
            okayButton.onClick.AddListener(OnOkayButtonClicked);
        }

        if (closeButton != null) {
            closeButton.onClick.RemoveListener(OnOkayButtonClicked);
            closeButton.onClick.AddListener(OnOkayButtonClicked);
        }

        // When both flags are set, pause takes priority over slow motion.
        if (pauseUntilAction) {
            Time.timeScale = 0f;
            PlayerController.instance.CanControl(false, true);
        } else if (slowMoUntilAction) {
            Time.timeScale = slowMoMulti;
            MyEventController.PlayAudioEvent(slowMoAudio);
        }

        if (tutorialCondition.hideConditionType != TutorialHideConditionType.None) {
            TutorialPromptController.instance.OnTutorialHideCondition(this);
        }
    }

    /// <summary>
    /// Reverses ShowTutorial's time and control changes: timeScale returns to 1 in either mode, but
    /// control is given back only for a paused prompt.
    /// </summary>
    public void HideTutorial() {
        if (tutorialCondition.conditionType == TutorialConditionType.EnemyMeleeAttackHappened) {
            // Applies InvulnerabilityEffect with 0.75 as the melee-dodge prompt closes.
            PlayerController.instance.ApplyEffect<InvulnerabilityEffect>(0.75f);
        }

        if (pauseUntilAction || slowMoUntilAction) {
            if (pauseUntilAction) {
                PlayerController.instance.CanControl(true, true);
            }

            Time.timeScale = 1f;
        }

        objectToEnable.SetActive(false);
        TutorialPromptController.instance.canvasGo.SetActive(false);
        TutorialPromptController.instance.SetTutorialComplete(this);
    }

    private void OnOkayButtonClicked() {
        HideTutorial();
    }
}

public class TutorialPromptController : Singleton<TutorialPromptController> {
    public GameObject canvasGo;
    public List<TutorialDisplayer> tutorials;

    /// <summary>
    /// File name appended to Application.persistentDataPath for every load, save and delete.
    /// </summary>
    private string savePath = "/tutorialData.dat";
    /// <summary>
    /// True from SetCurrentTutorial until SetTutorialComplete or a key press handled in Update.
    /// While it is true, no new prompt is chosen.
    /// </summary>
    private bool isShowingTutorial;

    // Only the current displayer being shown should pay attention to the canvas.
    private TutorialDisplayer currentTutorialDisplayer;
    private TutorialDisplayer jammedDoorTutorialDisplayer;

    public TutorialData tutorialData = new TutorialData();

    // The save file only ever holds a string; any other type is rejected.
    private sealed class StringOnlyBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            throw new SerializationException("Unexpected type in tutorial data: " + typeName);
        }
    }

    public void SetCurrentTutorial(TutorialDisplayer tutorialDisplayer) {
        this.isShowingTutorial = true;
        this.currentTutorialDisplayer = tutorialDisplayer;
    }

    // Loading/Saving stats related.
    private void CreateData() {
        var newData = new TutorialData();

        CreateDataDefaults(newData);

        tutorialData = newData;

        SaveData();
    }

    private void CreateDataDefaults(TutorialData newData) {
    }

    /// <summary>
    /// Reads the saved file if it exists; otherwise it writes a fresh, empty TutorialData so the
    /// file and memory agree.
    /// </summary>
    private void LoadData() {
        if (File.Exists(Application.persistentDataPath + savePath)) {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open);

            tutorialData = GetDataFromFile(bf, file);

            file.Close();
        } else {
            CreateData();
        }
    }

    private TutorialData GetData() {
        if (File.Exists(Application.persistentDataPath + savePath)) {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open);

            tutorialData = GetDataFromFile(bf, file);

            file.Close();
            return tutorialData;
        }

        return null;
    }

    /// <summary>
    /// Deleting and recreating the file empties tutorialStatuses, so every prompt becomes eligible
    /// again.
    /// </summary>
    public void ResetTutorialProgress() {
        if (File.Exists(Application.persistentDataPath + savePath)) {
            File.Delete(Application.persistentDataPath + savePath);
        }

        CreateData();
    }

    /// <summary>
    /// File.Create overwrites any earlier file. The data goes through JsonUtility first, so the
    /// binary stream holds a single string.
    /// </summary>
    private void SaveData() {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + savePath);

        var json = JsonUtility.ToJson(tutorialData);

        bf.Serialize(file, json);
        file.Close();
    }

    /// <summary>
    /// Reverses SaveData: the binder is set before Deserialize, then the result is cast to string
    /// and parsed back with JsonUtility.
    /// </summary>
    private TutorialData GetDataFromFile(BinaryFormatter bf, FileStream file) {
        bf.Binder = new StringOnlyBinder();
        var data = JsonUtility.FromJson<TutorialData>((string)bf.Deserialize(file));

        TutorialData newTutorialData = new TutorialData();
        newTutorialData = data;

        return newTutorialData;
    }

    /// <summary>
    /// Loads progress as the singleton wakes, so tutorialData is filled from disk or freshly
    /// created.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        LoadData();
    }

    /// <summary>
    /// Subscribes to static game events. Pair each call with UnregsiterDataCallbacks, which also
    /// drops the jammed-door handler that OnTutorialHideCondition may have added.
    /// </summary>
    public void RegisterDataCallbacks() {
        MyAttackMelee.OnAttackDodgeTiming += OnEnemyAttackMeleeDodgeTiming;
        GunItem.OnDryFire += OnDryFireGun;
        TrapItem.OnTrapPlaced += OnTrapPlaced;
        DoorObject.OnJammedDoorRattle += OnJammedDoorRattle;
        InventoryController.OnExtraGearEquipped += OnExtraGearEquipped;
        PlayerData.onPlayerLeveledUp += OnPlayerLeveledUp;
        PlayerData.onPlayerSkillUnlocked += OnPlayerSkillUnlocked;
        ScreenWarningController.OnGhastWarningMessage += OnPlaceGhastTrapMessage;
    }

    public void UnregsiterDataCallbacks() {
        MyAttackMelee.OnAttackDodgeTiming -= OnEnemyAttackMeleeDodgeTiming;
        GunItem.OnDryFire -= OnDryFireGun;
        TrapItem.OnTrapPlaced -= OnTrapPlaced;
        DoorObject.OnJammedDoorRattle -= OnJammedDoorRattle;
        InventoryController.OnExtraGearEquipped -= OnExtraGearEquipped;
        PlayerData.onPlayerLeveledUp -= OnPlayerLeveledUp;
        PlayerData.onPlayerSkillUnlocked -= OnPlayerSkillUnlocked;
        ScreenWarningController.OnGhastWarningMessage -= OnPlaceGhastTrapMessage;
        JammedDoorCollider.OnUnlockedJammedDoor -= OnUnlockedJammedDoor;
    }

    /// <summary>
    /// These are player-instance events, so they need a live PlayerController and must be removed
    /// with RemoveInGameDelegates on that same player.
    /// </summary>
    public void AssignInGameDelegates() {
        PlayerController.instance.OnPlayerDamage += OnPlayerTakeDamage;
        PlayerController.instance.GetInventory().OnItemEquipped += OnItemEquipped;
    }

    public void RemoveInGameDelegates() {
        PlayerController.instance.OnPlayerDamage -= OnPlayerTakeDamage;
        PlayerController.instance.GetInventory().OnItemEquipped -= OnItemEquipped;
    }

    /// <summary>
    /// Only prompts without an Okay button are closed here, by pressing one of the keys listed on
    /// them.
    /// </summary>
    private void Update() {
        if (LocalSettings.HasInstance() && !LocalSettings.instance.localSettingsData.tutorialsOn) {
            return;
        }

        if (isShowingTutorial && currentTutorialDisplayer.okayButton == null) {
            foreach (var key in currentTutorialDisplayer.keyBindingsToHide) {
                if (Input.GetKeyDown(LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding(key))) {
                    // The pressed action is performed here because a pauseUntilAction prompt may
                    // have taken control away from the player.
                    if (key == KeyBindingType.Dodge) {
                        PlayerController.instance.DoDodge();
                    } else if (key == KeyBindingType.Medkit) {
                        PlayerController.instance.UseMedkit();
                    } else if (key == KeyBindingType.Stimpack) {
                        PlayerController.instance.UseStimpack();
                    }

                    currentTutorialDisplayer.HideTutorial();
                    isShowingTutorial = false;
                }
            }

            // Runs every frame while such a prompt is up, so the trap prompt follows the trap
            // indicators.
            HandleActivateTrapsActive();
        }
    }

    /// <summary>
    /// Sorting by displayOrder makes the lowest eligible displayer win. For example, with showCount
    /// 2 a displayer is still returned at a saved shownCount of 1 and skipped at 2. Returns null
    /// while a prompt is showing.
    /// </summary>
    private TutorialDisplayer GetTutorialDisplayerToShow(TutorialConditionType conditionType) {
        if (!isShowingTutorial) {
            var orderedTutorials = tutorials.OrderBy(x => x.displayOrder).ToList();
            foreach (var displayer in orderedTutorials) {
                if (displayer.tutorialCondition.conditionType == conditionType) {
                    if (!tutorialData.tutorialStatuses.Exists(x => x.displayOrder == displayer.displayOrder) ||
                        tutorialData.tutorialStatuses.First(x => x.displayOrder == displayer.displayOrder)
                        .shownCount < displayer.showCount) {

                        return displayer;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// No prompt is shown when tutorials are off, the player is dead, or the Tutorial1 scene is
    /// active.
    /// </summary>
    private void ShowTutorial(TutorialConditionType tutorialConditionType) {
        if (!LocalSettings.instance.localSettingsData.tutorialsOn) {
            return;
        }

        if (PlayerController.HasInstance() && !PlayerController.instance.IsAlive()) {
            return;
        }

        if (SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString()) {
            return;
        }

        if (this.tutorials != null && this.tutorials.Count > 0) {
            var tutorialDisplayer = GetTutorialDisplayerToShow(tutorialConditionType);
            if (tutorialDisplayer != null) {
                tutorialDisplayer.ShowTutorial();
            }
        }
    }

    /// <summary>
    /// Every hide ends here, so the next condition may show its prompt.
    /// </summary>
    public void SetTutorialComplete(TutorialDisplayer tutorialDisplayer) {
        isShowingTutorial = false;
        tutorialData.SetTutorialComplete(tutorialDisplayer);
        SaveData();
    }

    public void OnTutorialHideCondition(TutorialDisplayer displayer) {
        if (displayer.tutorialCondition.hideConditionType == TutorialHideConditionType.UnlockJammedDoor) {
            // Removing first keeps a single handler when the prompt is shown again. The reference
            // is kept so the jammed-door event can hide this displayer.
            JammedDoorCollider.OnUnlockedJammedDoor -= OnUnlockedJammedDoor;
            JammedDoorCollider.OnUnlockedJammedDoor += OnUnlockedJammedDoor;
            jammedDoorTutorialDisplayer = displayer;
        }
    }

    private void OnUnlockedJammedDoor() {
        JammedDoorCollider.OnUnlockedJammedDoor -= OnUnlockedJammedDoor;
        // Hides the prompt only while it is still the one showing; one closed with Okay counts once.
        if (jammedDoorTutorialDisplayer != null && isShowingTutorial && currentTutorialDisplayer == jammedDoorTutorialDisplayer) {
            jammedDoorTutorialDisplayer.HideTutorial();
        }
    }

    /// <summary>
    /// Offers the dodge prompt only when the dodge-timing event fires while the player is not
    /// already dodging.
    /// </summary>
    private void OnEnemyAttackMeleeDodgeTiming() {
        if (PlayerController.HasInstance() && !PlayerController.instance.IsDodging()) {
            ShowTutorial(TutorialConditionType.EnemyMeleeAttackHappened);
        }
    }

    private void OnPlayerTakeDamage(MeleeAttackPlayerFeedbackType feedbackType) {
        // Prompts only when health is above zero and below half. A stimpack is suggested before a
        // medkit, and nothing is shown when the player holds neither.
        var healthPercentage = PlayerStats.instance.GetCurrentHealth() / PlayerStats.instance.GetMaxHealth();
        if (healthPercentage > 0f && healthPercentage < 0.5f) {
            var stimpack = ItemDatabase.instance.GetPlayerItem(ItemType.Stimpack);
            if (stimpack != null) {
                ShowTutorial(TutorialConditionType.HasLostHealthAndHasStimpack);
            } else {
                var medkit = ItemDatabase.instance.GetPlayerItem(ItemType.Medkit);
                if (medkit != null) {
                    ShowTutorial(TutorialConditionType.HasLostHealthAndHasMedkit);
                }
            }
        }
    }

    private void OnDryFireGun(GunItemRuntimeStats gunRuntimeStats) {
        if (gunRuntimeStats.HasBulletsLoaded()) {
            ShowTutorial(TutorialConditionType.ReloadGun);
        }
    }

    private void OnTrapPlaced(TrapStats trapStats) {
        // Lever and proximity traps get the activate-traps prompt, and placing a Ghast trap closes
        // an open PlaceGhastTrap prompt.
        if (trapStats.trapTriggerType == TrapTriggerType.Lever || trapStats.trapTriggerType == TrapTriggerType.ProximityAutomatic) {
            ShowTutorial(TutorialConditionType.ActivateTraps);
        }

        if (trapStats.trapType == TrapType.Ghast && currentTutorialDisplayer != null &&
            currentTutorialDisplayer.tutorialCondition.conditionType == TutorialConditionType.PlaceGhastTrap) {

            currentTutorialDisplayer.HideTutorial();
            isShowingTutorial = false;
        }
    }

    private void HandleActivateTrapsActive() {
        if (currentTutorialDisplayer != null 
            && currentTutorialDisplayer.tutorialCondition.conditionType == TutorialConditionType.ActivateTraps) {
            // Each trap with an Indicator child overwrites the visibility, so the last such trap
            // in AllTraps decides it.
            foreach (var trap in TrapItem.AllTraps) {
                var indicator = trap.transform.FindChild("Indicator");
                if (indicator != null) {
                    currentTutorialDisplayer.objectToEnable.SetActive(indicator.gameObject.activeSelf);
                }
            }
        }
    }

    private void OnExtraGearEquipped(InventoryItem inventoryItem) {
        ShowTutorial(TutorialConditionType.ThrowingThrowable);
    }

    private void OnItemEquipped(InventoryItem inventoryItem) {
        // Goggles lead to the nightvision prompt. An EMF, parabolic or thermal leads to the
        // gadgets prompt only if the player holds a parabolic or thermal. A gun leads to the
        // attachment prompt only if the player owns a GunAttachment with an Attachment barrel
        // type.
        if (inventoryItem.itemStats.itemType == ItemType.Headgear
            && ((HeadgearStats)inventoryItem.itemStats).headgearType == HeadgearType.Goggles) {

            ShowTutorial(TutorialConditionType.ToggleNightvision);
        } else if (inventoryItem.itemStats.itemType == ItemType.Emf
            || inventoryItem.itemStats.itemType == ItemType.Parabolic
            || inventoryItem.itemStats.itemType == ItemType.Thermal) {

            var parabolic = ItemDatabase.instance.GetPlayerItem(ItemType.Parabolic);
            var thermal = ItemDatabase.instance.GetPlayerItem(ItemType.Thermal);

            if (parabolic != null || thermal != null) {
                ShowTutorial(TutorialConditionType.ToggleGadgets);
            }
        } else if (inventoryItem.itemStats.itemType == ItemType.Gun) {
            var gunAttachment = ItemDatabase.instance.GetPlayerItem(ItemType.GunAttachment);
            if (gunAttachment != null && gunAttachment.itemStats.itemType == ItemType.GunAttachment 
                && ((GunAttachmentStats)gunAttachment.itemStats).gunBarrelType == GunBarrelType.Attachment) {

                ShowTutorial(TutorialConditionType.FireGunAttachment);
            }
        }
    }

    private void OnPlayerLeveledUp() {
        ShowTutorial(TutorialConditionType.UpgradeSkill);
    }

    private void OnPlayerSkillUnlocked() {
        // Unlocking a skill closes the UpgradeSkill prompt that a level-up opened.
        if (currentTutorialDisplayer != null 
            && currentTutorialDisplayer.tutorialCondition.conditionType == TutorialConditionType.UpgradeSkill) {

            currentTutorialDisplayer.HideTutorial();
            isShowingTutorial = false;
        }
    }

    private void OnJammedDoorRattle() {
        ShowTutorial(TutorialConditionType.ShootJammedDoor);
    }

    private void OnPlaceGhastTrapMessage() {
        ShowTutorial(TutorialConditionType.PlaceGhastTrap);
    }
}
