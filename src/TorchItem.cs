/*
 * Runs the player's torch, which switches between a normal flashlight mode and a blacklight mode.
 * Equipping spawns the hand model, finds its two halo children and subscribes to other items being
 * equipped and to blackout events, while TurnOn and TurnOff set the flashlight lights, the
 * blacklight object and the halos from the current mode. ToggleMode flips the mode and runs a
 * coroutine that plays animations and audio, configures the blacklight, shows or hides blacklight
 * clues and blood hints, and blocks further toggles until it ends. When another item is equipped,
 * or ResetToNormalFromBlacklight is called, the torch is forced back to flashlight mode.
 */
using UnityEngine;
using System.Collections;

public class TorchModelProperties : MonoBehaviour {
	/// <summary>
	/// Holds the sound that TurnHaloOn, TurnOn and ToggleModeCo read from the hand model when the
	/// torch lights.
	/// </summary>
	public float turnOnDelay;
	public MyAudioEventData torchTurnOnAudio;
	}

public class TorchItem : BaseItem {
	public delegate void OnToggleTorchEvent (bool isFlashlight);

	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without any subscriber and without a null
	/// check.
	/// </summary>
	public static OnToggleTorchEvent OnToggleTorch = delegate (bool a) { };

	TorchStats torchStats;

	GameObject flashlightHalo;
	GameObject blacklightHalo;
	/// <summary>
	/// True while ToggleModeCo runs; ToggleMode ignores calls while it is set.
	/// </summary>
	bool isTogglingMode = false;
	AudioSource blacklightScanningAudioSource;
	Coroutine torchToggleCoroutine;

	public bool isFlashlightMode {
		get;
		private set;
		}

	public TorchType torchType {
		get;
		protected set;
		}

	/// <summary>
	/// A new torch starts in flashlight mode.
	/// </summary>
	public TorchItem ()
		{
		isFlashlightMode = true;
		}

	public override void Equipped ()
		{
		// Both subscriptions are removed in Unequipped, so each equip must be paired with one
		// unequip or the handlers run more than once.
		BaseItem.onEquippedCallback += this.OnItemEquipped;
		Singleton<PlayerLightsController>.instance.blacklightGo.GetComponent<BlacklightController>().OnCathodeBlackout += OnCathodeBlackout;
		// Must come before TurnOn or TurnOff, which use the hand model and halo objects that
		// EquipTorch creates.
		EquipTorch();
		if (Singleton<PlayerLightsController>.instance.GetPlayerLightMode() == PlayerLightMode.Nightvision)
			{
			TurnOff();
			}
		else
			{
			TurnOn();
			}
		base.Equipped();
		}

	public override void Unequipped (bool skipUnequipAnimation = false)
		{
		BaseItem.onEquippedCallback -= this.OnItemEquipped;
		Singleton<PlayerLightsController>.instance.blacklightGo.GetComponent<BlacklightController>().OnCathodeBlackout -= OnCathodeBlackout;

		TurnOff();

		if (blacklightScanningAudioSource != null)
			{
			blacklightScanningAudioSource.Stop();
			}

		base.Unequipped(skipUnequipAnimation);
		}

	void OnItemEquipped (BaseItem baseItem)
		{
		if (baseItem == this)
			return;

		// The exact-type check matches only ExtraGearStats itself, not subclasses.
		if (baseItem.inventoryItem.itemStats.GetType() == typeof(ExtraGearStats) && ((ExtraGearStats) baseItem.inventoryItem.itemStats).extraGearType == ExtraGearType.Grenade)
			{
			// Not showing blacklight for grenade
			return;
			}

		// Stopping a toggle mid-way would leave isTogglingMode true, which is why it is cleared
		// just below.
		if (torchToggleCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(torchToggleCoroutine);
			}

		if (blacklightScanningAudioSource != null)
			blacklightScanningAudioSource.Stop();

		// Reset torch
		isTogglingMode = false;
		isFlashlightMode = true;
		Singleton<PlayerLightsController>.instance.ResetBlacklightLightPositions();
		Singleton<CameraController>.instance.EnableBlacklightCamera(false);

		foreach (BlacklightClueMono blacklightClueMono in Singleton<ClueController>.instance.GetAllBlacklightClues())
			{
			blacklightClueMono.Show(!isFlashlightMode);
			}
		foreach (GameObject bloodHint in Singleton<ClueController>.instance.GetAllBlacklightBloodHints())
			{
			bloodHint.SetActive(isFlashlightMode);
			}

		// The torch lights again only when the new item is not a gun and no two-handed gun is in
		// use.
		if (baseItem.inventoryItem.itemStats.itemType != ItemType.Gun && !Singleton<PlayerController>.instance.GetInventory().isUsingTwoHandedGun)
			{
			TurnOn();
			}
		}

	void OnCathodeBlackout (bool state)
		{
		blacklightScanningAudioSource.mute = state;
		}


