/*
 * Drives a held EMF scanner. Equipping spawns the hand model and, after a delay coroutine, shows
 * the scanner panel, starts four looped audio sources and switches the cursor and animation.
 * Unequipping stops that coroutine, hides the panel, and stops and clears each source. Every
 * frame, Update turns the distance to the nearest relevant clue from the player and from the
 * cursor, plus level interference, into intensities. These intensities set audio volume and pitch,
 * the UI meters and the scanner lights.
 */
using UnityEngine;
using static UnityEngine.Object;
using System.Collections;

public class EmfItem : BaseItem 
{
    AudioSource emfBackgroundStaticAudioSource;
    AudioSource emfForegroundStaticAudioSource;
    AudioSource emfCursorAudioSource;
    AudioSource emfDisruptionStaticAudioSource;
    EmfScannerLights emfScannerLights;
    EmfStats emfStats;
    /// <summary>
    /// Kept so a later Equipped or Unequipped can stop a delay that is still pending from an
    /// earlier equip.
    /// </summary>
    Coroutine equipCoroutine;

    public override void Equipped() 
    {
        emfStats = (EmfStats)inventoryItem.itemStats;
        go = Instantiate(inventoryItem.itemStats.handModelPrefab);
        if (equipCoroutine != null)
        {
            Singleton<GameController>.instance.StopCoroutine(equipCoroutine);
        }
        equipCoroutine = Singleton<GameController>.instance.StartCoroutine(EquipCo());
        base.Equipped();
    }

    IEnumerator EquipCo()
    {
        yield return new WaitForSeconds(emfStats.equipDelay);
        // The scanner lights are looked up only after equipDelay has passed.
        emfScannerLights = go.GetComponentInChildren<EmfScannerLights>();
        Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowEmfScanner(true);
        Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowParabolicMicScanner(false);
        Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowThermalScanner(false);
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.EquippedEmf, Vector3.zero);

