/*
 * Holds the player's settings: audio, display, graphics quality levels, key rebinds and gameplay
 * toggles, in a serializable class. The copy constructor makes an independent snapshot with new
 * key binding objects, so one copy can be edited and then compared with another through
 * HasChangesTo. AddCustomKeyBinding records a rebind and replaces any existing binding for the
 * same action.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Holds one rebind, pairing an action with the key that triggers it.
/// </summary>
[Serializable]
public class CustomKeyBindingData
{
    public KeyBindingType keyBindingType;
    public KeyCode customKeyCode;
}

[Serializable]
public class LocalSettingsData
{
    public bool soundOn;
    public bool musicOn;
    /// <summary>
    /// HasChangesTo compares the volumes for exact float equality, so any difference, however
    /// small, counts as a change.
    /// </summary>
    public float soundVolume;
    public float musicVolume;
    public bool isFullscreen;
    public int resolutionWidth;
    public int resolutionHeight;
    public SupportedLanguageType languageType;
    public ResolutionType resolutionType;
    public int qualitySettingIndex;
    public int textureQualityType;
    public int antiAliasingQualityType;
    public int anisotropicFilteringQualityType;
    public int shadowQualityType;
    public int postEffectAAQualityType;
    public int postEffectResolutionQualityType;
    /// <summary>
    /// The default constructor creates this list empty. The copy constructor and HasChangesTo both
    /// read it, so it must not be null.
    /// </summary>
    public List<CustomKeyBindingData> customKeyBindings;
    public bool tutorialsOn;
    public bool confirmSellOn;
    public bool displayHealthBarsOn;
    public bool displayDamageNumbersOn;
    public bool hasCompletedTutorials;
    public bool useMatureLanguageFilter;
    public int cursorSize;

    /// <summary>
    /// All other fields keep their language defaults: false for toggles and 0 for numbers and
    /// enums.
    /// </summary>
    public LocalSettingsData()
    {
        customKeyBindings = new List<CustomKeyBindingData>();
    }

    /// <summary>
    /// Copies every field and gives the key bindings new objects, so editing the copy's bindings
    /// leaves the source unchanged. The source's binding list must not be null.
    /// </summary>
    public LocalSettingsData(LocalSettingsData localSettingsData)
    {
        this.soundOn = localSettingsData.soundOn;
        this.musicOn = localSettingsData.musicOn;
        this.soundVolume = localSettingsData.soundVolume;
        this.musicVolume = localSettingsData.musicVolume;
        this.isFullscreen = localSettingsData.isFullscreen;
        this.resolutionWidth = localSettingsData.resolutionWidth;
        this.resolutionHeight = localSettingsData.resolutionHeight;
        this.languageType = localSettingsData.languageType;
        this.resolutionType = localSettingsData.resolutionType;
        this.qualitySettingIndex = localSettingsData.qualitySettingIndex;
        this.textureQualityType = localSettingsData.textureQualityType;
        this.antiAliasingQualityType = localSettingsData.antiAliasingQualityType;
        this.anisotropicFilteringQualityType = localSettingsData.anisotropicFilteringQualityType;
        this.shadowQualityType = localSettingsData.shadowQualityType;
        this.postEffectAAQualityType = localSettingsData.postEffectAAQualityType;
        this.postEffectResolutionQualityType = localSettingsData.postEffectResolutionQualityType;

        this.customKeyBindings = new List<CustomKeyBindingData>();
        foreach (CustomKeyBindingData customKeyBinding in localSettingsData.customKeyBindings)
        {
            CustomKeyBindingData customKeyBindingData = new CustomKeyBindingData();
            customKeyBindingData.customKeyCode = customKeyBinding.customKeyCode;
            customKeyBindingData.keyBindingType = customKeyBinding.keyBindingType;
            this.customKeyBindings.Add(customKeyBindingData);
        }

        this.tutorialsOn = localSettingsData.tutorialsOn;
        this.confirmSellOn = localSettingsData.confirmSellOn;
        this.displayHealthBarsOn = localSettingsData.displayHealthBarsOn;
        this.displayDamageNumbersOn = localSettingsData.displayDamageNumbersOn;
        this.hasCompletedTutorials = localSettingsData.hasCompletedTutorials;
        this.useMatureLanguageFilter = localSettingsData.useMatureLanguageFilter;
        this.cursorSize = localSettingsData.cursorSize;
    }

    /// <summary>
    /// Returns true at the first field that differs from the given settings, and false only if all
    /// of them match. Every field is compared, including hasCompletedTutorials, and both binding
    /// lists must be non-null.
    /// </summary>
    public bool HasChangesTo(LocalSettingsData localSettingsData)
    {
        if (soundOn != localSettingsData.soundOn)
        {
            return true;
        }

        if (musicOn != localSettingsData.musicOn)
        {
            return true;
        }

        if (soundVolume != localSettingsData.soundVolume)
        {
            return true;
        }

        if (musicVolume != localSettingsData.musicVolume)
        {
            return true;
        }

        if (isFullscreen != localSettingsData.isFullscreen)
        {
            return true;
        }

        if (resolutionWidth != localSettingsData.resolutionWidth)
        {
            return true;
        }

        if (resolutionHeight != localSettingsData.resolutionHeight)
        {
            return true;
        }

        if (languageType != localSettingsData.languageType)
        {
            return true;
        }

        if (resolutionType != localSettingsData.resolutionType)
        {
            return true;
        }

        if (qualitySettingIndex != localSettingsData.qualitySettingIndex)
        {
            return true;
        }

        if (textureQualityType != localSettingsData.textureQualityType)
        {
            return true;
        }

        if (antiAliasingQualityType != localSettingsData.antiAliasingQualityType)
        {
            return true;
        }

        if (anisotropicFilteringQualityType != localSettingsData.anisotropicFilteringQualityType)
        {
            return true;
        }

        if (shadowQualityType != localSettingsData.shadowQualityType)
        {
            return true;
        }

        if (postEffectAAQualityType != localSettingsData.postEffectAAQualityType)
        {
            return true;
        }

        if (postEffectResolutionQualityType != localSettingsData.postEffectResolutionQualityType)
        {
            return true;
        }

        // The count check guarantees equal lengths before the loop, which then compares bindings
        // by position. The same two bindings in swapped order therefore count as a change.
        if (localSettingsData.customKeyBindings.Count != customKeyBindings.Count)
        {
            return true;
        }

        for (int i = 0; i < localSettingsData.customKeyBindings.Count; i++)
        {
            if (localSettingsData.customKeyBindings[i].customKeyCode != customKeyBindings[i].customKeyCode)
            {
                return true;
            }

            if (localSettingsData.customKeyBindings[i].keyBindingType != customKeyBindings[i].keyBindingType)
            {
                return true;
            }
        }

        if (tutorialsOn != localSettingsData.tutorialsOn)
        {
            return true;
        }

        if (confirmSellOn != localSettingsData.confirmSellOn)
        {
            return true;
        }

        if (displayHealthBarsOn != localSettingsData.displayHealthBarsOn)
        {
            return true;
        }

        if (displayDamageNumbersOn != localSettingsData.displayDamageNumbersOn)
        {
            return true;
        }

        if (useMatureLanguageFilter != localSettingsData.useMatureLanguageFilter)
        {
            return true;
        }

        if(cursorSize != localSettingsData.cursorSize)
        {
            return true;
        }

        if (hasCompletedTutorials != localSettingsData.hasCompletedTutorials)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Updates the key of the first binding for this action, or appends a new one if none exists.
    /// This method therefore never adds a second entry for the same action.
    /// </summary>
    public void AddCustomKeyBinding(KeyBindingType keyBindingType, KeyCode keyCode)
    {
        if (customKeyBindings.Exists(x => x.keyBindingType == keyBindingType))
        {
            // First cannot throw here, because Exists has just found a match for the same
            // condition.
            CustomKeyBindingData customKeyBindingData = customKeyBindings.First(x => x.keyBindingType == keyBindingType);
            customKeyBindingData.customKeyCode = keyCode;
        }
        else
        {
            CustomKeyBindingData customKeyBindingData = new CustomKeyBindingData();
            customKeyBindingData.keyBindingType = keyBindingType;
            customKeyBindingData.customKeyCode = keyCode;
            customKeyBindings.Add(customKeyBindingData);
        }
    }
}