	/// <summary>
	/// Forces flashlight mode regardless of the current mode: stops blacklight audio, hides
	/// blacklight clues, shows blood hints, turns the blacklight camera off, notifies OnToggleTorch
	/// listeners, plays the flashlight animation, lights the torch and shows its model.
	/// </summary>
	public void ResetToNormalFromBlacklight ()
		{
		isFlashlightMode = true;
		Singleton<PlayerLightsController>.instance.ResetBlacklightLightPositions();

		if (blacklightScanningAudioSource != null)
			{
			blacklightScanningAudioSource.Stop();
			}

		foreach (BlacklightClueMono blacklightClueMono in Singleton<ClueController>.instance.GetAllBlacklightClues())
			{
			blacklightClueMono.Show(!isFlashlightMode);
			}
		foreach (GameObject bloodHint in Singleton<ClueController>.instance.GetAllBlacklightBloodHints())
			{
			bloodHint.SetActive(isFlashlightMode);
			}

		Singleton<CameraController>.instance.EnableBlacklightCamera(false);
		OnToggleTorch(isFlashlightMode);

		Singleton<PlayerController>.instance.GetAnimationController().UseFlashlight();
		TurnOn();

		// Show flashlight model
		go.SetActive(true);
		}

	public void ShowHandModel (bool state)
		{
		go.SetActive(state);
		}

	/// <summary>
	/// The mode is flipped before the coroutine starts, so ToggleModeCo reads the new mode;
	/// listeners are notified at once, before the coroutine's delays finish.
	/// </summary>
	public void ToggleMode ()
		{
		if (!isTogglingMode)
			{
			isFlashlightMode = !isFlashlightMode;

			if (Singleton<PlayerLightsController>.instance.GetPlayerLightMode() == PlayerLightMode.Nightvision)
				{
				Singleton<PlayerLightsController>.instance.ToggleNightvision();
				}

			if (torchToggleCoroutine != null)
				{
				Singleton<GameController>.instance.StopCoroutine(torchToggleCoroutine);
				}
			torchToggleCoroutine = Singleton<GameController>.instance.StartCoroutine(ToggleModeCo());

			if (!isFlashlightMode)
				{
				Singleton<PlayerLightsController>.instance.ResetBlacklightLightPositions();
				}

			OnToggleTorch(isFlashlightMode);
			}
		}

	public void TurnHaloOn (bool state)
		{
		flashlightHalo.SetActive(state);

		if (state == true)
			{
			TorchModelProperties tmp = go.GetComponent<TorchModelProperties>();

			MyEventController.PlayAudioEvent(tmp.torchTurnOnAudio, go.transform.position);
			}
		}

	/// <summary>
	/// Lights 0 and 1 are always handled and later ones only when includeBounce is true: with four
	/// lights and includeBounce false, lights 2 and 3 keep their previous state. Only light 0 has
	/// its intensity reset, scaled down during the cursed TV, cursed lights or shadow room
	/// sequences.
	/// </summary>
	public void TurnOn (bool showHalo = true, bool includeBounce = true)
		{
		FlashlightFader faderScript = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
		System.Collections.Generic.List<Light> lights = faderScript.lights;

		for (int i = 0; i < lights.Count; i++)
			{
			if (i < 2 || includeBounce)
				{
				if (i == 0)
					{
					if (Singleton<PlayerController>.instance.IsInCursedTvSequence() || Singleton<PlayerController>.instance.IsInCursedLightsSequence() || Singleton<PlayerController>.instance.IsInShadowRoom())
						{
						lights[i].intensity = faderScript.GetLightStartIntensity(i) * Singleton<PlayerController>.instance.targetLightIntensityMultiForDarkHazards;
						}
					else
						{
						lights[i].intensity = faderScript.GetLightStartIntensity(i);
						}
					}
				// Each handled light is lit only in flashlight mode; in blacklight mode the
				// blacklight object below is shown instead.
				lights[i].enabled = isFlashlightMode;
				}
			}

		Singleton<PlayerController>.instance.GetInventory().GetBlacklight().gameObject.SetActive(!isFlashlightMode);

		flashlightHalo.SetActive(showHalo && isFlashlightMode);

		// Only play audio if halo was enabled
		if (flashlightHalo.activeSelf)
			{
			TorchModelProperties tmp = go.GetComponent<TorchModelProperties>();
			MyEventController.PlayAudioEvent(tmp.torchTurnOnAudio, go.transform.position);
			}

		// At most one halo is shown, chosen by the mode, and none when showHalo is false.
		blacklightHalo.SetActive(showHalo && !isFlashlightMode);
		}

