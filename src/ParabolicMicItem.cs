/*
 * Drives a parabolic-microphone gadget: after an equip delay it switches the equipment panel to
 * the microphone scanner, shows the on-screen icon and starts a looped static sound. Every Update
 * it turns the gadget's range and reliability into a noise level, rates each microphone clue by
 * its flat distance to the player and its distance to the cursor, and writes the product of the
 * two as that clue's volume. The loudest background, player and cursor values found in that pass
 * are sent to the scanner panel. Unequipping stops the pending equip step, hides the UI, silences
 * every microphone clue and stops the static.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParabolicMicItem : BaseItem {
	float parabolicMicNormalizedPlayerVolume;
	float parabolicMicNormalizedCursorVolume;
	/// <summary>
	/// Handle of the running icon coroutine, kept so a second start can stop the first and
	/// Unequipped can stop it before hiding the icon.
	/// </summary>
	Coroutine parabolicMicShowIconCoroutine;
	/// <summary>
	/// Looped static started by EquipCo and stopped and nulled by Unequipped; Update sets its
	/// volume only while it exists.
	/// </summary>
	AudioSource parabolicDisruptionStaticAudioSource;

	float parabolicMicHintTimer;
	ParabolicStats parabolicStats;

	Coroutine equipCoroutine;

	/// <summary>
	/// Shows the icon fully transparent, waits one fixed-update step, then sets it to white, so the
	/// icon becomes visible one physics step after it is enabled.
	/// </summary>
	IEnumerator ShowParabolicIconCo ()
		{
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowParabolicMicIcon(true);
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().SetParabolicMicIconColor(new Color(0, 0, 0, 0));
		yield return new WaitForFixedUpdate();
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().SetParabolicMicIconColor(Color.white);
		}

	/// <summary>
	/// Only the hand model and the mouse cursor change at once; the panels, icon and audio wait for
	/// EquipCo. A still-pending equip coroutine is stopped before a new one starts, so repeated
	/// equips leave only one delay running.
	/// </summary>
	public override void Equipped ()
		{
		parabolicStats = (ParabolicStats) inventoryItem.itemStats;

		go = GameObject.Instantiate(inventoryItem.itemStats.handModelPrefab) as GameObject;

		MouseCursors.ShowMouse(false);
		if (equipCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(equipCoroutine);
			}
		equipCoroutine = Singleton<GameController>.instance.StartCoroutine(EquipCo());

		base.Equipped();
		}

	/// <summary>
	/// Runs after parabolicStats.equipDelay seconds; if Unequipped stops it first, none of these UI
	/// or audio changes happen.
	/// </summary>
	IEnumerator EquipCo ()
		{
		yield return new WaitForSeconds(parabolicStats.equipDelay);

		if (parabolicMicShowIconCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(parabolicMicShowIconCoroutine);
			}
		parabolicMicShowIconCoroutine = Singleton<GameController>.instance.StartCoroutine(ShowParabolicIconCo());

		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowEmfScanner(false);
		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowParabolicMicScanner(true);
		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowThermalScanner(false);
		Singleton<PlayerController>.instance.GetAnimationController().EquipEmf();

		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.EquippedParabolic, Vector3.zero);
		// The null check keeps a second equip from starting another looped static while one is
		// already playing.
		if (parabolicDisruptionStaticAudioSource == null)
			{
			parabolicDisruptionStaticAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.ParabolicNoiseStatic, Vector3.zero);
			}
		}

	public override void Unequipped (bool skipUnequipAnimation = false)
		{
		// Stopping the pending coroutine keeps a late EquipCo from showing the scanner or starting
		// the static after the gadget is put away.
		if (equipCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(equipCoroutine);
			}

		Singleton<PlayerController>.instance.GetAnimationController().UnequipEmf();
		MouseCursors.ShowMouse(true);
		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowParabolicMicScanner(false);
		if (parabolicMicShowIconCoroutine != null)
			{
			Singleton<GameController>.instance.StopCoroutine(parabolicMicShowIconCoroutine);
			}
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowParabolicMicIcon(false);

		// Every microphone clue is set to volume 0, so none keeps the last volume that Update gave
		// it.
		List<ClueMono> importantClues = Singleton<ClueController>.instance.GetAllImportantClues().Where(clue => clue.InvestigationClueType == InvestigationClueType.ParabolicMic).ToList();
		foreach (ClueMono clue in importantClues)
			{
			clue.AdjustParabolicMicCursorVolume(0);
			}
		if (parabolicDisruptionStaticAudioSource != null)
			{
			parabolicDisruptionStaticAudioSource.Stop();
			parabolicDisruptionStaticAudioSource = null;
			}

		base.Unequipped(skipUnequipAnimation);
		}

	/// <summary>
	/// Relies on Equipped having set parabolicStats. The noise term goes from 0 when reliability
	/// beats interference by 100 or more to 1 when reliability is at or below interference:
	/// reliability 80 with interference 30 gives (80-30)/100 = 0.5, so noise 0.5.
	/// </summary>
	public override void Update ()
		{
		float parabolicMicRange = parabolicStats.range * Singleton<PlayerStats>.instance.GetGadgetRangeBonus(GadgetType.Parabolic);
		float parabolicMicReliability = parabolicStats.reliability * Singleton<PlayerStats>.instance.GetGadgetReliabilityBonus(GadgetType.Parabolic);
		float reliabilityNoise = 1 - Mathf.Clamp01((parabolicMicReliability - Singleton<GameController>.instance.LevelInterference) / 100);

		if (parabolicDisruptionStaticAudioSource != null)
			{
			// Static volume is the noise level plus a variance taken from the game settings.
			parabolicDisruptionStaticAudioSource.volume = reliabilityNoise + Singleton<GameSettings>.instance.GetParabolicStaticNoiseVariance();
			}

		List<ClueMono> importantClues = Singleton<ClueController>.instance.GetAllImportantClues().Where(clue => clue.InvestigationClueType == InvestigationClueType.ParabolicMic).ToList();
		float maxParabolicMicBackgroundNormalizedVolume = 0f;
		float maxParabolicMicPlayerNormalizedVolume = 0f;
		float maxParabolicMicCursorNormalizedVolume = 0f;

		foreach (ClueMono clue in importantClues)
			{
			float playerDistanceNormalizedVolume = 0f;
			// Distance is measured on the horizontal X-Z plane only; height is handled by the
			// check below.
			float distanceFromPlayer = Vector2.Distance(new Vector2(clue.transform.position.x, clue.transform.position.z), new Vector2(Singleton<PlayerController>.instance.transform.position.x, Singleton<PlayerController>.instance.transform.position.z));

			// A clue more than 2.75 units above the player counts as infinitely far, which the
			// clamp below turns into the full range and so volume 0; clues below the player are
			// not excluded by this check.
			if (clue.transform.position.y >= Singleton<PlayerController>.instance.transform.position.y && clue.transform.position.y - Singleton<PlayerController>.instance.transform.position.y > 2.75f)
				{
				distanceFromPlayer = float.PositiveInfinity;
				}

			distanceFromPlayer = Mathf.Clamp(distanceFromPlayer, 0, parabolicMicRange);

			// Within the minimum player range the volume is full; beyond it, it falls linearly to
			// 0 at the gadget range. With range 10 and minimum 2, a distance of 6 gives 1 -
			// (6-2)/8 = 0.5.
			if (distanceFromPlayer < Singleton<GameSettings>.instance.ParabolicMicPlayerRange.min)
				{
				playerDistanceNormalizedVolume = 1f;
				}
			else
				{
				float adjustedRange = parabolicMicRange - Singleton<GameSettings>.instance.ParabolicMicPlayerRange.min;
				playerDistanceNormalizedVolume = Mathf.Clamp01(1f - ((distanceFromPlayer - Singleton<GameSettings>.instance.ParabolicMicPlayerRange.min) / adjustedRange));
				}

			float cursorDistanceNormalizedVolume = 0f;
			float cursorDistanceFromClue = Singleton<ClueController>.instance.GetCursorDistanceFromClue(clue);
			// The cursor term counts only for a showing clue whose cursor distance is below range
			// minus the cursor-range maximum and whose collider centre is within range of the
			// player in full 3D.
			if (clue.IsShowing() && cursorDistanceFromClue < (parabolicMicRange - Singleton<GameSettings>.instance.ParabolicMicCursorRange.max) && Vector3.Distance(clue.myGameObject.GetCollider().bounds.center, Singleton<PlayerController>.instance.transform.position) < parabolicMicRange)
				{
				if (cursorDistanceFromClue < Singleton<GameSettings>.instance.ParabolicMicCursorRange.min)
					{
					cursorDistanceNormalizedVolume = 1f;
					}
				else
					{
					// The falloff spans range minus cursor max minus cursor min: with range 10,
					// max 2 and min 1 the span is 7, so a cursor distance of 4.5 gives 1 -
					// (4.5-1)/7 = 0.5.
					var adjustedRange = parabolicMicRange - Singleton<GameSettings>.instance.ParabolicMicCursorRange.max - Singleton<GameSettings>.instance.ParabolicMicCursorRange.min;
					cursorDistanceNormalizedVolume = Mathf.Clamp01(1f - ((cursorDistanceFromClue - Singleton<GameSettings>.instance.ParabolicMicCursorRange.min) / adjustedRange));
					}
				}
			else
				{
				cursorDistanceNormalizedVolume = 0f;
				}

			// A clue is loud only when the player is near it and the cursor points at it, since
			// either factor at 0 silences it.
			clue.AdjustParabolicMicCursorVolume(playerDistanceNormalizedVolume * cursorDistanceNormalizedVolume);

			// The three maxima are tracked separately, so the player and cursor maxima used below
			// can come from different clues.
			if (clue.ParabolicMicBackgroundNormalizedVolume > maxParabolicMicBackgroundNormalizedVolume)
				maxParabolicMicBackgroundNormalizedVolume = clue.ParabolicMicBackgroundNormalizedVolume;
			if (playerDistanceNormalizedVolume > maxParabolicMicPlayerNormalizedVolume)
				maxParabolicMicPlayerNormalizedVolume = playerDistanceNormalizedVolume;
			if (cursorDistanceNormalizedVolume > maxParabolicMicCursorNormalizedVolume)
				maxParabolicMicCursorNormalizedVolume = cursorDistanceNormalizedVolume;
			}

		var resultingGlobalAudioVolume = (maxParabolicMicBackgroundNormalizedVolume + reliabilityNoise);
		// Both readings add the same noise term, so low reliability raises the two scanner levels
		// even with no clue nearby.
		var resultingCursorAudioVolume = ((maxParabolicMicPlayerNormalizedVolume * maxParabolicMicCursorNormalizedVolume) + reliabilityNoise);

		Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().UpdateParabolicMicScanner(resultingGlobalAudioVolume, resultingCursorAudioVolume);
		}
	}
