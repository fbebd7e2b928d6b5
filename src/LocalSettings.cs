/*
 * Keeps the player's local settings as a JSON file under the persistent data path and holds key
 * bindings and a shared parent object for discarded objects. Awake loads the file, or rebuilds and
 * saves defaults if it is missing or unreadable. Start then pushes the stored video values into
 * Unity's QualitySettings. Each setter changes the in-memory LocalSettingsData and then rewrites
 * the whole file through SaveData. ResetLocalSettings deletes the file, rebuilds defaults and new
 * bindings, and keeps only the tutorials-completed flag.
 */
using System;
using System.IO;
using UnityEngine;

public class LocalSettings : Singleton<LocalSettings> {

    public PlayerKeyBindings playerKeyBindings;

    Transform gargabeTransform = null;  //Parent of objects when LocalSettings switches scenes

    /// <summary>
    /// The leading slash is the path separator, because this is appended directly to
    /// Application.persistentDataPath.
    /// </summary>
    private readonly string savePath = "/localSettingsData.dat";

    /// <summary>
    /// The live settings object. Loading or resetting replaces it as a whole, and every setter
    /// writes through to disk.
    /// </summary>
    public LocalSettingsData localSettingsData = new LocalSettingsData();

    /// <summary>
    /// Creates the parent GameObject on the first call and reuses it after that. If Unity has
    /// destroyed it, the overloaded null check is true and a new one is made.
    /// </summary>
    public void PutObjectInGarbage(Transform trans) {
        if (gargabeTransform == null) {
            gargabeTransform = new GameObject("Garbage").transform;
        }

        trans.SetParent(gargabeTransform);
    }

    public void SetHasCompletedTutorials() {
        localSettingsData.hasCompletedTutorials = true;
        SaveData();
    }

    /// <summary>
    /// Replaces the current data with defaults but carries hasCompletedTutorials across, so the
    /// flag survives a reset or a corrupt file. The result is saved at once, which overwrites any
    /// existing file.
    /// </summary>
    void CreateData() {
        LocalSettingsData defaultData = new LocalSettingsData();
        CreateDataDefaults(defaultData);

        bool hasCompletedTutorials = localSettingsData.hasCompletedTutorials;

        localSettingsData = defaultData;

        localSettingsData.hasCompletedTutorials = hasCompletedTutorials;
        SaveData();
    }

    /// <summary>
    /// Fields not set here, such as languageType and customKeyBindings, keep whatever a new
    /// LocalSettingsData starts with.
    /// </summary>
    void CreateDataDefaults(LocalSettingsData newData) {
        newData.soundOn = true;
        newData.musicOn = true;
        newData.soundVolume = 1f;
        newData.musicVolume = 1f;
        newData.isFullscreen = true;
        newData.resolutionType = ResolutionType._1920x1080;
        newData.qualitySettingIndex = 1;
        newData.textureQualityType = 0;
        newData.antiAliasingQualityType = 4;
        newData.anisotropicFilteringQualityType = 2;
        // Stored as an int. LoadVideoSettings casts it back to ShadowResolution, so Medium
        // round-trips unchanged.
        newData.shadowQualityType = (int)ShadowResolution.Medium;
        newData.postEffectAAQualityType = 2;
        newData.postEffectResolutionQualityType = 1;
        newData.resolutionWidth = 1920;
        newData.resolutionHeight = 1080;
        newData.tutorialsOn = true;
        newData.confirmSellOn = true;
        newData.displayHealthBarsOn = true;
        newData.displayDamageNumbersOn = true;
        newData.useMatureLanguageFilter = false;
        newData.cursorSize = 3;
    }