	/// <summary>
	/// Handled lights are switched off, except that with includePlayerOnlyMain false light 0 keeps
	/// its enabled state and is dimmed to its start intensity times TorchIntensityWithoutTorch.
	/// Lights from index 2 are left alone when includeBounce is false.
	/// </summary>
	public void TurnOff (bool includeBounce = true, bool includePlayerOnlyMain = true)
		{
		FlashlightFader faderScript = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
		System.Collections.Generic.List<Light> lights = faderScript.lights;

		for (int i = 0; i < lights.Count; i++)
			{
			if (i < 2 || includeBounce)
				{
				if (!includePlayerOnlyMain && i == 0)
					{
					lights[i].intensity = faderScript.GetLightStartIntensity(i) * Singleton<GameSettings>.instance.TorchIntensityWithoutTorch;
					}
				else
					{
					lights[i].enabled = false;
					}
				}
			}

		Singleton<PlayerController>.instance.GetInventory().GetBlacklight().gameObject.SetActive(false);

		flashlightHalo.SetActive(false);
		blacklightHalo.SetActive(false);
		}

	void EquipTorch ()
		{
		torchStats = ((TorchStats) inventoryItem.itemStats);

		go = GameObject.Instantiate(torchStats.handModelPrefab) as GameObject;

		// The hand model prefab must have children named FlashlightHalo and BlacklightHalo; a
		// missing one makes this line throw.
		flashlightHalo = go.transform.FindChild("FlashlightHalo").gameObject;
		blacklightHalo = go.transform.FindChild("BlacklightHalo").gameObject;
		blacklightHalo.SetActive(false);
		Singleton<PlayerLightsController>.instance.GetFlashlightMainLight().range = torchStats.flashlightRange;
		}

	/// <summary>
	/// Holds isTogglingMode for the whole sequence, including its closing wait of 0.5 s after
	/// switching to blacklight or 0.2 s after switching to flashlight.
	/// </summary>
	IEnumerator ToggleModeCo ()
		{
		isTogglingMode = true;

		if (isFlashlightMode)//is blacklight off
			{
			Singleton<PlayerController>.instance.GetAnimationController().UseFlashlight();
			// The scanning audio stops only after this 0.45 s wait, once the flashlight animation
			// has started.
			yield return new WaitForSeconds(0.45f);
			if (blacklightScanningAudioSource != null)
				{
				blacklightScanningAudioSource.Stop();
				}
			}
		else
			{
			//unequip RHand
			if (Singleton<PlayerController>.instance.GetInventory().GetItemFromTorso(TorsoPosition.RightHand) != null)
				{
				Singleton<PlayerController>.instance.GetInventory().UnequipRHandItem(true);
				}

			TorchModelProperties tmp = go.GetComponent<TorchModelProperties>();
			MyEventController.PlayAudioEvent(tmp.torchTurnOnAudio, go.transform.position);
			// Switches the lights off while keeping light 0 on at the dimmed no-torch intensity
			// during blacklight mode.
			TurnOff(true, false);

			float blacklightRange = torchStats.range * Singleton<PlayerStats>.instance.GetGadgetRangeBonus(GadgetType.Blacklight);
			float blacklightReliability = torchStats.reliability * Singleton<PlayerStats>.instance.GetGadgetReliabilityBonus(GadgetType.Blacklight);

			// Calculate reliability noise for current level
			float reliabilityNoise = 1 - Mathf.Clamp01((blacklightReliability - Singleton<GameController>.instance.LevelInterference) / 100);
			BlacklightController blacklightController = Singleton<PlayerLightsController>.instance.blacklightGo.GetComponent<BlacklightController>();
			blacklightController.reliabilityNoise = reliabilityNoise;
			blacklightController.range = blacklightRange;

			Singleton<PlayerController>.instance.GetAnimationController().UseBlacklight();
			}

		// If night vision is active at this point, the clue reset, TurnOn, camera change and
		// closing wait are all skipped.
		if (Singleton<PlayerLightsController>.instance.GetPlayerLightMode() != PlayerLightMode.Nightvision)
			{
			if (!isFlashlightMode)//is blacklight on
				{
				yield return new WaitForSeconds(torchStats.blacklightEquipDelay);

				// Blacklight is turned on
				MyEventController.PlayAudioEvent(torchStats.blacklightStartingAudio, Singleton<PlayerController>.instance.transform.position);
				// Kept so OnCathodeBlackout can mute it and later toggles, resets or unequips can
				// stop it.
				blacklightScanningAudioSource = MyEventController.PlayAudioEventLooped(torchStats.blacklightScanningAudio, Singleton<PlayerController>.instance.transform.position);
				}

			//reset clues
			foreach (BlacklightClueMono clue in Singleton<ClueController>.instance.GetAllBlacklightClues())
				{
				clue.Show(!isFlashlightMode);
				}
			foreach (GameObject bloodHint in Singleton<ClueController>.instance.GetAllBlacklightBloodHints())
				{
				bloodHint.SetActive(isFlashlightMode);
				}

			// Lights whichever mode is now current, so after the blacklight delay this shows the
			// blacklight object and halo.
			TurnOn();

			Singleton<CameraController>.instance.EnableBlacklightCamera(!isFlashlightMode);

			if (!isFlashlightMode)
				{
				yield return new WaitForSeconds(0.5f);
				}
			else
				{
				yield return new WaitForSeconds(0.2f);
				}
			}

		isTogglingMode = false;
		}

	}
