/*
 * Singleton that switches the player's light sources and drives temporary light effects.
 * ToggleNightvision alternates between night vision and the previously stored mode. Entering night
 * vision plays the on sound, unequips the held item when the thermal scanner is in use or the
 * flashlight is not held, hides every torch object and turns on the camera's night vision. Leaving
 * it restores the flashlight if a left-hand torso item is equipped, then restores the saved mode.
 * FlickerLights and FadeLights first disable the torch modifiers, then enable only the effect they
 * drive. Awake builds the lists these methods share.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLightsController : Singleton<PlayerLightsController>
{
    public GameObject flashlightGo;
    public GameObject blacklightGo;
    public GameObject nightVisionGo;

    public TorchFlicker torchFlicker;
    public FlashlightFader torchFader;
    /// <summary>
    /// Light objects that entering night vision hides together, night vision itself included;
    /// filled in Awake.
    /// </summary>
    List<GameObject> torchGos = new List<GameObject>();
    /// <summary>
    /// The flicker and fader components, whichever are assigned; each effect disables both before
    /// enabling its own.
    /// </summary>
    List<MonoBehaviour> torchModifiers = new List<MonoBehaviour>();
    public TorchFlicker blacklightFlicker;

    public Light flashlightMainLight;

    public MyAudioEventData nightvisionOn;
    public MyAudioEventData nightvisionOff;

    PlayerLightMode playerLightMode;
    /// <summary>
    /// The mode to return to when night vision is toggled off.
    /// </summary>
    PlayerLightMode previousPlayerLightsMode;

    BlacklightController blacklightController;

    public Light GetFlashlightMainLight()
    {
        return flashlightMainLight;
    }

    public PlayerLightMode GetPlayerLightMode()
    {
        return playerLightMode;
    }

    public void ToggleNightvision()
    {
        if(playerLightMode != PlayerLightMode.Nightvision)
        {
            if(nightvisionOn)
                MyEventController.PlayAudioEvent(nightvisionOn, Vector3.zero);

            if (Singleton<PlayerController>.instance.IsUsingThermalScanner() || !Singleton<PlayerController>.instance.GetInventory().IsUsingFlashlight())
            {
                // Taken before unequipping; not holding the flashlight is treated as having used
                // the blacklight.
                bool wasUsingBlacklight = !Singleton<PlayerController>.instance.GetInventory().IsUsingFlashlight();
                Singleton<PlayerController>.instance.UnequipItems(false);

                if (wasUsingBlacklight)
                    Singleton<PlayerController>.instance.GetInventory().ResetTorchToNormalFromBlacklight(); // Really hacky workaround to the problem that when you unequip 
            }
            // blacklight and go into night vision, the inventory think the flashlight is still active...
            torchGos.ForEach(x => x.SetActive(false));

            // nightVisionGo is also in torchGos, so it is switched back on after the loop above
            // hid it.
            nightVisionGo.SetActive(true);
            Singleton<CameraController>.instance.EnableNightVision(true);

            // Saving the old mode lets the toggle-off branch return to it rather than to a fixed
            // default.
            previousPlayerLightsMode = playerLightMode;
            playerLightMode = PlayerLightMode.Nightvision;
        }
        else
        {
            if (nightvisionOff)
                MyEventController.PlayAudioEvent(nightvisionOff, Vector3.zero);

            Singleton<CameraController>.instance.EnableNightVision(false);
            // The inventory's flashlight comes back only when a left-hand torso item is equipped;
            // other torch objects hidden on entry stay hidden.
            if (Singleton<PlayerController>.instance.GetInventory().IsTorsoItemEquipped(TorsoPosition.LeftHand))
                Singleton<PlayerController>.instance.GetInventory().GetFlashlight().gameObject.SetActive(true);

            nightVisionGo.SetActive(false);

            playerLightMode = previousPlayerLightsMode;
        }
    }

    public void FlickerLights(float duration)
    {
        foreach (var x in torchModifiers)
            x.enabled = false;

        // Only flickers whose object is active restart with the new duration. blacklightFlicker is
        // not in torchModifiers, so it is not disabled beforehand.
        if (torchFlicker.gameObject.activeSelf)
        {
            torchFlicker.duration = duration;
            torchFlicker.enabled = true;
        }

        if (blacklightFlicker.gameObject.activeSelf)
        {
            blacklightFlicker.duration = duration;
            blacklightFlicker.enabled = true;
        }
    }

    public void FadeLights(float fadeTime, float lightIntensityMultiplier)
    {
        foreach (var x in torchModifiers)
            x.enabled = false;

        // Only the torch fader is driven here; blacklightFlicker is left as it was.
        torchFader.enabled = true;
        torchFader.FadeOut(fadeTime, lightIntensityMultiplier);
    }

    public void ResetBlacklightLightPositions()
    {
        blacklightController.ResetBlacklightLightPositions();
    }

    protected override void Awake()
    {
        base.Awake();

        // Without a blacklight object, blacklightController stays null, which
        // ResetBlacklightLightPositions relies on not happening.
        if (blacklightGo)
            blacklightController = blacklightGo.GetComponent<BlacklightController>();

        if (torchFlicker != null)
            torchModifiers.Add(torchFlicker);
        if (torchFader != null)
            torchModifiers.Add(torchFader);

        torchGos.Add(flashlightGo);
        torchGos.Add(blacklightGo);
        torchGos.Add(nightVisionGo);
    }
}