    /// <summary>
    /// There are three outcomes: a parsed file replaces the data, an unparsable file (null) falls
    /// back to defaults, and no file does the same. On a first run the carried tutorials flag comes
    /// from the field initializer's fresh object.
    /// </summary>
    void LoadData() {
        if (File.Exists(Application.persistentDataPath + savePath)) {
            FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open);
            LocalSettingsData savedData = GetDataFromFile(file);
            file.Close();

            if (savedData != null) {
                localSettingsData = savedData;
            } else {
                CreateData();
            }
        } else {
            CreateData();
        }
    }

    /// <summary>
    /// Returns null only when no file exists. If the file exists but fails to parse, it returns the
    /// current in-memory data. A successful read also replaces the live data.
    /// </summary>
    LocalSettingsData GetData() {
        if(File.Exists(Application.persistentDataPath + savePath)) {
            FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open);
            LocalSettingsData savedData = GetDataFromFile(file);
            file.Close();

            if (savedData != null) {
                localSettingsData = savedData;
            }
            return localSettingsData;
        } else {
            return null;
        }
    }
    
    /// <summary>
    /// Key bindings are rebuilt with the parameterless constructor, while CreateData rewrites the
    /// file with defaults.
    /// </summary>
    public void ResetLocalSettings() {
        if(File.Exists(Application.persistentDataPath + savePath)) {
            File.Delete(Application.persistentDataPath + savePath);
        }

        CreateData();

        playerKeyBindings = new PlayerKeyBindings();
    }

    /// <summary>
    /// File.Create truncates or creates the file. Closing the writer flushes the JSON and closes
    /// the underlying stream.
    /// </summary>
    public void SaveData() {
        FileStream file = File.Create(Application.persistentDataPath + savePath);
       
        string json = JsonUtility.ToJson(localSettingsData);
        StreamWriter writer = new StreamWriter(file);
        writer.Write(json);
        writer.Close();
    }

    /// <summary>
    /// The caller's object becomes the live data by reference, and later setters mutate it.
    /// </summary>
    public void SaveLocalSettingsData(LocalSettingsData localSettingsData) {
        this.localSettingsData = localSettingsData;
        SaveData();
    }

    /// <summary>
    /// Rebuilds the live bindings from the custom bindings held in the settings data.
    /// </summary>
    public void SaveKeyBindings(PlayerKeyBindings targetPlayerKeyBindings) {
        playerKeyBindings = new PlayerKeyBindings(localSettingsData.customKeyBindings);
    }

    /// <summary>
    /// JsonUtility throws ArgumentException on malformed JSON. That becomes null, which callers
    /// treat as an unreadable file. The caller owns and closes the stream.
    /// </summary>
    LocalSettingsData GetDataFromFile(FileStream file) {

        LocalSettingsData tempData;
        try {
            StreamReader reader = new StreamReader(file);
            tempData = JsonUtility.FromJson<LocalSettingsData>(reader.ReadToEnd());
        } catch (ArgumentException) {
            return null;
        }

        LocalSettingsData newData = new LocalSettingsData();
        newData = tempData;

        return newData;
    }

    /// <summary>
    /// Loading here, before Start, means LoadVideoSettings sees the stored values. Bindings begin
    /// from the parameterless constructor rather than from the stored custom bindings.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        MouseSensitivityManager.Init();
        LoadData();

        playerKeyBindings = new PlayerKeyBindings();
    }

    void Start() {
        LoadVideoSettings();
    }

    void LoadVideoSettings() {
        //If the game starts with the default cursor size (0), load a default cursor size (3)
        if(instance.localSettingsData.cursorSize == 0) {
            instance.SetCursorSize(3);
        }
        
        // Only these four values are applied to the engine here, and within this class only at
        // Start. For example, a stored antiAliasingQualityType of 4 sets
        // QualitySettings.antiAliasing to 4.
        QualitySettings.masterTextureLimit = localSettingsData.textureQualityType;
        QualitySettings.antiAliasing = localSettingsData.antiAliasingQualityType;
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering)localSettingsData.anisotropicFilteringQualityType;
        QualitySettings.shadowResolution = (ShadowResolution)localSettingsData.shadowQualityType;
    }

    public void AddCustomKeyBinding(KeyBindingType keyBindingType, KeyCode keyCode) {
        // The live binding and the persisted copy are updated together and then saved, so the two
        // stay in step.
        playerKeyBindings.ChangeKeyBinding(keyBindingType, keyCode);

        localSettingsData.AddCustomKeyBinding(keyBindingType, keyCode);
        SaveData();
    }

    /// <summary>
    /// This setter and the ones below only store the value and rewrite the file. Within this class,
    /// the video values reach QualitySettings only through LoadVideoSettings at Start.
    /// </summary>
    public void SetLanguageType(SupportedLanguageType languageType) {
        localSettingsData.languageType = languageType;
        SaveData();
    }

    public void SetResolutionType(ResolutionType resolutionType) {
        localSettingsData.resolutionType = resolutionType;
        SaveData();
    }

    public void SetQualitySettingType(int qualitySettingIndex) {
        localSettingsData.qualitySettingIndex = qualitySettingIndex;
        SaveData();
    }

    public void SetTextureQualityType(int textureQualityValue) {
        localSettingsData.textureQualityType = textureQualityValue;
        SaveData();
    }

    public void SetAntiAliasingQualityType(int antiAliasingQualityValue) {
        localSettingsData.antiAliasingQualityType = antiAliasingQualityValue;
        SaveData();
    }

    public void SetAnisotropicFilteringQualityType(int anisotropicFilteringValue) {
        localSettingsData.anisotropicFilteringQualityType = anisotropicFilteringValue;
        SaveData();
    }

    public void SetShadowResolutionQualityType(int shadowResolutionValue) {
        localSettingsData.shadowQualityType = shadowResolutionValue;
        SaveData();
    }

    public void SetPostEffectAAQualityType(int postEffectAAValue) {
        localSettingsData.postEffectAAQualityType = postEffectAAValue;
        SaveData();
    }

    public void SetPostEffectResolutionQualityType(int postEffectResolutionValue) {
        localSettingsData.postEffectResolutionQualityType = postEffectResolutionValue;
        SaveData();
    }

    public void SetFullscreenMode(bool state) {
        localSettingsData.isFullscreen = state;
        SaveData();
    }

    public void SetSoundState(bool state) {
        localSettingsData.soundOn = state;
        SaveData();
    }

    public void SetMusicState(bool state) {
        localSettingsData.musicOn = state;
        SaveData();
    }

    public void SetTutorialsState(bool state) {
        localSettingsData.tutorialsOn = state;
        SaveData();
    }

    public void SetConfirmSellState(bool state) {
        localSettingsData.confirmSellOn = state;
        SaveData();
    }

    public void SetDisplayHealthBarsState(bool state) {
        localSettingsData.displayHealthBarsOn = state;
        SaveData();
    }

    public void SetDisplayDamageNumbersState(bool state) {
        localSettingsData.displayDamageNumbersOn = state;
        SaveData();
    }

    public void SetUseMatureLanguageFilter(bool state) {
        localSettingsData.useMatureLanguageFilter = state;
        SaveData();
    }

    /// <summary>
    /// Also used by LoadVideoSettings when the stored size is 0, so that case saves the file at
    /// startup.
    /// </summary>
    public void SetCursorSize(int cursorSize) {
        localSettingsData.cursorSize = cursorSize;
        SaveData();
    }
}
