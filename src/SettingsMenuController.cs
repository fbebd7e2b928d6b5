/*
 * Drives a settings screen that reads its widgets from the live LocalSettings singleton, writes
 * each change straight back into that singleton and applies it at once to the screen,
 * QualitySettings, the audio mixer or the cursor. Key rebinding works by polling input in Update
 * while a prompt is open. Show rebuilds every dropdown and binding row and then stores
 * currentLocalSettingsData and currentPlayerKeyBindings, built from the live data, as the
 * baseline. Each frame, Update compares the live data against that baseline to enable or grey out
 * the save button. Saving replaces the baseline with the live values and saves them, while going
 * back with changes offers to save the old baseline instead and re-apply its video and audio
 * values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Awake must run before Show, because Awake reads the tab sprites and registers each widget
/// listener once per component. Show can then run any number of times, since it clears and refills
/// its own dropdown dictionaries and binding rows before using them.
/// </summary>
public class SettingsMenuController : MonoBehaviour
{
    /// <summary>
    /// One dropdown entry. id is the entry's position in the dropdown and also its dictionary key,
    /// and value is the integer written to LocalSettings and, for the engine-backed settings, to
    /// QualitySettings. For example, the anti-aliasing entry with id 2 has value 4.
    /// </summary>
    [Serializable]
    public class GenericDropdownOption
    {
        public int id;
        public int value;
    }

    /// <summary>
    /// width and height are not set on their own: CreateResolutionOptions parses both from the name
    /// of the resolutionType member.
    /// </summary>
    [Serializable]
    public class ResolutionOption
    {
        public int id;
        public ResolutionType resolutionType;
        public int width;
        public int height;
    }

    [Serializable]
    public class SupportedLanguageOption
    {
        public int id;
        public SupportedLanguageType languageType;
    }

    /// <summary>
    /// Filled in the inspector through graphicsQualityPresets. dropdownIndex serves both as the
    /// dictionary key and as the number saved as qualitySettingIndex. Because the dropdown reports
    /// list positions, each preset's dropdownIndex has to equal its position in the list, or a
    /// selection looks up another preset or a missing key.
    /// </summary>
    [Serializable]
    public class GraphicsQualityPreset
    {
        public int dropdownIndex;
        public string name;
        public TextureResolutionQualityType textureResolutionQualityType;
        public AntiAliasingQualityType antiAliasingQualityType;
        public ShadowResolutionQualityType shadowResolutionQualityType;
        public AnisotropicFilteringQualityType anisotropicFilteringQualityType;
        public PostEffectAAQualityType postEffectAAQualityType;
        public PostEffectResolutionQualityType postEffectResolutionQualityType;
    }

    /// <summary>
    /// Members are in dropdown order. The Create methods number entries in Enum.GetValues order,
    /// which for these implicitly numbered enums is declaration order, and each
    /// GetDropdownIndexFrom method repeats that order by hand, so reordering members means changing
    /// both.
    /// </summary>
    [Serializable]
    public enum TextureResolutionQualityType
    {
        HalfRes,
        FullRes
    }

    /// <summary>
    /// Turned into MSAA sample counts 0, 2, 4 and 8 by GetAntiAliasingValue, and those counts are
    /// also what LocalSettings stores.
    /// </summary>
    [Serializable]
    public enum AntiAliasingQualityType
    {
        Off,
        TwoTimes,
        FourTimes,
        EightTimes
    }

    /// <summary>
    /// Stored as the integer of Unity's ShadowResolution (Medium 1, High 2, VeryHigh 3), not as the
    /// position of the member here.
    /// </summary>
    [Serializable]
    public enum ShadowResolutionQualityType
    {
        MediumResolution,
        HighResolution,
        VeryHighResolution
    }

    /// <summary>
    /// Off becomes AnisotropicFiltering.Disable (0) and On becomes ForceEnable (2), so Unity's
    /// Enable value is never produced by this screen.
    /// </summary>
    [Serializable]
    public enum AnisotropicFilteringQualityType
    {
        Off,
        On
    }

    /// <summary>
    /// Stored as the plain numbers 1 to 4, and only written to LocalSettings; nothing in this class
    /// pushes it to an engine setting.
    /// </summary>
    [Serializable]
    public enum PostEffectAAQualityType
    {
        OneTimes,
        TwoTimes,
        ThreeTimes,
        FourTimes
    }

    /// <summary>
    /// Like the post-effect AA setting, it only goes to LocalSettings. The stored number grows as
    /// the resolution shrinks.
    /// </summary>
    [Serializable]
    public enum PostEffectResolutionQualityType
    {
        QuarterResolution,
        HalfResolution,
        FullResolution
    }

    /// <summary>
    /// Static, so one flag covers every instance. Show sets it, Hide and OnDestroy clear it, and
    /// other code reads it through IsShowing.
    /// </summary>
    private static bool isShowing;

    /// <summary>
    /// Copied into graphicsQualityPresetOptions by CreateQualitySettingsOptions; the list order is
    /// the order the names appear in the dropdown.
    /// </summary>
    public List<GraphicsQualityPreset> graphicsQualityPresets;

    /// <summary>
    /// When true, pressing a key already held by another action moves the key to the action being
    /// changed and leaves the other action unbound. When false, the press is refused with an
    /// "already in use" message.
    /// </summary>
    public bool canOverrideKeyBindings;
    public GameObject screenGo;
    public List<SettingsTabContainer> tabs;
    public Button backButton;
    public Button saveChangesButton;
    public Button resetLocalSettingsButton;
    public Dropdown resolutionDropdown;
    public CanvasGroup advancedQualitySettingsCanvasGroup;
    public Dropdown qualitySettingsDropdown;
    public Dropdown textureResolutionQualityDropdown;
    public Dropdown antialiasingQualityDropdown;
    public Dropdown shadowResolutionQualityDropdown;
    public Dropdown anisotropicFilteringQualityDropdown;
    public Dropdown postEffectAAQualityDropdown;
    public Dropdown postEffectResolutionQualityDropdown;
    public Toggle fullscreenToggle;
    /// <summary>
    /// Template row in the scene. Each binding is cloned under the template's own parent, so where
    /// the template sits in the hierarchy decides where the rows appear.
    /// </summary>
    public GameObject keyBindingItemPrefab;
    /// <summary>
    /// Prompt shown while waiting for a key. Its active state is kept in step with
    /// isChangingKeyBinding, and it needs a child named Title for OnKeyBindingButtonClicked.
    /// </summary>
    public GameObject changeKeyBindingGo;
    /// <summary>
    /// Update shows this only while keycodeAlreadyExistsTimer is later than Time.time.
    /// </summary>
    public Text keycodeAlreadyExistsText;
    public Toggle sfxToggle;
    public Toggle musicToggle;
    public Slider sfxSlider;
    public Slider musicSlider;
    public Toggle tutorialsToggle;
    public Toggle confirmSellToggle;
    public Toggle displayDamageNumbersToggle;
    public Toggle displayHealthBarsToggle;
    public Toggle useMatureLanguageFilterToggle;
    public Slider cursorSpeedSlider;
    public Dropdown cursorSizeDropdown;

    private SettingsTabTypes currentSelectedTabType;
    /// <summary>
    /// Both sprites are taken from the first tab in Awake and reused for every tab.
    /// </summary>
    private Sprite tabNormalStateSprite;
    private Sprite tabSelectedStateSprite;
    private bool isChangingKeyBinding;
    /// <summary>
    /// The binding object from the row whose button was clicked; Update assigns the pressed key to
    /// its bindingType.
    /// </summary>
    private PlayerKeyBinding currentChangingKeyBinding;
    /// <summary>
    /// Time until which the warning text stays visible, set two seconds ahead after each refusal.
    /// </summary>
    private float keycodeAlreadyExistsTimer;
    /// <summary>
    /// Earliest time the music slider may play its click sound again.
    /// </summary>
    private float musicSliderSoundEventTimer;

    /// <summary>
    /// Baseline taken at the end of Show and after each save, and null until the first Show, which
    /// is why Update checks it. Widget edits never go here. They go to the live LocalSettings data,
    /// and the difference between the two decides the save button and the discard prompt.
    /// </summary>
    private LocalSettingsData currentLocalSettingsData;
    private PlayerKeyBindings currentPlayerKeyBindings;

    /// <summary>
    /// Each dictionary below maps a dropdown entry index to its option and is rebuilt by its Create
    /// method on every Show. The blank entry appended to each dropdown has no key in these
    /// dictionaries.
    /// </summary>
    private Dictionary<int, ResolutionOption> resolutionOptions = new Dictionary<int, ResolutionOption>();
    private Dictionary<int, GraphicsQualityPreset> graphicsQualityPresetOptions = new Dictionary<int, GraphicsQualityPreset>();
    private Dictionary<int, GenericDropdownOption> textureResolutionQualityOptions = new Dictionary<int, GenericDropdownOption>();
    private Dictionary<int, GenericDropdownOption> antiAliasingQualityOptions = new Dictionary<int, GenericDropdownOption>();
    private Dictionary<int, GenericDropdownOption> anisotropicFilteringQualityOptions = new Dictionary<int, GenericDropdownOption>();
    private Dictionary<int, GenericDropdownOption> shadowResolutionQualityOptions = new Dictionary<int, GenericDropdownOption>();
    private Dictionary<int, GenericDropdownOption> postEffectAAQualityOptions = new Dictionary<int, GenericDropdownOption>();
    private Dictionary<int, GenericDropdownOption> postEffectResolutionQualityOptions = new Dictionary<int, GenericDropdownOption>();
    private Dictionary<int, GenericDropdownOption> cursorSizeOptions = new Dictionary<int, GenericDropdownOption>();
    /// <summary>
    /// One row per binding type. It is used to relabel a row after a rebind and to destroy the rows
    /// before they are rebuilt, and a second binding with the same type would make Add throw.
    /// </summary>
    private Dictionary<KeyBindingType, GameObject> keybindingGos = new Dictionary<KeyBindingType, GameObject>();
    /// <summary>
    /// Taken from the save button in Awake; Update sets its alpha and interactable state every
    /// visible frame.
    /// </summary>
    private CanvasGroup saveChangedCanvasGroup;

    public static bool IsShowing()
    {
        return isShowing;
    }

    /// <summary>
    /// Clears the shared flag so IsShowing does not stay true after this screen object is destroyed
    /// while open.
    /// </summary>
    private void OnDestroy()
    {
        isShowing = false;
    }

    public bool IsChangingKeyBinding()
    {
        return isChangingKeyBinding;
    }

    /// <summary>
    /// Leaves the prompt without changing any binding, and unlike the closing branches in Update it
    /// plays no sound.
    /// </summary>
    public void CancelChangingKeyBinding()
    {
        isChangingKeyBinding = false;
        changeKeyBindingGo.SetActive(false);
    }

    /// <summary>
    /// Always opens on the Game tab and rebuilds every dropdown and binding row from the live
    /// LocalSettings, so the widgets show current values each time, including after a reset.
    /// </summary>
    public void Show()
    {
        isShowing = true;
        currentSelectedTabType = SettingsTabTypes.Game;
        SelectTab(currentSelectedTabType);
        screenGo.SetActive(true);
        CreateResolutionOptions();
        CreateQualitySettingsOptions();
        CreateTextureResolutionQualityTypeOptions();
        CreateAntiAliasingQualityTypeOptions();
        CreateAnisotropicFilteringQualityTypeOptions();
        CreateShadowResolutionQualityTypeOptions();
        CreatePostEffectAAQualityTypeOptions();
        CreatePostEffectResolutionQualityTypeOptions();
        CreateCursorTypeOptions();
        CreateKeyBindingItems();

        // Each assignment fires the listener registered in Awake only when the widget's state
        // actually changes, and that listener writes the same value back into LocalSettings and
        // plays the click sound.
        fullscreenToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.isFullscreen;
        sfxToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.soundOn;
        musicToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.musicOn;
        sfxSlider.value = Singleton<LocalSettings>.instance.localSettingsData.soundVolume;
        musicSlider.value = Singleton<LocalSettings>.instance.localSettingsData.musicVolume;
        tutorialsToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.tutorialsOn;
        confirmSellToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.confirmSellOn;
        displayHealthBarsToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.displayHealthBarsOn;
        displayDamageNumbersToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.displayDamageNumbersOn;
        useMatureLanguageFilterToggle.isOn = Singleton<LocalSettings>.instance.localSettingsData.useMatureLanguageFilter;

        // The baseline is taken last, after the Create methods and any fired listeners have
        // written their defaults, so none of those writes counts as an unsaved change.
        currentLocalSettingsData = new LocalSettingsData(Singleton<LocalSettings>.instance.localSettingsData);
        currentPlayerKeyBindings = new PlayerKeyBindings(Singleton<LocalSettings>.instance.playerKeyBindings);
    }

    /// <summary>
    /// Does not touch the live settings or the baseline; the save and discard paths settle those
    /// before they call Hide.
    /// </summary>
    public void Hide()
    {
        isShowing = false;

        screenGo.SetActive(false);
    }

    private void OnTabButtonClicked(SettingsTabTypes tabType)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

        SelectTab(tabType);
    }

    /// <summary>
    /// Deselects every tab with the normal sprite and then selects the first tab of the given type.
    /// First throws if no tab has that type, so every value passed here, including Game from Show,
    /// needs a matching entry in tabs.
    /// </summary>
    private void SelectTab(SettingsTabTypes tabType)
    {
        tabs.ForEach(x => x.Deselect(tabNormalStateSprite));
        tabs.First(x => x.tabType == tabType).Select(tabSelectedStateSprite);
    }

    /// <summary>
    /// Needs at least one tab. The normal sprite is the first tab's Image sprite and the selected
    /// sprite is that button's highlighted sprite, and all tabs share them.
    /// </summary>
    private void Awake()
    {
        tabNormalStateSprite = tabs[0].tabButton.GetComponent<Image>().sprite;
        tabSelectedStateSprite = tabs[0].tabButton.spriteState.highlightedSprite;

        // Each ForEach call has its own x, so each button's lambda reports that button's own
        // tabType.
        tabs.ForEach(x => x.tabButton.onClick.AddListener(() => OnTabButtonClicked(x.tabType)));
        saveChangedCanvasGroup = saveChangesButton.GetComponent<CanvasGroup>();
        resolutionDropdown.onValueChanged.AddListener(OnResolutionChanged);
        qualitySettingsDropdown.onValueChanged.AddListener(OnQualitySettingChanged);
        textureResolutionQualityDropdown.onValueChanged.AddListener(OnTextureResolutionQualityChanged);
        antialiasingQualityDropdown.onValueChanged.AddListener(OnAntiAliasingQualityChanged);
        anisotropicFilteringQualityDropdown.onValueChanged.AddListener(OnAnistropicFilteringQualityChanged);
        shadowResolutionQualityDropdown.onValueChanged.AddListener(OnShadowResolutionQualityChanged);
        postEffectAAQualityDropdown.onValueChanged.AddListener(OnPostEffectAAQualityChanged);
        postEffectResolutionQualityDropdown.onValueChanged.AddListener(OnPostEffectResolutionQualityChanged);
        fullscreenToggle.onValueChanged.AddListener(OnFullscreenChanged);
        sfxToggle.onValueChanged.AddListener(OnSfxToggleChanged);
        musicToggle.onValueChanged.AddListener(OnMusicToggleChanged);
        sfxSlider.onValueChanged.AddListener(OnSfxSliderChanged);
        musicSlider.onValueChanged.AddListener(OnMusicSliderChanged);
        backButton.onClick.AddListener(OnBackClicked);
        saveChangesButton.onClick.AddListener(OnSaveChangedClicked);
        resetLocalSettingsButton.onClick.AddListener(OnResetLocalSettingsClicked);
        tutorialsToggle.onValueChanged.AddListener(OnTutorialsToggleChanged);
        confirmSellToggle.onValueChanged.AddListener(OnConfirmSellToggleChanged);
        displayHealthBarsToggle.onValueChanged.AddListener(OnDisplayHealthBarsToggleChanged);
        displayDamageNumbersToggle.onValueChanged.AddListener(OnDisplayDamageNumbersToggleChanged);
        useMatureLanguageFilterToggle.onValueChanged.AddListener(OnUseMatureLanguageFilterToggleChanged);
        cursorSizeDropdown.onValueChanged.AddListener(OnCursorSizeChanged);
    }

    /// <summary>
    /// Does nothing while the screen is hidden. Otherwise it handles a pending key rebind, shows or
    /// hides the warning text, and enables the save button only when the live data differs from the
    /// baseline.
    /// </summary>
    private void Update()
    {
        if (!screenGo.activeSelf)
            return;

        if (isChangingKeyBinding)
        {
            // Polls every KeyCode value each frame to find a key that went down in this frame.
            foreach (KeyCode value in Enum.GetValues(typeof(KeyCode)))
			{
                if (!Input.GetKeyDown(value))
                    continue;
                // Escape is never bound here; pressing it leaves the prompt open and waiting.
                if (value == KeyCode.Escape)
                    continue;

                var alreadyExists = false;
                PlayerKeyBinding keyBindingToChange = null;
                // Reserved keys are refused outright with a two-second message and no sound,
                // before any search for a current holder.
                if (Singleton<LocalSettings>.instance.playerKeyBindings.IsForbiddenKeyCode(value))
                {
                    alreadyExists = true;
                    keycodeAlreadyExistsTimer = Time.time + 2f;
                    keycodeAlreadyExistsText.text = string.Format("{0} is reserved", value);
                }
                else
                {
                    // Searches the live bindings, not the baseline, for an action that already
                    // uses this key. keyBindingToChange stays null when none does, which is why
                    // the clearing step below also tests alreadyExists.
                    foreach (var keyBinding in Singleton<LocalSettings>.instance.playerKeyBindings.GetAllKeyBindings())
                    {
                        if (keyBinding.keyCode == value)
                        {
                            keyBindingToChange = keyBinding;
                            alreadyExists = true;
                            break;
                        }
                    }

                    // With overriding allowed, the pressed key is taken whether or not another
                    // action holds it, the click plays and the prompt closes.
                    if (canOverrideKeyBindings)
                    {
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
                        Singleton<LocalSettings>.instance.AddCustomKeyBinding(currentChangingKeyBinding.bindingType, value);
                        isChangingKeyBinding = false;
                        changeKeyBindingGo.SetActive(false);

                        // Only the changed action's row label is updated, in place, instead of
                        // rebuilding all rows.
                        keybindingGos[currentChangingKeyBinding.bindingType].transform.FindChild("ChangeButtonKey").GetComponent<Text>().text = value.ToPrettyString();
                        if (alreadyExists && keyBindingToChange.bindingType != currentChangingKeyBinding.bindingType)
                        {
                            // The old holder is cleared after the new binding is added. If the
                            // player presses the key the action already has, nothing is cleared.
                            keyBindingToChange.keyCode = KeyCode.None;
                            Singleton<LocalSettings>.instance.AddCustomKeyBinding(keyBindingToChange.bindingType, KeyCode.None);
                            // The old holder's row is relabelled in the same way, so both affected
                            // rows show the new state while every other row keeps its text.
                            keybindingGos[keyBindingToChange.bindingType].transform.FindChild("ChangeButtonKey").GetComponent<Text>().text = KeyCode.None.ToPrettyString();
                        }
                    }
                    else if (!alreadyExists)
                    {
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
                        Singleton<LocalSettings>.instance.AddCustomKeyBinding(currentChangingKeyBinding.bindingType, value);
                        isChangingKeyBinding = false;
                        changeKeyBindingGo.SetActive(false);

                        keybindingGos[currentChangingKeyBinding.bindingType].transform.FindChild("ChangeButtonKey").GetComponent<Text>().text = value.ToPrettyString();
                    }
                    else if (currentChangingKeyBinding.keyCode != value)
                    {
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
                        keycodeAlreadyExistsTimer = Time.time + 2f;
                        keycodeAlreadyExistsText.text = string.Format("{0} is already in use", value);
                    }
                    else
                    {
                        // The key is the one this action already has, so the prompt closes with no
                        // change and no sound.
                        isChangingKeyBinding = false;
                        changeKeyBindingGo.SetActive(false);
                    }
                }
            }
        }

        // Evaluated every visible frame, so the warning hides itself two seconds after the last
        // refusal.
        keycodeAlreadyExistsText.gameObject.SetActive(keycodeAlreadyExistsTimer > Time.time);

        if (currentLocalSettingsData != null)
        {
            // Compared every frame against the live singleton, so if HasChangesTo finds no
            // difference after a value is set back by hand, the button greys out again.
            if (currentLocalSettingsData.HasChangesTo(Singleton<LocalSettings>.instance.localSettingsData) || currentPlayerKeyBindings.HasChangesTo(Singleton<LocalSettings>.instance.playerKeyBindings))
            {
                saveChangedCanvasGroup.alpha = 1;
                saveChangedCanvasGroup.interactable = true;
            }
            else
            {
                saveChangedCanvasGroup.alpha = 0.5f;
                saveChangedCanvasGroup.interactable = false;
            }
        }
    }

	/// <summary>
	/// The value is the dropdown index and is looked up in resolutionOptions; for example, index 0
	/// is the first ResolutionType member. The new size is applied at once with the stored
	/// fullscreen flag, and the main menu is told when one exists.
	/// </summary>
	private void OnResolutionChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = resolutionOptions[value];
        Singleton<LocalSettings>.instance.SetResolutionType(option.resolutionType);
        Screen.SetResolution(option.width, option.height, Singleton<LocalSettings>.instance.localSettingsData.isFullscreen);

        if (Singleton<MainMenuController>.HasInstance())
            Singleton<MainMenuController>.instance.OnResolutionChanged(option.width, option.height);
    }

    /// <summary>
    /// Stores the preset index first. The custom preset then only unlocks the per-setting dropdowns
    /// and keeps the current values, while any other preset locks them and pushes its values into
    /// the engine, the dropdowns and LocalSettings.
    /// </summary>
    private void OnQualitySettingChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var qualityPreset = graphicsQualityPresetOptions[value];
        Singleton<LocalSettings>.instance.SetQualitySettingType(qualityPreset.dropdownIndex);

        if (value == 3) // Custom
        {
            advancedQualitySettingsCanvasGroup.alpha = 1;
            advancedQualitySettingsCanvasGroup.interactable = true;
        }
        else
        {
            advancedQualitySettingsCanvasGroup.alpha = 0.5f;
            advancedQualitySettingsCanvasGroup.interactable = false;
            UpdateQualitySettings(qualityPreset);
        }
    }

    /// <summary>
    /// Setting a dropdown value fires its change handler whenever the index differs, which stores
    /// and applies that one setting again and plays a click. The LocalSettings calls at the end
    /// also cover dropdowns whose index did not change. Example: HalfRes sets masterTextureLimit 1,
    /// dropdown index 0 and a stored 1.
    /// </summary>
    private void UpdateQualitySettings(GraphicsQualityPreset preset)
    {
        QualitySettings.masterTextureLimit = GetTextureResolutionValue(preset.textureResolutionQualityType);
        QualitySettings.antiAliasing = GetAntiAliasingValue(preset.antiAliasingQualityType);
        QualitySettings.anisotropicFiltering = GetAnisotropicFilteringValue(preset.anisotropicFilteringQualityType);
        QualitySettings.shadowResolution = GetShadowResolutionValue(preset.shadowResolutionQualityType);
        textureResolutionQualityDropdown.value = GetDropdownIndexFromTextureQuality(preset.textureResolutionQualityType);
        antialiasingQualityDropdown.value = GetDropdownIndexFromAntiAliasingQuality(preset.antiAliasingQualityType);
        anisotropicFilteringQualityDropdown.value = GetDropdownIndexFromAnisotropicFilteringQuality(preset.anisotropicFilteringQualityType);
        shadowResolutionQualityDropdown.value = GetDropdownIndexFromShadowQuality(preset.shadowResolutionQualityType);
        postEffectAAQualityDropdown.value = GetDropdownIndexFromPostEffectAAQuality(preset.postEffectAAQualityType);
        postEffectResolutionQualityDropdown.value = GetDropdownIndexFromPostEffectResolutionQuality(preset.postEffectResolutionQualityType);

        Singleton<LocalSettings>.instance.SetTextureQualityType(GetTextureResolutionValue(preset.textureResolutionQualityType));
        Singleton<LocalSettings>.instance.SetAntiAliasingQualityType(GetAntiAliasingValue(preset.antiAliasingQualityType));
        // Anisotropic and shadow values are stored as the Unity enum's integer, matching the
        // option values the Create methods build, so the stored value can be found again on the
        // next Show.
        Singleton<LocalSettings>.instance.SetAnisotropicFilteringQualityType((int)GetAnisotropicFilteringValue(preset.anisotropicFilteringQualityType));
        Singleton<LocalSettings>.instance.SetShadowResolutionQualityType((int)GetShadowResolutionValue(preset.shadowResolutionQualityType));
        Singleton<LocalSettings>.instance.SetPostEffectAAQualityType(GetPostEffectAAValue(preset.postEffectAAQualityType));
        Singleton<LocalSettings>.instance.SetPostEffectResolutionQualityType(GetPostEffectResolutionValue(preset.postEffectResolutionQualityType));
    }

    /// <summary>
    /// Gives the dropdown position of each member and must follow the order the Create methods use.
    /// The return after the switch is reached only for values outside the declared members, as in
    /// the other mappings.
    /// </summary>
    private int GetDropdownIndexFromTextureQuality(TextureResolutionQualityType qualityType)
    {
        switch (qualityType)
        {
            case TextureResolutionQualityType.HalfRes:
                return 0;
            case TextureResolutionQualityType.FullRes:
                return 1;
        }
        return 1;
    }

    /// <summary>
    /// masterTextureLimit counts the mip levels dropped: 0 keeps full-size textures and 1 halves
    /// their width and height, which is why HalfRes maps to 1.
    /// </summary>
    private int GetTextureResolutionValue(TextureResolutionQualityType qualityType)
    {
        switch (qualityType)
        {
            case TextureResolutionQualityType.HalfRes:
                return 1;
            case TextureResolutionQualityType.FullRes:
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// Positions 0 to 3 in declaration order, matching the ids CreateAntiAliasingQualityTypeOptions
    /// assigns.
    /// </summary>
    private int GetDropdownIndexFromAntiAliasingQuality(AntiAliasingQualityType qualityType)
    {
        switch (qualityType)
        {
            case AntiAliasingQualityType.Off:
                return 0;
            case AntiAliasingQualityType.TwoTimes:
                return 1;
            case AntiAliasingQualityType.FourTimes:
                return 2;
            case AntiAliasingQualityType.EightTimes:
                return 3;
        }
        return 3;
    }

    /// <summary>
    /// Returns the MSAA sample count that goes to QualitySettings.antiAliasing and is stored as
    /// antiAliasingQualityType.
    /// </summary>
    private int GetAntiAliasingValue(AntiAliasingQualityType qualityType)
    {
        switch (qualityType)
        {
            case AntiAliasingQualityType.Off:
                return 0;
            case AntiAliasingQualityType.TwoTimes:
                return 2;
            case AntiAliasingQualityType.FourTimes:
                return 4;
            case AntiAliasingQualityType.EightTimes:
                return 8;
        }
        return 8;
    }

    /// <summary>
    /// Off is position 0 and On is position 1, matching the ids
    /// CreateAnisotropicFilteringQualityTypeOptions assigns.
    /// </summary>
    private int GetDropdownIndexFromAnisotropicFilteringQuality(AnisotropicFilteringQualityType qualityType)
    {
        switch (qualityType)
        {
            case AnisotropicFilteringQualityType.Off:
                return 0;
            case AnisotropicFilteringQualityType.On:
                return 1;
        }
        return 1;
    }

    /// <summary>
    /// On uses ForceEnable, which turns anisotropic filtering on for all textures regardless of
    /// each texture's own setting.
    /// </summary>
    private AnisotropicFiltering GetAnisotropicFilteringValue(AnisotropicFilteringQualityType qualityType)
    {
        switch (qualityType)
        {
            case AnisotropicFilteringQualityType.Off:
                return AnisotropicFiltering.Disable;
            case AnisotropicFilteringQualityType.On:
                return AnisotropicFiltering.ForceEnable;
        }
        return AnisotropicFiltering.ForceEnable;
    }

    /// <summary>
    /// Positions 0 to 2 from Medium up, matching the shadow dropdown ids.
    /// </summary>
    private int GetDropdownIndexFromShadowQuality(ShadowResolutionQualityType qualityType)
    {
        switch (qualityType)
        {
            case ShadowResolutionQualityType.MediumResolution:
                return 0;
            case ShadowResolutionQualityType.HighResolution:
                return 1;
            case ShadowResolutionQualityType.VeryHighResolution:
                return 2;
        }
        return 2;
    }

    /// <summary>
    /// The integer of the returned value is what the shadow options store; for example,
    /// VeryHighResolution becomes ShadowResolution.VeryHigh, stored as 3.
    /// </summary>
    private ShadowResolution GetShadowResolutionValue(ShadowResolutionQualityType qualityType)
    {
        switch (qualityType)
        {
            case ShadowResolutionQualityType.MediumResolution:
                return ShadowResolution.Medium;
            case ShadowResolutionQualityType.HighResolution:
                return ShadowResolution.High;
            case ShadowResolutionQualityType.VeryHighResolution:
                return ShadowResolution.VeryHigh;
        }
        return ShadowResolution.High;
    }

    /// <summary>
    /// Positions 0 to 3 from OneTimes up, matching the post-effect AA dropdown ids.
    /// </summary>
    private int GetDropdownIndexFromPostEffectAAQuality(PostEffectAAQualityType qualityType)
    {
        switch (qualityType)
        {
            case PostEffectAAQualityType.OneTimes:
                return 0;
            case PostEffectAAQualityType.TwoTimes:
                return 1;
            case PostEffectAAQualityType.ThreeTimes:
                return 2;
            case PostEffectAAQualityType.FourTimes:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Returns the multiplier itself, 1 to 4, as the stored value.
    /// </summary>
    private int GetPostEffectAAValue(PostEffectAAQualityType qualityType)
    {
        switch (qualityType)
        {
            case PostEffectAAQualityType.OneTimes:
                return 1;
            case PostEffectAAQualityType.TwoTimes:
                return 2;
            case PostEffectAAQualityType.ThreeTimes:
                return 3;
            case PostEffectAAQualityType.FourTimes:
                return 4;
        }
        return 4;
    }

    /// <summary>
    /// Positions run from Quarter (0) to Full (2), the reverse of the stored numbers from
    /// GetPostEffectResolutionValue.
    /// </summary>
    private int GetDropdownIndexFromPostEffectResolutionQuality(PostEffectResolutionQualityType qualityType)
    {
        switch (qualityType)
        {
            case PostEffectResolutionQualityType.QuarterResolution:
                return 0;
            case PostEffectResolutionQualityType.HalfResolution:
                return 1;
            case PostEffectResolutionQualityType.FullResolution:
                return 2;
        }
        return 2;
    }

    private int GetPostEffectResolutionValue(PostEffectResolutionQualityType qualityType)
    {
        switch (qualityType)
        {
            case PostEffectResolutionQualityType.QuarterResolution:
                return 2; // Quarter res
            case PostEffectResolutionQualityType.HalfResolution:
                return 1; // half res
            case PostEffectResolutionQualityType.FullResolution:
                return 0; // full res
        }
        return 0; // full res
    }

    /// <summary>
    /// Sizes are stored as 1 to 6, leaving 0 free. CreateCursorTypeOptions treats a stored 0 as
    /// unset and replaces it with 3, the Medium value.
    /// </summary>
    private int GetCursorSizeValue(CursorSize cursorSize)
    {
        switch (cursorSize)
        {
            case CursorSize.Tiny:
                return 1;
            case CursorSize.Small:
                return 2;
            case CursorSize.Medium:
                return 3;
            case CursorSize.Large:
                return 4;
            case CursorSize.ExtraLarge:
                return 5;
            case CursorSize.Gigantic:
                return 6;
        }
        return 3;
    }

    /// <summary>
    /// The six per-setting handlers share one pattern: look up the option by dropdown index,
    /// reassign the same index, store the option's value, and for the engine-backed settings apply
    /// it to QualitySettings. They also run when Show or UpdateQualitySettings sets the dropdown
    /// from code.
    /// </summary>
    private void OnTextureResolutionQualityChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = textureResolutionQualityOptions[value];
        // id equals the index just chosen, so this assigns the value the dropdown already holds.
        textureResolutionQualityDropdown.value = option.id;
        Singleton<LocalSettings>.instance.SetTextureQualityType(option.value);
        QualitySettings.masterTextureLimit = option.value;
    }

    private void OnAntiAliasingQualityChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = antiAliasingQualityOptions[value];
        antialiasingQualityDropdown.value = option.id;
        Singleton<LocalSettings>.instance.SetAntiAliasingQualityType(option.value);
        QualitySettings.antiAliasing = option.value;
    }

    private void OnAnistropicFilteringQualityChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = anisotropicFilteringQualityOptions[value];
        anisotropicFilteringQualityDropdown.value = option.id;
        Singleton<LocalSettings>.instance.SetAnisotropicFilteringQualityType(option.value);
        // The stored value is the AnisotropicFiltering integer from the option, so casting it back
        // gives the same enum value, for example 2 becomes ForceEnable.
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering)option.value;
    }

    private void OnShadowResolutionQualityChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = shadowResolutionQualityOptions[value];
        shadowResolutionQualityDropdown.value = option.id;
        Singleton<LocalSettings>.instance.SetShadowResolutionQualityType(option.value);
        // Casting back works because shadow options store ShadowResolution integers, for example 3
        // becomes VeryHigh.
        QualitySettings.shadowResolution = (ShadowResolution)option.value;
    }

    private void OnPostEffectAAQualityChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = postEffectAAQualityOptions[value];
        postEffectAAQualityDropdown.value = option.id;
        // Only stored, unlike the anti-aliasing and texture handlers, which also set
        // QualitySettings.
        Singleton<LocalSettings>.instance.SetPostEffectAAQualityType(option.value);
    }

    private void OnPostEffectResolutionQualityChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = postEffectResolutionQualityOptions[value];
        postEffectResolutionQualityDropdown.value = option.id;
        Singleton<LocalSettings>.instance.SetPostEffectResolutionQualityType(option.value);
    }

    /// <summary>
    /// Stores the flag first and then reads it back from LocalSettings when applying the stored
    /// resolution. The lookup needs resolutionOptions to be filled by Show, and First throws if no
    /// option matches the stored type.
    /// </summary>
    private void OnFullscreenChanged(bool state)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetFullscreenMode(state);
        var option = resolutionOptions.Values.First(x => x.resolutionType == Singleton<LocalSettings>.instance.localSettingsData.resolutionType);
        Screen.SetResolution(option.width, option.height, Singleton<LocalSettings>.instance.localSettingsData.isFullscreen);

        if (Singleton<MainMenuController>.HasInstance())
            Singleton<MainMenuController>.instance.OnResolutionChanged(option.width, option.height);
    }

    /// <summary>
    /// The mixer is refreshed only after the new state is stored.
    /// </summary>
    private void OnSfxToggleChanged(bool state) 
    { 
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetSoundState(state);
        Singleton<SoundController>.instance.SetMixerVolumesFromSettings();
    }

    private void OnMusicToggleChanged(bool state) 
    { 
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetMusicState(state);
        Singleton<SoundController>.instance.SetMixerVolumesFromSettings();
    }

    /// <summary>
    /// Writes the volume field directly instead of through a setter, and plays the click on every
    /// change, unlike the music slider.
    /// </summary>
    private void OnSfxSliderChanged(float value) 
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked); 
        Singleton<LocalSettings>.instance.localSettingsData.soundVolume = value;
        Singleton<SoundController>.instance.SetMixerVolumesFromSettings();
    }

    /// <summary>
    /// Limits the click to one every 0.25 seconds while dragging. For example, events at 1.00, 1.10
    /// and 1.30 seconds play a click at 1.00 and at 1.30 only, because the first one pushes the
    /// timer to 1.25.
    /// </summary>
    private void OnMusicSliderChanged(float value)
    {
        if (musicSliderSoundEventTimer < Time.time)
        {
            musicSliderSoundEventTimer = Time.time + 0.25f;
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        }

        Singleton<LocalSettings>.instance.localSettingsData.musicVolume = value;
        Singleton<SoundController>.instance.SetMixerVolumesFromSettings();
    }

    /// <summary>
    /// Asks before resetting. On Yes the settings are reset and Show runs again, which rebuilds
    /// every widget and takes a new baseline from the reset values. The popup comes from the
    /// in-mission UI or from the main menu, whichever applies.
    /// </summary>
    private void OnResetLocalSettingsClicked() 
    { 
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

        var popupActions = new List<PopupWindowAction>();
        var yesAction = new PopupWindowAction("Yes");
        yesAction.action = () =>
        {
            Singleton<LocalSettings>.instance.ResetLocalSettings();
            Show();
        };
        popupActions.Add(yesAction);

        if (MainMenuController.IsInMission())
            Singleton<UIController>.instance.popupController.Show("Are you sure?", "This will reset all settings and automatically save, do you want to proceed?", popupActions);
        else
            Singleton<MainMenuController>.instance.popupController.Show("Are you sure?", "This will reset all settings and automatically save, do you want to proceed?", popupActions);
    }

    /// <summary>
    /// Turning tutorials off also resets tutorial progress through TutorialPromptController;
    /// turning them on does not.
    /// </summary>
    private void OnTutorialsToggleChanged(bool state) 
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetTutorialsState(state);
        if (state == false)
            Singleton<TutorialPromptController>.instance.ResetTutorialProgress();
    }

    private void OnConfirmSellToggleChanged(bool state) 
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetConfirmSellState(state);
    }

    private void OnDisplayHealthBarsToggleChanged(bool state) 
    { 
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetDisplayHealthBarsState(state);
    }

    private void OnDisplayDamageNumbersToggleChanged(bool state)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetDisplayDamageNumbersState(state);
    }

    private void OnUseMatureLanguageFilterToggleChanged(bool state) 
    { 
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        Singleton<LocalSettings>.instance.SetUseMatureLanguageFilter(state);
    }

    /// <summary>
    /// Stores the size and redraws the generic cursor at once, and tells the game panel when a
    /// UIController exists.
    /// </summary>
    private void OnCursorSizeChanged(int value)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        var option = cursorSizeOptions[value];
        cursorSizeDropdown.value = option.id;
        Singleton<LocalSettings>.instance.SetCursorSize(option.value);
        MouseCursors.UpdateMouseIcon(CursorType.Generic);
        if (Singleton<UIController>.HasInstance())
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().OnCursorSizeUpdated();
    }

    /// <summary>
    /// With no differences from the baseline it just hides. Otherwise Yes discards the edits: the
    /// baseline, which holds the values from when the screen opened or was last saved, is saved
    /// back, and then the video and audio state is re-applied from it before hiding.
    /// </summary>
    public void OnBackClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

        if ((currentLocalSettingsData.HasChangesTo(Singleton<LocalSettings>.instance.localSettingsData) || currentPlayerKeyBindings.HasChangesTo(Singleton<LocalSettings>.instance.playerKeyBindings)))
        {
            var popupActions = new List<PopupWindowAction>();
            var yesAction = new PopupWindowAction("Yes");
            yesAction.action = () => 
            {
                Singleton<LocalSettings>.instance.SaveLocalSettingsData(currentLocalSettingsData);
                Singleton<LocalSettings>.instance.SaveKeyBindings(currentPlayerKeyBindings);
                // The saves come before these calls, so SoundController is asked to set its
                // volumes only after the baseline has been handed back to LocalSettings.
                RevertAnyVideoSettings(currentLocalSettingsData);
                RevertAnyAudioSettings(currentLocalSettingsData);
                Hide();
            };
            popupActions.Add(yesAction);

            if (MainMenuController.IsInMission())
                Singleton<UIController>.instance.popupController.Show("Discard changes?", "Do you want to discard any changes?", popupActions);
            else
                Singleton<MainMenuController>.instance.popupController.Show("Discard changes?", "Do you want to discard any changes?", popupActions);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Re-applies resolution, fullscreen, the cursor and the four engine quality values from the
    /// given data, using the same integer meanings the option dictionaries store. The post-effect
    /// values are not touched here.
    /// </summary>
    private void RevertAnyVideoSettings(LocalSettingsData currentLocalSettingsData)
    {
        Screen.SetResolution(currentLocalSettingsData.resolutionWidth, currentLocalSettingsData.resolutionHeight, currentLocalSettingsData.isFullscreen);
        if (Singleton<MainMenuController>.HasInstance())
            Singleton<MainMenuController>.instance.OnResolutionChanged(currentLocalSettingsData.resolutionWidth, currentLocalSettingsData.resolutionHeight);
        MouseCursors.UpdateMouseIcon(CursorType.Generic);

        QualitySettings.masterTextureLimit = currentLocalSettingsData.textureQualityType;
        QualitySettings.antiAliasing = currentLocalSettingsData.antiAliasingQualityType;
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering)currentLocalSettingsData.anisotropicFilteringQualityType;
        QualitySettings.shadowResolution = (ShadowResolution)currentLocalSettingsData.shadowQualityType;
    }

    /// <summary>
    /// Only asks SoundController to set its mixer again; it depends on OnBackClicked having saved
    /// the baseline first.
    /// </summary>
    private void RevertAnyAudioSettings(LocalSettingsData currentLocalSettingsData)
    {
        Singleton<SoundController>.instance.SetMixerVolumesFromSettings();
    }

	/// <summary>
	/// Builds a new baseline from the live data and saves that new object, so Update compares
	/// against exactly what was written.
	/// </summary>
	private void OnSaveChangedClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        currentLocalSettingsData = new LocalSettingsData(Singleton<LocalSettings>.instance.localSettingsData);
        Singleton<LocalSettings>.instance.SaveLocalSettingsData(currentLocalSettingsData);
        currentPlayerKeyBindings = new PlayerKeyBindings(Singleton<LocalSettings>.instance.playerKeyBindings);
        Singleton<LocalSettings>.instance.SaveKeyBindings(currentPlayerKeyBindings);
        Hide();
    }

    /// <summary>
    /// Each ResolutionType member name is parsed after dropping its first character: a member
    /// written as one letter followed by 1280x720 gives the label 1280x720, width 1280 and height
    /// 720. A member that does not follow that pattern makes int.Parse throw.
    /// </summary>
    private void CreateResolutionOptions()
    {
        resolutionOptions.Clear();
        resolutionDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (ResolutionType value in Enum.GetValues(typeof(ResolutionType)))
        {
            var option = new ResolutionOption();
            option.id = id++;
            option.resolutionType = value;
            var width = int.Parse(value.ToString().Substring(1).Split('x')[0]);
            var height = int.Parse(value.ToString().Substring(1).Split('x')[1]);
            option.width = width;
            option.height = height;
            resolutionOptions.Add(option.id, option);
            options.Add(value.ToString().Substring(1));
        }

        // A blank entry is added after the real ones, with no option in the dictionary, and every
        // Create method below does the same.
        options.Add(string.Empty);

        resolutionDropdown.AddOptions(options);
        // Selects the stored resolution. First throws if no member matches, so the stored type
        // must be a declared member.
        resolutionDropdown.value = resolutionOptions.First(x => x.Value.resolutionType == Singleton<LocalSettings>.instance.localSettingsData.resolutionType).Key;
    }

    /// <summary>
    /// Keys the presets by dropdownIndex but lists their names in list order, so the two have to
    /// agree. Index 3 is the custom preset, the same index OnQualitySettingChanged checks.
    /// </summary>
    private void CreateQualitySettingsOptions()
    {
        graphicsQualityPresetOptions.Clear();
        qualitySettingsDropdown.ClearOptions();

        var options = new List<string>();
        foreach (var graphicsQualityPreset in graphicsQualityPresets)
        {
            graphicsQualityPresetOptions.Add(graphicsQualityPreset.dropdownIndex, graphicsQualityPreset);
            options.Add(graphicsQualityPreset.name);
        }

        options.Add(string.Empty);

        qualitySettingsDropdown.AddOptions(options);
        // If the index changes, this fires OnQualitySettingChanged, which for a non-custom preset
        // applies the preset's values again.
        qualitySettingsDropdown.value = graphicsQualityPresetOptions.First(x => x.Value.dropdownIndex == Singleton<LocalSettings>.instance.localSettingsData.qualitySettingIndex).Key;
        advancedQualitySettingsCanvasGroup.alpha = Singleton<LocalSettings>.instance.localSettingsData.qualitySettingIndex == 3 ? 1 : 0.5f;
        advancedQualitySettingsCanvasGroup.interactable = Singleton<LocalSettings>.instance.localSettingsData.qualitySettingIndex == 3;
    }

    /// <summary>
    /// Entry ids follow Enum.GetValues order and values come from GetTextureResolutionValue, so
    /// HalfRes gets id 0 and value 1, and FullRes gets id 1 and value 0. The stored
    /// textureQualityType is matched by value, so it must be 0 or 1.
    /// </summary>
    private void CreateTextureResolutionQualityTypeOptions()
    {
        textureResolutionQualityOptions.Clear();
        textureResolutionQualityDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (TextureResolutionQualityType value in Enum.GetValues(typeof(TextureResolutionQualityType)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = GetTextureResolutionValue(value);
            textureResolutionQualityOptions.Add(option.id, option);
            options.Add(GetPrettyString(value));
        }

        options.Add(string.Empty);

        textureResolutionQualityDropdown.AddOptions(options);
        // Matched by stored value, not by position; First throws when nothing matches.
        textureResolutionQualityDropdown.value = textureResolutionQualityOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.textureQualityType).Key;
    }

    /// <summary>
    /// Builds values 0, 2, 4 and 8 at ids 0 to 3. A stored count outside those values makes the
    /// final First throw.
    /// </summary>
    private void CreateAntiAliasingQualityTypeOptions()
    {
        antiAliasingQualityOptions.Clear();
        antialiasingQualityDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (AntiAliasingQualityType value in Enum.GetValues(typeof(AntiAliasingQualityType)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = GetAntiAliasingValue(value);
            antiAliasingQualityOptions.Add(option.id, option);
            options.Add(GetPrettyString(value));
        }

        options.Add(string.Empty);

        antialiasingQualityDropdown.AddOptions(options);
        antialiasingQualityDropdown.value = antiAliasingQualityOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.antiAliasingQualityType).Key;
    }

    /// <summary>
    /// Stored values are Unity AnisotropicFiltering integers, 0 for Off and 2 for On.
    /// </summary>
    private void CreateAnisotropicFilteringQualityTypeOptions()
    {
        anisotropicFilteringQualityOptions.Clear();
        anisotropicFilteringQualityDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (AnisotropicFilteringQualityType value in Enum.GetValues(typeof(AnisotropicFilteringQualityType)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = (int)GetAnisotropicFilteringValue(value);
            anisotropicFilteringQualityOptions.Add(option.id, option);
            options.Add(GetPrettyString(value));
        }

        options.Add(string.Empty);

        anisotropicFilteringQualityDropdown.AddOptions(options);
        anisotropicFilteringQualityDropdown.value = anisotropicFilteringQualityOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.anisotropicFilteringQualityType).Key;
    }

    /// <summary>
    /// Builds values 1, 2 and 3 at ids 0, 1 and 2 from the ShadowResolution integers.
    /// </summary>
    private void CreateShadowResolutionQualityTypeOptions()
    {
        shadowResolutionQualityOptions.Clear();
        shadowResolutionQualityDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (ShadowResolutionQualityType value in Enum.GetValues(typeof(ShadowResolutionQualityType)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = (int)GetShadowResolutionValue(value);
            shadowResolutionQualityOptions.Add(option.id, option);
            options.Add(GetPrettyString(value));
        }

        options.Add(string.Empty);

        shadowResolutionQualityDropdown.AddOptions(options);
        shadowResolutionQualityDropdown.value = shadowResolutionQualityOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.shadowQualityType).Key;
    }

    private void CreatePostEffectAAQualityTypeOptions()
    {
        postEffectAAQualityOptions.Clear();
        postEffectAAQualityDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (PostEffectAAQualityType value in Enum.GetValues(typeof(PostEffectAAQualityType)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = GetPostEffectAAValue(value);
            postEffectAAQualityOptions.Add(option.id, option);
            options.Add(GetPrettyString(value));
        }

        options.Add(string.Empty);

        postEffectAAQualityDropdown.AddOptions(options);
        // A stored 0 matches none of the values 1 to 4, so it is replaced with 4 before the
        // lookup. Because Show runs this before taking its baseline, the replacement does not show
        // as an unsaved change.
        if (Singleton<LocalSettings>.instance.localSettingsData.postEffectAAQualityType == 0)
            Singleton<LocalSettings>.instance.SetPostEffectAAQualityType(4);
        postEffectAAQualityDropdown.value = postEffectAAQualityOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.postEffectAAQualityType).Key;
    }

    /// <summary>
    /// Builds values 2, 1 and 0 at ids 0, 1 and 2, so id and stored value run in opposite
    /// directions.
    /// </summary>
    private void CreatePostEffectResolutionQualityTypeOptions()
    {
        postEffectResolutionQualityOptions.Clear();
        postEffectResolutionQualityDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (PostEffectResolutionQualityType value in Enum.GetValues(typeof(PostEffectResolutionQualityType)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = GetPostEffectResolutionValue(value);
            postEffectResolutionQualityOptions.Add(option.id, option);
            options.Add(GetPrettyString(value));
        }

        options.Add(string.Empty);

        postEffectResolutionQualityDropdown.AddOptions(options);
        postEffectResolutionQualityDropdown.value = postEffectResolutionQualityOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.postEffectResolutionQualityType).Key;
    }

    /// <summary>
    /// Labels are the raw CursorSize member names, unlike the other dropdowns, which use
    /// GetPrettyString.
    /// </summary>
    private void CreateCursorTypeOptions()
    {
        cursorSizeOptions.Clear();
        cursorSizeDropdown.ClearOptions();
        int id = 0;
        var options = new List<string>();
        foreach (CursorSize value in Enum.GetValues(typeof(CursorSize)))
        {
            var option = new GenericDropdownOption();
            option.id = id++;
            option.value = GetCursorSizeValue(value);
            cursorSizeOptions.Add(option.id, option);
            options.Add(value.ToString());
        }

        options.Add(string.Empty);

        cursorSizeDropdown.AddOptions(options);
        // A stored 0 matches none of the values 1 to 6, so it becomes 3 before the lookup, and
        // this happens before Show takes its baseline.
        if (Singleton<LocalSettings>.instance.localSettingsData.cursorSize == 0)
            Singleton<LocalSettings>.instance.SetCursorSize(3);
        cursorSizeDropdown.value = cursorSizeOptions.First(x => x.Value.value == Singleton<LocalSettings>.instance.localSettingsData.cursorSize).Key;
    }

    /// <summary>
    /// Dropdown labels for each enum. As in the value mappings, the return after the switch covers
    /// only values outside the declared members.
    /// </summary>
    private string GetPrettyString(TextureResolutionQualityType textureQualityType)
    {
        switch (textureQualityType)
        {
            case TextureResolutionQualityType.HalfRes:
                return "Half Resolution";
            case TextureResolutionQualityType.FullRes:
                return "Full Resolution";
        }
        return "Half Resolution";
    }

    private string GetPrettyString(AntiAliasingQualityType antiAliasingQualityType)
    {
        switch (antiAliasingQualityType)
        {
            case AntiAliasingQualityType.Off:
                return "Off";
            case AntiAliasingQualityType.TwoTimes:
                return "2x";
            case AntiAliasingQualityType.FourTimes:
                return "4x";
            case AntiAliasingQualityType.EightTimes:
                return "8x";
        }
        return "Off";
    }

    private string GetPrettyString(ShadowResolutionQualityType shadowResolutionQualityType)
    {
        switch (shadowResolutionQualityType)
        {
            case ShadowResolutionQualityType.MediumResolution:
                return "Medium Resolution";
            case ShadowResolutionQualityType.HighResolution:
                return "High Resolution";
            case ShadowResolutionQualityType.VeryHighResolution:
                return "Very High Resolution";
        }
        return "Medium Resolution";
    }

    private string GetPrettyString(AnisotropicFilteringQualityType anisotropicFilteringQualityType)
    {
        switch (anisotropicFilteringQualityType)
        {
            case AnisotropicFilteringQualityType.Off:
                return "Off";
            case AnisotropicFilteringQualityType.On:
                return "On";
        }
        return "Off";
    }

    private string GetPrettyString(PostEffectAAQualityType postEffectAAQualityType)
    {
        switch (postEffectAAQualityType)
        {
            case PostEffectAAQualityType.OneTimes:
                return "1x";
            case PostEffectAAQualityType.TwoTimes:
                return "2x";
            case PostEffectAAQualityType.ThreeTimes:
                return "3x";
            case PostEffectAAQualityType.FourTimes:
                return "4x";
        }
        return "1x";
    }

    private string GetPrettyString(PostEffectResolutionQualityType postEffectResolutionQualityType)
    {
        switch (postEffectResolutionQualityType)
        {
            case PostEffectResolutionQualityType.QuarterResolution:
                return "Quarter Resolution";
            case PostEffectResolutionQualityType.HalfResolution:
                return "Half Resolution";
            case PostEffectResolutionQualityType.FullResolution:
                return "Full Resolution";
        }
        return "Full Resolution";
    }

    /// <summary>
    /// Destroys the rows from the previous Show before cloning new ones, so repeated Shows do not
    /// stack rows. Each clone needs children named Name, ChangeButtonKey and ChangeButton.
    /// </summary>
    private void CreateKeyBindingItems()
    {
        foreach (var kvp in keybindingGos)
        {
            Destroy(kvp.Value);
        }
        // Destroy completes only at the end of the frame, so it is clearing the dictionary that
        // frees the binding types for the Add calls below.
        keybindingGos.Clear();

        foreach (var keyBinding in Singleton<LocalSettings>.instance.playerKeyBindings.GetAllKeyBindings())
        {
            // The clone is activated explicitly, so the template itself can stay inactive in the
            // scene.
            var go = Instantiate(keyBindingItemPrefab, keyBindingItemPrefab.transform.parent) as GameObject;
            go.SetActive(true);
            go.transform.FindChild("Name").GetComponent<Text>().text = keyBinding.bindingType.ToDescription();
            go.transform.FindChild("ChangeButtonKey").GetComponent<Text>().text = keyBinding.keyCode.ToPrettyString();
            // Bindings that LocalSettings marks as unchangeable get a disabled button and no
            // listener, so they never open the rebind prompt.
            if (!Singleton<LocalSettings>.instance.playerKeyBindings.IsUnchangableKeyBinding(keyBinding.bindingType))
                go.transform.FindChild("ChangeButton").GetComponent<Button>().onClick.AddListener(() => OnKeyBindingButtonClicked(keyBinding));
            else
                go.transform.FindChild("ChangeButton").GetComponent<Button>().interactable = false;
            keybindingGos.Add(keyBinding.bindingType, go);
        }
    }

    /// <summary>
    /// Starts a rebind: Update handles the next key press while isChangingKeyBinding is set. The
    /// prompt title puts the action's description on a second line.
    /// </summary>
    private void OnKeyBindingButtonClicked(PlayerKeyBinding keyBinding) 
    { 
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        isChangingKeyBinding = true;
        currentChangingKeyBinding = keyBinding;
        changeKeyBindingGo.SetActive(true);
        changeKeyBindingGo.transform.FindChild("Title").GetComponent<Text>().text = string.Format("Press new key for\n{0}", keyBinding.bindingType.ToDescription());
    }
}