        // Each looped source starts only when its field is null, so repeated equips do not stack a
        // second loop of the same sound; Unequipped nulls the fields so the next equip starts them
        // again.
        if (emfBackgroundStaticAudioSource == null)
        {
            emfBackgroundStaticAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.EmfBackgroundStatic, Vector3.zero);
        }

        if (emfDisruptionStaticAudioSource == null)
        {
            emfDisruptionStaticAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.EmfNoiseStatic, Vector3.zero);
        }

        if (emfForegroundStaticAudioSource == null)
        {
            emfForegroundStaticAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.EmfForegroundStatic, Vector3.zero);
        }

        if (emfCursorAudioSource == null)
        {
            emfCursorAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.EmfBuzzer, Vector3.zero);
        }

        Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject(true);
        MouseCursors.UpdateMouseIcon(CursorType.EmfScanner);
        Singleton<PlayerController>.instance.GetAnimationController().EquipEmf();
    }

    public override void Unequipped(bool skipUnequipAnimation = false)
    {
        if (equipCoroutine != null)
        {
            Singleton<GameController>.instance.StopCoroutine(equipCoroutine);
        }

        Singleton<PlayerController>.instance.GetAnimationController().UnequipEmf();

        Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().ShowEmfScanner(false);
        // Each source is stopped and its field nulled, so EquipCo creates a fresh loop next time
        // and Update skips volume writes in the meantime.
        if (emfBackgroundStaticAudioSource != null)
        {
            emfBackgroundStaticAudioSource.Stop();
            emfBackgroundStaticAudioSource = null;
        }

        if (emfDisruptionStaticAudioSource != null)
        {
            emfDisruptionStaticAudioSource.Stop();
            emfDisruptionStaticAudioSource = null;
        }

        if (emfForegroundStaticAudioSource != null)
        {
            emfForegroundStaticAudioSource.Stop();
            emfForegroundStaticAudioSource = null;
        }

        if (emfCursorAudioSource != null)
        {
            emfCursorAudioSource.Stop();
            emfCursorAudioSource = null;
        }
        base.Unequipped(skipUnequipAnimation);
    }

    public override void Update() 
    {
        // Effective range and reliability are the item's base stats scaled by the player's EMF
        // gadget bonuses.
        float range = emfStats.range * Singleton<PlayerStats>.instance.GetGadgetRangeBonus(GadgetType.Emf);
        float reliability = emfStats.reliability * Singleton<PlayerStats>.instance.GetGadgetReliabilityBonus(GadgetType.Emf);
        float playerIntensity = 0;
		ClosestClue playerClosestClue = Singleton<ClueController>.instance.GetDistanceFromClosestImportantClue(Singleton<PlayerController>.instance, ItemType.Emf);
		// playerIntensity ramps over the outer range: it is 1 inside min and falls linearly to 0
		// at max. For example, with min 2, max 10 and distance 6, it is 1 - (6-2)/8 = 0.5.
		playerClosestClue.distance = Mathf.Clamp(playerClosestClue.distance, 0, Singleton<GameSettings>.instance.EmfPlayerOuterRange.max);
        if (playerClosestClue.distance < Singleton<GameSettings>.instance.EmfPlayerOuterRange.min)
        {
            playerIntensity = 1;
        }
        else
        {
            float maxDistance = Singleton<GameSettings>.instance.EmfPlayerOuterRange.max - Singleton<GameSettings>.instance.EmfPlayerOuterRange.min;
            playerIntensity = Mathf.Clamp01(1 - ((playerClosestClue.distance - Singleton<GameSettings>.instance.EmfPlayerOuterRange.min) / maxDistance));
        }

        float baseIntensity = 0;
        // The distance, already clamped to the outer max, is clamped again to the item range, and
        // baseIntensity uses the inner-range min with range as the far end. For example, with
        // inner min 1, range 5 and distance 3, it is 1 - 2/4 = 0.5, and a distance of 5 or more
        // gives 0.
        playerClosestClue.distance = Mathf.Clamp(playerClosestClue.distance, 0, range);
        if (playerClosestClue.distance < Singleton<GameSettings>.instance.EmfPlayerInnerRange.min)
        {
            baseIntensity = 1;
        }
        else
        {
            float maxDistance = range - Singleton<GameSettings>.instance.EmfPlayerInnerRange.min;
            baseIntensity = Mathf.Clamp01(1 - ((playerClosestClue.distance - Singleton<GameSettings>.instance.EmfPlayerInnerRange.min) / maxDistance));
        }

        float cursorIntensity = 0;
		ClosestClue cursorClosestClue = Singleton<ClueController>.instance.GetCursorDistanceFromClosestImportantClue(ItemType.Emf);
        // Cursor intensity counts only when both lookups found a clue and the cursor's clue lies
        // within range of the player; in every other case it stays 0.
        if (playerClosestClue.clue != null && cursorClosestClue.clue != null)
        {
            if(Vector3.Distance(cursorClosestClue.clue.GetCenterPosition(), Singleton<PlayerController>.instance.transform.position) < range)
            {
                if (cursorClosestClue.distance < Singleton<GameSettings>.instance.EmfCursorRange.min)
                {
                    cursorIntensity = 1;
                }
                else
                {
                    // The span is range minus both cursor-range bounds. With range 5, min 0.5 and
                    // max 1, the span is 3.5, so a cursor distance of 2.25 gives 1 - 1.75/3.5 =
                    // 0.5.
                    float maxDistance = range - Singleton<GameSettings>.instance.EmfCursorRange.max - Singleton<GameSettings>.instance.EmfCursorRange.min;
                    cursorIntensity = Mathf.Clamp01(1 - ((cursorClosestClue.distance - Singleton<GameSettings>.instance.EmfCursorRange.min) / maxDistance));
                }
            }
        }
        else
        {
            cursorIntensity = 0;
        }

        if (emfForegroundStaticAudioSource != null)
        {
            emfForegroundStaticAudioSource.volume = Singleton<AudioEventData>.instance.EmfForegroundStatic.volume * playerIntensity;
        }

        // Disruption grows as reliability falls toward the level interference, measured over 100
        // points. Reliability 80 with interference 30 gives 1 - 0.5 = 0.5, and interference at or
        // above reliability gives 1.
        float disruptionIntensity = 1 - Mathf.Clamp01((reliability - Singleton<GameController>.instance.LevelInterference) / 100);
        if (emfDisruptionStaticAudioSource != null)
        {
            // Unlike the other sources, this volume is not scaled by the clip's own volume; the
            // value from GetEmfStaticNoiseVariance is added on top.
            emfDisruptionStaticAudioSource.volume = disruptionIntensity + Singleton<GameSettings>.instance.GetEmfStaticNoiseVariance();
        }

        if (emfCursorAudioSource != null)
        {
            // The buzzer follows the product of cursor and base intensity, so it is loud and
            // high-pitched only when the cursor is near a clue and the player is within close
            // range.
            emfCursorAudioSource.volume = Singleton<AudioEventData>.instance.EmfBuzzer.volume * cursorIntensity * baseIntensity;
            emfCursorAudioSource.pitch = Mathf.Lerp(Singleton<GameSettings>.instance.EmfPitchRange.min, Singleton<GameSettings>.instance.EmfPitchRange.max, cursorIntensity * baseIntensity);
        }

        // Both meters add disruption to their signal, so the values passed can go above 1: a 0.9
        // signal plus 0.5 disruption gives 1.4.
        Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().UpdateEmfScanner(playerIntensity + disruptionIntensity,
            (cursorIntensity * baseIntensity) + disruptionIntensity);
        emfScannerLights.intensity = (cursorIntensity * baseIntensity) + disruptionIntensity;
    }
}
