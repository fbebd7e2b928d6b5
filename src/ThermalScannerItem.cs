/*
 * Drives a thermal-scanner gadget: equipping starts a looped static sound and a delayed coroutine
 * that, once the delay passes, switches the equipment panel to the thermal scanner, turns on
 * thermal vision and its overlay, swaps the torch for a thermal light and shows thermal clues.
 * Each Update sets the static volume from reliability against level interference. Unequipping
 * stops the pending coroutine, stops the static and undoes the vision, overlay, light and clue
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class ThermalScannerItem : BaseItem {
	AudioSource thermalDisruptionStaticAudioSource;
	ThermalStats thermalStats;

	Coroutine equipCoroutine;

	/// <summary>
	/// Acts only when the player has nothing highlighted, and then passes null to CollectClue.
	/// </summary>
	public override void Use ()
		{
		if (Singleton<PlayerController>.instance.GetCurrentHighlightedObject() == null)
			{
			Singleton<PlayerController>.instance.CollectClue(null);
			}
		}

	/// <summary>
	/// The thermal switch-over that EquipCo runs after the delay: panel selection, equip sound,
	/// vision, overlay, torch off, thermal light on, highlight cleared and thermal clues shown.
	/// </summary>
	void EquippedGadget ()
		{
		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowEmfScanner(false);
		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowParabolicMicScanner(false);
		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowThermalScanner(true);

		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.EquippedThermal);
		Singleton<CameraController>.instance.EnableThermalVision(true);
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowThermalOverlay(true);
		Singleton<PlayerController>.instance.GetInventory().TurnTorchOff(true, false, true);
		Singleton<PlayerController>.instance.GetInventory().GetThermalLight().gameObject.SetActive(true);
		Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject(true);

		Singleton<ClueController>.instance.ShowThermalClues(true);
		}

	/// <summary>
	/// The static starts immediately here, before the equip delay, and the null check keeps a
	/// second equip from stacking another looped source.
	/// </summary>
	public override void Equipped ()
		{
		thermalStats = (ThermalStats) inventoryItem.itemStats;

		if (thermalDisruptionStaticAudioSource == null)
			{
			thermalDisruptionStaticAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.ParabolicNoiseStatic, Vector3.zero);
			}

		Singleton<UIController>.instance.GetPanel<GameUIPanel>().SetThermalGadgetStats((ThermalStats) inventoryItem.itemStats);

		go = GameObject.Instantiate(inventoryItem.itemStats.handModelPrefab) as GameObject;

		MouseCursors.ShowMouse(false);
		if (equipCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(equipCoroutine);
			}
		equipCoroutine = Singleton<GameController>.instance.StartCoroutine(EquipCo());

		base.Equipped();
		}


	IEnumerator EquipCo ()
		{
		// If Unequipped stops this coroutine first, EquippedGadget never runs for this equip.
		yield return new WaitForSeconds(thermalStats.equipDelay);

		Singleton<PlayerController>.instance.GetAnimationController().EquipEmf();

		EquippedGadget();

		}

	/// <summary>
	/// The reversal steps run whether or not EquipCo reached EquippedGadget, so they also run when
	/// the equip delay had not yet passed.
	/// </summary>
	public override void Unequipped (bool skipUnequipAnimation = false)
		{
		if (equipCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(equipCoroutine);
			}
		if (thermalDisruptionStaticAudioSource != null)
			{
			thermalDisruptionStaticAudioSource.Stop();
			thermalDisruptionStaticAudioSource = null;
			}
		Singleton<PlayerController>.instance.GetAnimationController().UnequipEmf();

		Singleton<CameraController>.instance.EnableThermalVision(false);
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowThermalOverlay(false);
		Singleton<PlayerController>.instance.GetInventory().TurnTorchOn(true, true, false);
		Singleton<PlayerController>.instance.GetInventory().GetThermalLight().gameObject.SetActive(false);

		Singleton<ClueController>.instance.ShowThermalClues(false);

		MouseCursors.ShowMouse(true);

		base.Unequipped(skipUnequipAnimation);
		}


	public override void Update ()
		{
		float thermalReliability = thermalStats.reliability * Singleton<PlayerStats>.instance.GetGadgetReliabilityBonus(GadgetType.Thermal);
		// Same mapping as the other gadgets: reliability 150 with interference 20 clamps
		// (150-20)/100 to 1, giving noise 0 and a silent static.
		float reliabilityNoise = 1 - Mathf.Clamp01((thermalReliability - Singleton<GameController>.instance.LevelInterference) / 100);

		if (thermalDisruptionStaticAudioSource != null)
			{
			thermalDisruptionStaticAudioSource.volume = reliabilityNoise;
			}
		}
	}
