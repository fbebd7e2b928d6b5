/*
 * Runs the in-game HUD. Initialize looks up the child objects and UIController elements once.
 * After that, game systems call the public methods to show damage and effect popups, health and
 * item icons, the interaction timer, messages, the difficulty window and gadget overlays. The
 * mission-end paths score each configured mission reward, apply any death or retreat penalty and
 * pass the results to PostGameStatsController. When the game was loaded from the menu, they also
 * save player data and go back to job selection. The state kept between calls is the damage popup
 * pool, a per-target damage tracker and coroutine handles that stop a second timer, message or
 * icon pulse from overlapping the first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameUIPanel : UIPanel {

	public delegate void OnCompletedMissionEvent ();
	/// <summary>
	/// Starts as an empty delegate, so CheckMissionCompletionStatus can raise it without a null
	/// check. It fires at most once while the completion prompt stays active.
	/// </summary>
	public OnCompletedMissionEvent OnCompletedMission = delegate { };

	private Text playerMessageText;
	private GameObject bigMessageGo;
	private Image interactionTimerImage;
	private Image interactionTimerPercentageImage;
	private GameObject enemyHealthBar;
	private GameObject bossHealthbar;
	private UiPlayerHealthRemoved uiPlayerHealthRemoved;
	private Image playerHealthFillImage;
	private Image playerHealthRemovedImage;
	private Image enemyAgroFillImage;
	private GameObject medkitIconGo;
	private GameObject stimpackIconGo;
	private GameObject throwableGo;
	private GameObject completedMissionGo;
	private GameObject retreatedMissionGo;
	private Coroutine showMessageCo;
	private Coroutine interactionTimerCoroutine;
	private UiGadgetThermal thermalGadget;
	private GameObject parabolicMicRecordGo;
	private Image parabolicMicRecordIcon;
	private UiFollowMouse parabolicMicRecordCursorMouseFollow;
	private GameObject difficultyGo;
	private GameObject startGameMessageGo;
	private GameObject retreatCancelMessageGo;
	private GameObject arrowIndicatorGo;
	private GameObject damageNumberPopupGo;
	/// <summary>
	/// Reusable damage popups. ShowDamageNumber takes the first inactive entry and adds a new clone
	/// only when none is free. Entries are never removed, and null entries are skipped.
	/// </summary>
	private List<GameObject> damageNumberPool = new List<GameObject>();
	/// <summary>
	/// Keyed by the target transform's instance ID. Each entry keeps the running damage total, the
	/// time the merge window closes and the popup now showing, so quick hits on one target merge
	/// into one number.
	/// </summary>
	private Dictionary<int, DamageNumberTracker> damageNumberEnemyTracker = new Dictionary<int, DamageNumberTracker>();
	private GameObject completedMissionPrompt;
	/// <summary>
	/// Bar height per point of base health. It is set by SetHealthBarSize and read by
	/// UpdatePlayerMaxHealth, and stays zero until SetHealthBarSize has run.
	/// </summary>
	private float healthSizeLengthPerHealth;
	/// <summary>
	/// One handle shared by the medkit, stimpack and throwable icons. While any pulse runs, updates
	/// to any of the three icons start no new pulse; the handle is cleared when the pulse ends.
	/// </summary>
	private Coroutine pulseThrowableIconCoroutine;

	public void ShowRetreatCancelMessage (bool state) {
		retreatCancelMessageGo.SetActive (state);
	}

	public ArrowIndicatorUI SetupArrowIndicator (GameObject trapItemGo) {
		// Each call clones the arrow template under the same parent, so every trap item gets its
		// own indicator, which is returned to the caller.
		GameObject arrowGo = Instantiate (arrowIndicatorGo, arrowIndicatorGo.transform.parent);
		ArrowIndicatorUI arrowIndicatorUi = arrowGo.GetComponentInChildren<ArrowIndicatorUI> ();
		arrowIndicatorUi.SetTarget (trapItemGo);
		return arrowIndicatorUi;
	}

	public void ShowPlayerEffectText (Transform targetTrans, Vector2 offset, string text, Color color, MyAudioEventData myAudioEvent = null) {
		// Not pooled: each call makes a fresh popup and destroys it 2.5 s later. The clone stays
		// inactive while it is set up, so it first appears with its target, colour and scale
		// already applied.
		GameObject go = Instantiate (damageNumberPopupGo, damageNumberPopupGo.transform.parent);
		go.SetActive (false);
		TranslateFollowUI translateFollowUi = go.GetComponent<TranslateFollowUI> ();
		// A null renderer makes the popup follow the transform, starting from its current
		// position.
		translateFollowUi.targetRenderer = null;
		translateFollowUi.targetTransform = targetTrans;
		translateFollowUi.targetPosition = targetTrans.position;
		translateFollowUi.offset = offset;
		Text uiText = go.GetComponent<Text> ();
		uiText.color = color;
		uiText.text = string.Format ("{0}", text);
		this.PulseIcon (uiText.gameObject);
		go.transform.localScale = damageNumberPopupGo.transform.localScale;
		// The default null event is passed on to PlayAudioEvent unchanged.
		MyEventController.PlayAudioEvent (myAudioEvent);
		go.SetActive (true);
		Destroy (go, 2.5f);
	}

	/// <summary>
	/// Picks a popup from the pool, or clones the template when none is inactive. It places the
	/// popup over the target and, when hits on the same target come in quick succession, shows
	/// their sum in place of separate numbers.
	/// </summary>
	public void ShowDamageNumber (Transform targetTrans, Renderer rend, Vector2 offset, float damage, bool wasCritical) {
		GameObject go = null;
		foreach (GameObject gameObj in damageNumberPool) {
			if (gameObj != null && !gameObj.activeSelf) {
				go = gameObj;
				break;
			}
		}
		if (go == null) {
			go = Instantiate (damageNumberPopupGo, damageNumberPopupGo.transform.parent);
			damageNumberPool.Add (go);
		}
		// The popup is deactivated while it is reconfigured and reactivated as the last step.
		go.SetActive (false);
		TranslateFollowUI translateFollowUi = go.GetComponent<TranslateFollowUI> ();
		translateFollowUi.targetRenderer = rend;
		translateFollowUi.targetTransform = targetTrans;
		// With a renderer, the popup is anchored at the top centre of its bounds, so the number
		// rises above the model and not from its pivot.
		if (rend != null) {
			Vector3 pos = rend.bounds.center;
			pos.y = rend.bounds.max.y;
			translateFollowUi.targetPosition = pos;
		} else {
			translateFollowUi.targetPosition = targetTrans.position;
		}
		translateFollowUi.offset = offset;
		Text text = go.GetComponent<Text> ();
		text.color = wasCritical ? Color.red : Color.white;
		this.PulseIcon(text.gameObject);
		// Critical hits are shown red and 20% larger than the template, with the critical-hit
		// sound.
		go.transform.localScale = wasCritical ? damageNumberPopupGo.transform.localScale * 1.2f : damageNumberPopupGo.transform.localScale;
		if (wasCritical) {
			MyEventController.PlayAudioEvent (Singleton<AudioEventData>.instance.GunCriticalHit);
		}

		int id = targetTrans.GetInstanceID();
		// A live entry means the last hit on this target landed inside the merge window. The
		// earlier popup is hidden and the new one shows the running total.
		if (damageNumberEnemyTracker.ContainsKey (id) && damageNumberEnemyTracker [id].timer >= Time.time) {
			damageNumberEnemyTracker [id].lastDamageNumberGo.SetActive (false);
			damageNumberEnemyTracker [id].cummulativeDamage += damage;
			// Nonzero totals are rounded, and any that round to 0 are shown as 1, so a real hit
			// never reads 0. Example: a stored 3 plus 2.4 gives 5.4, shown as 5.
			if (damageNumberEnemyTracker [id].cummulativeDamage != 0f) {
				damageNumberEnemyTracker [id].cummulativeDamage = Mathf.Round (damageNumberEnemyTracker [id].cummulativeDamage);
				if (damageNumberEnemyTracker [id].cummulativeDamage == 0f) {
					damageNumberEnemyTracker [id].cummulativeDamage = 1f;
				}
			}
			text.text = string.Format("{0}", damageNumberEnemyTracker[id].cummulativeDamage);

		} else {
			// An entry is created on a target's first hit. It is overwritten on later hits but
			// never removed.
			if (!damageNumberEnemyTracker.ContainsKey(id)) {
				var container = new DamageNumberTracker ();
				damageNumberEnemyTracker.Add (id, container);
			}
			// Same rounding for a single hit: 0.3 shows as 1 and 3.4 shows as 3. An exact 0 stays
			// 0. The rounded value becomes the start of the running total.
			if (damage != 0f) {
				damage = Mathf.Round (damage);
				if (damage == 0f) {
					damage = 1f;
				}
			}
			text.text = string.Format("{0}", damage);
			damageNumberEnemyTracker [id].cummulativeDamage = damage;
		}
		// The window is renewed on every hit. Merging therefore continues for as long as each hit
		// comes within CummulativeDamageIndicatorThreshold (plus 0.01 s) of the one before.
		damageNumberEnemyTracker [id].timer = Time.time + Singleton<GameSettings>.instance.CummulativeDamageIndicatorThreshold + 0.01f;
		// Stored so the next merged hit can hide this popup.
		damageNumberEnemyTracker [id].lastDamageNumberGo = go;
		go.SetActive (true);
	}

	/// <summary>
	/// A mission counts as complete only when every configured reward condition holds. Any failing
	/// check clears the flag, and an empty reward list counts as complete.
	/// </summary>
	public bool CheckMissionCompletionStatus () {
		bool hasCompletedMission = true;
		JournalTreeController jTreeController;
		foreach (var mR in GameController.Config.missionsRewards) {
			switch (mR.rewardType) {
			case MissionRewardType.Investigation:
				jTreeController = Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController;
				int numLevelsDeciphered = 0;
				// Counts which of levels 1 to 3 report deciphered and compares that count with
				// numCluesPerLevel.max. Payment in the mission-end methods uses
				// HasDecipheredLevelCorrectly instead.
				for (int i = 1; i <= 3; i++) {
					if (jTreeController.HasDecipheredLevel (i)) {
						numLevelsDeciphered++;
					}
				}
				if (numLevelsDeciphered < GameController.Config.numCluesPerLevel.max) {
					hasCompletedMission = false;
				}
				break;

			case MissionRewardType.KillMinion:
			case MissionRewardType.KillAllMinions:
				// Both kill reward types require every enemy to be dead and every indoor room to
				// have been entered by the player.
				if (!Singleton<HazardController>.instance.HasKilledAllEnemiesInMission () || Singleton<RoomController>.instance.GetRooms().Exists((RoomInfo x) => {return !x.IsOutside && !x.hasPlayerEnteredRoom;})) {
					hasCompletedMission = false;
				}
				break;

			case MissionRewardType.FindAllClues:
				var allJournals = new List<JournalItem> (Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController.GetJournalItems ());
				// Key items are removed from the journal list before the comparison, so they don't
				// count toward totalNumOfClues.
				allJournals.RemoveAll ((JournalItem x) => {return x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.Key;});
				if (allJournals.Count < Singleton<ClueController>.instance.totalNumOfClues) {
					hasCompletedMission = false;
				}
				break;

			case MissionRewardType.KillBoss:
				if (!Singleton<GameController>.instance.didKillBoss) {
					hasCompletedMission = false;
				}
				break;
			}
		}

		// The prompt and event fire only on the first detection, while the prompt is still hidden,
		// and not at all when DisableMissionCompletePrompt is set. The result is returned either
		// way.
		if (!Singleton<GameController>.instance.DisableMissionCompletePrompt)
		if (hasCompletedMission && !completedMissionPrompt.activeSelf) {
			completedMissionPrompt.SetActive (true);
			OnCompletedMission ();
		}
		return hasCompletedMission;
	}

	public void ExitedToMainMenu () {
		Singleton<CameraController>.instance.BlurGameScreen (true);
		MouseCursors.UpdateMouseIcon (CursorType.Generic);
		// All experience gained this mission is taken back before leaving.
		Singleton<GameDataController>.instance.RemoveExperienceFromPlayer (Singleton<GameController>.instance.totalExperienceGainedThisMission);
		Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController.RemoveAllCluesFromExitToMenu ();

		// Quitting saves with zero gold reward.
		if (GameController.DidLoadFromMenu) {
			//update persistent player data
			this.SavePlayerDataFromMission (0, MissionEndedType.QuitToMainMenu);
		}
	}

	/// <summary>
	/// Builds one bonus container per configured reward, in config order. With wasKilled it then
	/// applies the gold, clue and experience penalties before recording stats and leaving the
	/// mission.
	/// </summary>
	public void CompletedMission (bool wasKilled = false) {
		Singleton<CameraController>.instance.BlurGameScreen (true);
		MouseCursors.UpdateMouseIcon (CursorType.Generic);

		int totalCluesRemoved = 0;
		int totalGoldLost = 0;
		int currentExperienceLost = 0;
		var missionBonuses = new List<MissionRewardBonusContainer> ();

		int bonus = 0;
		int totalRewards = 0;
		foreach (var mR in GameController.Config.missionsRewards) {
			switch (mR.rewardType) {
			case MissionRewardType.Investigation:
				bonus = 0;
				JournalTreeController jTreeController = Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController;
				int numLevelsDeciphered = 0;
				for (int i = 1; i <= 3; i++) {
					if (jTreeController.HasDecipheredLevelCorrectly (i)) {
						numLevelsDeciphered++;
					}
				}
				// Pays the reward's bonus once for each correctly deciphered level. Example: 2
				// correct levels at 100 each gives 200.
				bonus += (numLevelsDeciphered * mR.bonus);
				break;

			case MissionRewardType.KillMinion:
				bonus = 0;
				// Pays once for each entry in enemiesKilledContainer that
				// HasKilledPackOfMinionWithId confirms.
				foreach (var killedPair in Singleton<GameController>.instance.enemiesKilledContainer) {
					if (Singleton<HazardController>.instance.HasKilledPackOfMinionWithId (killedPair.Key, killedPair.Value)) {
						bonus += mR.bonus;
					}
				}
				break;

			case MissionRewardType.KillAllMinions:
				bonus = 0;
				if (Singleton<HazardController>.instance.HasKilledAllEnemiesInMission ()) {
					bonus += mR.bonus;
				}
				break;

			case MissionRewardType.FindAllClues:
				bonus = 0;
				var allJournals = new List<JournalItem> (Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController.GetJournalItems ());
				allJournals.RemoveAll ((JournalItem x) => {return x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.Key;});
				if (allJournals.Count >= Singleton<ClueController>.instance.totalNumOfClues) {
					bonus += mR.bonus;
				}
				break;

			case MissionRewardType.KillBoss:
				bonus = 0;
				if (Singleton<GameController>.instance.didKillBoss) {
					bonus += mR.bonus;
				}
				break;
			}

			var container = new MissionRewardBonusContainer ();
			container.missionRewardType = mR.rewardType;
			container.bonus = bonus;
			missionBonuses.Add (container);
			totalRewards += bonus;

		}

		if (wasKilled) {
			//player 'dies'
			//lose gold, lose clues
			completedMissionGo.SetActive (false);

			// The death multiplier is the share of gold kept. Example: 300 in rewards at 0.75
			// loses floor(75) = 75 and keeps 225.
			totalGoldLost = Mathf.FloorToInt (totalRewards * (1f - RpgDataConfigs.so.goldDeathPenaltyMulti));
			totalCluesRemoved = Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController.RemoveRandomCluesFromDeath ();
			//lose percentage experience
			currentExperienceLost = Mathf.FloorToInt(Singleton<GameController>.instance.totalExperienceGainedThisMission * (1f - RpgDataConfigs.so.xpDeathPenaltyMulti));
			// When the config forbids dropping a level, the loss is capped at experience above the
			// current level's threshold. Example: 1200 experience with a 1000 threshold caps a 350
			// loss at 200.
			if (!RpgDataConfigs.so.canXpDeathPenaltyGoBelowLevel) {
				int maxExpPlayerCanLoseWithoutFalling = Singleton<GameDataController>.instance.gameData.playerData.experience -
														RpgDataConfigs.so.GetExperienceNeededForLevel(Singleton<GameDataController>.instance.gameData.playerData.level);
				currentExperienceLost = Mathf.Min(maxExpPlayerCanLoseWithoutFalling, currentExperienceLost);
			}

			// Gold is cut from the reward before it is saved. Experience is deducted right away.
			totalRewards -= totalGoldLost;

			Singleton<GameDataController>.instance.RemoveExperienceFromPlayer (currentExperienceLost);
		}

		// Stats are recorded before any saving or scene change, so the post-game screen has them
		// when it loads.
		PostGameStatsController.SetPostGameStats (missionBonuses, totalRewards, totalGoldLost, totalCluesRemoved, currentExperienceLost, wasKilled);

		//load back to job selection screen
		if (GameController.DidLoadFromMenu) {
			//update persistent player data
			this.SavePlayerDataFromMission (totalRewards, wasKilled ? MissionEndedType.Died : MissionEndedType.Completed);

			// The flag passed here tells job selection that the player was killed.
			Singleton<GameController>.instance.LoadBackToJobSelection (wasKilled);
		} else {
			// Without a menu load there is nothing to save. The loading screen and wake-up
			// sequence play whether or not the player was killed.
			Singleton<LoadingScreenController>.instance.ShowLoadingScreenInstant ();
			Singleton<LoadingScreenController>.instance.PlayWasKilledWakeUpSequence ();
		}
	}

	/// <summary>
	/// Scores rewards the same way as CompletedMission. It then keeps only the retreat share of the
	/// gold, with no clue or experience loss, and reports zero losses to the stats screen.
	/// </summary>
	public void RetreatedMission () {
		Singleton<CameraController>.instance.BlurGameScreen (true);
		MouseCursors.UpdateMouseIcon (CursorType.Generic);

		var missionBonuses = new List<MissionRewardBonusContainer> ();

		int bonus = 0;
		int totalRewards = 0;
		foreach (var mR in GameController.Config.missionsRewards) {
			switch (mR.rewardType) {
			case MissionRewardType.Investigation:
				bonus = 0;
				JournalTreeController jTreeController = Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController;
				int numLevelsDeciphered = 0;
				for (int i = 1; i <= 3; i++) {
					if (jTreeController.HasDecipheredLevelCorrectly (i)) {
						numLevelsDeciphered++;
					}
				}
				bonus += (numLevelsDeciphered * mR.bonus);
				break;

			case MissionRewardType.KillMinion:
				bonus = 0;
				foreach (var killedPair in Singleton<GameController>.instance.enemiesKilledContainer) {
					if (Singleton<HazardController>.instance.HasKilledPackOfMinionWithId (killedPair.Key, killedPair.Value)) {
						bonus += mR.bonus;
					}
				}
				break;

			case MissionRewardType.KillAllMinions:
				bonus = 0;
				if (Singleton<HazardController>.instance.HasKilledAllEnemiesInMission ()) {
					bonus += mR.bonus;
				}
				break;

			case MissionRewardType.FindAllClues:
				bonus = 0;
				var allJournals = new List<JournalItem> (Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController.GetJournalItems ());
				allJournals.RemoveAll ((JournalItem x) => {return x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.Key;});
				if (allJournals.Count >= Singleton<ClueController>.instance.totalNumOfClues) {
					bonus += mR.bonus;
				}
				break;

			case MissionRewardType.KillBoss:
				bonus = 0;
				if (Singleton<GameController>.instance.didKillBoss) {
					bonus += mR.bonus;
				}
				break;
			}

			totalRewards += bonus;

			var container = new MissionRewardBonusContainer ();
			container.missionRewardType = mR.rewardType;
			container.bonus = bonus;
			missionBonuses.Add (container);
		}

		// Example: 200 in rewards with a multiplier of 0.6 gives a penalty of floor(80) = 80,
		// leaving 120. The penalty is not reported as gold lost.
		int penalty = Mathf.FloorToInt(totalRewards * (1f - RpgDataConfigs.so.retreatPenaltyMultiplier));
		totalRewards -= penalty;

		PostGameStatsController.SetPostGameStats (missionBonuses, totalRewards, 0, 0, 0, false);

		//load back to job selection screen
		if (GameController.DidLoadFromMenu) {
			//update persistent player data
			this.SavePlayerDataFromMission (totalRewards, MissionEndedType.Retreated);

			// Without a menu load, this method records stats and does nothing more.
			Singleton<GameController>.instance.LoadBackToJobSelection (false, true);
		}
	}

	private void SavePlayerDataFromMission (int totalRewards, MissionEndedType missionEndType) {
		// MissionEnded runs before the summary's stats, signs and expenses are read for analytics
		// below.
		GameController.missionSummaryContainer.MissionEnded ();

		JournalTreeController jTreeController = Singleton<UIController>.instance.GetPanel<JournalUIPanel> ().journalTreeController;
		// Journal items, gold and item usage are written to the persistent player data.
		// Effect-based stats are then cleared.
		Singleton<GameDataController>.instance.AddJournalItemsToPlayer (jTreeController.GetJournalItems());
		//add player gold reward
		Singleton<GameDataController>.instance.AddGoldToPlayer (totalRewards);
		//update item usage
		Singleton<GameDataController>.instance.UpdateItemsBasedOnLevelUsage (Singleton<ItemDatabase>.instance.GetAllItems());

		Singleton<PlayerStats>.instance.ClearEffectBasedStats ();

		AnalyticsController.SetTotalGoldAndExpFromMission (totalRewards, 
			GameController.missionSummaryContainer.stats.experienceGained, 
			GameController.missionSummaryContainer.signs.totalWorth,
			GameController.missionSummaryContainer.expenses);
		AnalyticsController.TrackMissionCompleteEvent (missionEndType);
	}

	/// <summary>
	/// Makes the timer follow the given object and restarts it from empty. A timer already running
	/// is stopped, so only one fills at a time.
	/// </summary>
	public void ShowInteractionTimer (GameObject go, float delay) {
		interactionTimerImage.GetComponent<TranslateFollowUI> ().targetTransform = go.transform;
		interactionTimerPercentageImage.fillAmount = 0f;
		interactionTimerImage.gameObject.SetActive (true);
		if (interactionTimerCoroutine != null) {
			StopCoroutine (interactionTimerCoroutine);
		}
		interactionTimerCoroutine = StartCoroutine (InteractionTimerCo (delay));
	}

	/// <summary>
	/// Cancels the fill and hides the timer. Clearing the handle means a later show has nothing
	/// stale to stop.
	/// </summary>
	public void HideInteractionTimer () {
		if (interactionTimerCoroutine != null) {
			StopCoroutine (interactionTimerCoroutine);
			interactionTimerCoroutine = null;
		}
		interactionTimerImage.gameObject.SetActive (false);
	}

	/// <summary>
	/// There is one shared boss bar, which is activated and returned. Each normal bar is a new
	/// clone under the template's parent. Its local scale is reset to one because SetParent keeps
	/// world scale by default. Both templates are looked up again if their fields are null.
	/// </summary>
	public HealthBar CreateEnemyHealthBar (bool isBoss) {
		if (isBoss) {
			if (bossHealthbar == null) {
				bossHealthbar = transform.FindChild ("BossHealthbar").gameObject;
			}
			bossHealthbar.gameObject.SetActive (true);
			return bossHealthbar.GetComponent<HealthBar> ();
		} else {
			if (enemyHealthBar == null) {
				enemyHealthBar = transform.FindChild ("EnemyHealthbar").gameObject;
			}
			GameObject go = Instantiate (enemyHealthBar);
			go.transform.SetParent (enemyHealthBar.transform.parent);
			go.transform.localScale = Vector3.one;
			return go.GetComponent<HealthBar> ();
		}
	}

	public void SetHealthBarSize () {
		RectTransform playerRemovedRT = uiPlayerHealthRemoved.GetComponent<RectTransform> ();
		// Scale per health point is the removed-health element's current height divided by base
		// health. Example: height 200 with base health 100 gives 2, so max health 150 sizes both
		// bars to 300.
		healthSizeLengthPerHealth = playerRemovedRT.sizeDelta.y / Singleton<PlayerStats>.instance.GetBaseStatValue (PlayerStatType.Health);
		playerRemovedRT.sizeDelta = new Vector2 (playerRemovedRT.sizeDelta.x, Singleton<PlayerStats>.instance.GetMaxHealth () * healthSizeLengthPerHealth);
		RectTransform fillRT = playerHealthFillImage.GetComponent<RectTransform>();
		fillRT.sizeDelta = new Vector2 (fillRT.sizeDelta.x, Singleton<PlayerStats>.instance.GetMaxHealth () * healthSizeLengthPerHealth);
		UpdatePlayerHealth ();
		Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel> ().UpdatePlayerStats ();
	}

	public void UpdatePlayerHealth () {
		// Fill is current health as a fraction of max health.
		playerHealthFillImage.fillAmount = Singleton<PlayerStats>.instance.GetCurrentHealth () / Singleton<PlayerStats>.instance.GetMaxHealth ();
	}

	public void UpdatePlayerMaxHealth () {
		// Fraction of starting max health that has been lost. Example: max 80 against a starting
		// 100 gives 0.2. The fill height then follows the new max plus a 12-unit margin.
		uiPlayerHealthRemoved.removedHealth = 1f - (Singleton<PlayerStats>.instance.GetMaxHealth () / Singleton<PlayerStats>.instance.StartingMaxHealth ());
		RectTransform rT = playerHealthFillImage.GetComponent<RectTransform>();
		rT.sizeDelta = new Vector2 (rT.sizeDelta.x, Singleton<PlayerStats>.instance.GetMaxHealth () * healthSizeLengthPerHealth + 12f);
	}

	/// <summary>
	/// Hidden when there is no item or no juice left. Otherwise the juice is shown with no
	/// decimals, so 2.6 reads 3. The pulse runs on GameController, so deactivating this panel does
	/// not stop it.
	/// </summary>
	public void UpdateMedkitIcon (InventoryItem inventoryItem) {
		if (inventoryItem == null) {
			medkitIconGo.SetActive (false);
		} else {
			// The item's stats must be MedkitStats, or the cast throws. The stimpack path below
			// uses the same cast.
			var medkitStats = (MedkitStats)inventoryItem.itemStats;
			if (medkitStats.juiceLeft <= 0f) {
				medkitIconGo.SetActive (false);
			} else {
				medkitIconGo.SetActive (true);
				var image = medkitIconGo.transform.FindChild ("Icon").GetComponent<Image> ();
				var text = medkitIconGo.transform.FindChild ("Text").GetComponent<Text> ();
				text.text = string.Format ("{0:0}", medkitStats.juiceLeft);
				if (pulseThrowableIconCoroutine == null) {
					pulseThrowableIconCoroutine = Singleton<GameController>.instance.StartCoroutine (PulseThrowableIconCo (image));
				}
			}
		}
	}

	public void UpdateStimpackIcon (InventoryItem inventoryItem) {
		if (inventoryItem == null) {
			stimpackIconGo.SetActive (false);
		} else {
			var stimpackStats = (MedkitStats)inventoryItem.itemStats;
			if (stimpackStats.juiceLeft <= 0f) {
				stimpackIconGo.SetActive (false);
			} else {
				stimpackIconGo.SetActive (true);
				var image = stimpackIconGo.transform.FindChild ("Icon").GetComponent<Image> ();
				// Unlike the medkit, the stimpack icon takes its sprite from the item's hudIcon.
				image.sprite = stimpackStats.hudIcon;
				var text = stimpackIconGo.transform.FindChild ("Text").GetComponent<Text> ();
				text.text = string.Format ("{0:0}", stimpackStats.juiceLeft);
				if (pulseThrowableIconCoroutine == null) {
					pulseThrowableIconCoroutine = Singleton<GameController>.instance.StartCoroutine (PulseThrowableIconCo (image));
				}
			}
		}
	}

	public void UpdateThrowableIcon (InventoryItem inventoryItem) {
		// Hidden when there is no throwable or none left. Otherwise the icon shows the remaining
		// quantity.
		if (inventoryItem == null || inventoryItem.quantity == 0) {
			throwableGo.SetActive (false);
		} else {
			var throwableStats = (ExtraGearStats)inventoryItem.itemStats;
			throwableGo.SetActive (true);
			var image = throwableGo.transform.FindChild("Icon").GetComponent<Image>();
			image.sprite = throwableStats.hudIcon;
			var text = throwableGo.transform.FindChild("Text").GetComponent<Text>();
			text.text = string.Format("{0}", inventoryItem.quantity);
			if (pulseThrowableIconCoroutine == null) {
				pulseThrowableIconCoroutine = Singleton<GameController>.instance.StartCoroutine(PulseThrowableIconCo(image));
			}
		}
	}

	/// <summary>
	/// Scales the icon up 20% over 0.1 s and back over another 0.1 s, stepping one fixed update at
	/// a time. At a 0.02 s fixed step that is 5 steps each way. It ends at exactly the start scale
	/// and frees the shared handle.
	/// </summary>
	IEnumerator PulseThrowableIconCo (Image image) {
		float elapsed = 0f;
		float duration = 0.1f;

		Vector3 startScale = image.transform.localScale;
		float pulseFactor = 1.2f;
		// Only x and y grow; z stays at 1.
		var targetScale = new Vector3 (image.transform.localScale.x * pulseFactor, 
			                       image.transform.localScale.y * pulseFactor, 1f);
		while (elapsed < duration) {
			image.transform.localScale = Vector3.Lerp (startScale, targetScale, elapsed / duration);
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		yield return new WaitForFixedUpdate ();

		elapsed = 0f;
		while (elapsed < duration) {
			image.transform.localScale = Vector3.Lerp (targetScale, startScale, elapsed / duration);
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}

		image.transform.localScale = startScale;
		pulseThrowableIconCoroutine = null;
	}

	public void UpdateEnemyAgroBar (float percentage) {
		// Expects a fraction from 0 to 1, used as the fill amount.
		enemyAgroFillImage.fillAmount = percentage;
	}

	/// <summary>
	/// A new message stops the previous one, so the latest text always gets the full 1.5 s before
	/// it hides.
	/// </summary>
	public void ShowMessage (string message) {
		if (showMessageCo != null) {
			StopCoroutine (showMessageCo);
		}
		showMessageCo = StartCoroutine (ShowMessageCo (message));
	}

	public void ShowBigMessageMotherBird () {
		bigMessageGo.SetActive (true);
		// The big message shows at once. After one second its CanvasGroup is faded with Fade(1f,
		// 0f, 2f).
		this.ExecuteAfter (1f, () => {
			bigMessageGo.GetComponent<CanvasGroup>().Fade (1f, 0f, 2f);
		});
	}

	#region Gadget Effects
	public void ShowThermalOverlay (bool state) {
		thermalGadget.gameObject.SetActive (state);
		thermalGadget.DidEquip (state);
	}

	public void TakePictureWithThermal (bool isCorrectClue) {
		thermalGadget.TakePicture (isCorrectClue);
	}

	public void SetThermalGadgetStats (ThermalStats thermalStats) {
		thermalGadget.SetThermalStats (thermalStats);
		// Noise comes from effective reliability (gadget reliability times the player's thermal
		// bonus) above the level's interference, scaled by 1/100, clamped and then inverted.
		// Example: 80 × 1.1 = 88, minus 20 interference gives 0.68, so noise is 0.32. Reliability
		// at or below the interference gives noise 1.
		float reliability = thermalStats.reliability * Singleton<PlayerStats>.instance.GetGadgetReliabilityBonus (GadgetType.Thermal);
		float noise = 1f - Mathf.Clamp01 ((reliability - Singleton<GameController>.instance.LevelInterference) / 100f);
		thermalGadget.reliabilityNoise = noise;
	}

	public void OnCursorSizeUpdated () {
		// The null check covers calls made before Initialize has found the icon.
		if(parabolicMicRecordIcon != null){
			parabolicMicRecordIcon.gameObject.transform.localScale = new Vector3(MouseCursors.GetCursorSizeAsMulti(), MouseCursors.GetCursorSizeAsMulti(), 1f);
		}
	}

	public void ShowParabolicMicIcon(bool state){
		parabolicMicRecordIcon.gameObject.SetActive(state);
	}

	public void SetParabolicMicIconColor(Color color){
		parabolicMicRecordIcon.color = color;
	}

	public void RecordWithParabolicMic(){
		StartCoroutine(RecordWithParabolicMicCo());
	}

	/// <summary>
	/// While recording, the icon turns red and stops following the mouse, so it stays where the
	/// recording began. After ParabolicMicRecordingDuration it turns white, follows the mouse again
	/// and hides the record overlay.
	/// </summary>
	IEnumerator RecordWithParabolicMicCo(){
		parabolicMicRecordGo.SetActive(true);
		parabolicMicRecordCursorMouseFollow.enabled = false;

		SetParabolicMicIconColor(Color.red);

		// wait for a few sec	
		yield return new WaitForSeconds(Singleton<GameSettings>.instance.ParabolicMicRecordingDuration);

		SetParabolicMicIconColor(Color.white);
		parabolicMicRecordCursorMouseFollow.enabled = true;
		parabolicMicRecordGo.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Must run before the other methods, which rely on the references found here. It hides the
	/// timer and end-of-mission screens, connects the three difficulty buttons and subscribes to
	/// player item changes.
	/// </summary>
	public override void Initialize (bool useRealPlayerConfigs) {
		playerMessageText = Singleton<UIController>.instance.GetElement<UITextElement> (GameElementEnum.Text.PlayerMessage).GetComponent<Text> ();
		bigMessageGo = transform.FindChild ("BigMessage").gameObject;
		interactionTimerImage = Singleton<UIController>.instance.GetElement<UIImageElement> (GameElementEnum.Image.InteractionTimer).GetComponent<Image> ();
		interactionTimerImage.gameObject.SetActive (false);
		interactionTimerPercentageImage = Singleton<UIController>.instance.GetElement<UIImageElement> (GameElementEnum.Image.InteractionTimerPercentage).GetComponent<Image> ();
		completedMissionGo = transform.FindChild ("CompletedMission").gameObject;
		completedMissionGo.SetActive (false);
		retreatedMissionGo = transform.FindChild ("RetreatedMission").gameObject;
		retreatedMissionGo.SetActive (false);
		enemyHealthBar = transform.FindChild ("EnemyHealthbar").gameObject;
		bossHealthbar = transform.FindChild ("BossHealthbar").gameObject;
		playerHealthFillImage = Singleton<UIController>.instance.GetElement<UIImageElement> (GameElementEnum.Image.PlayerHealthFill).GetComponent<Image> ();
		// Looked up in the parents, since the UiPlayerHealthRemoved component can sit on the
		// element or an ancestor.
		uiPlayerHealthRemoved = Singleton<UIController>.instance.GetElement<UIImageElement> (GameElementEnum.Image.PlayerHealthRemoved).GetComponentInParent<UiPlayerHealthRemoved> ();
		enemyAgroFillImage = Singleton<UIController>.instance.GetElement<UIImageElement> (GameElementEnum.Image.EnemyAgroFill).GetComponent<Image> ();
		medkitIconGo = transform.FindChild ("Stats/MiscItems/Medkit").gameObject;
		stimpackIconGo = transform.FindChild ("Stats/MiscItems/Stimpack").gameObject;
		throwableGo = transform.FindChild ("Stats/MiscItems/Throwable").gameObject;
		thermalGadget = Singleton<UIController>.instance.GetElement<UIElement> (GameElementEnum.GameObject.ThermalOverlay).GetComponent<UiGadgetThermal> ();
		parabolicMicRecordCursorMouseFollow = Singleton<UIController>.instance.GetElement<UIElement>(GameStaticElementEnum.Image.GadgetParabolicIcon).GetComponent<UiFollowMouse>();
		parabolicMicRecordIcon = parabolicMicRecordCursorMouseFollow.GetComponent<Image>();
		parabolicMicRecordGo = parabolicMicRecordIcon.transform.FindChild("GadgetParabolicRecord").gameObject;
		// Matches the current cursor size from the start. OnCursorSizeUpdated keeps it matched
		// afterwards.
		parabolicMicRecordIcon.gameObject.transform.localScale = new Vector3(MouseCursors.GetCursorSizeAsMulti(), MouseCursors.GetCursorSizeAsMulti(), 1f);

		difficultyGo = transform.FindChild ("Difficulty").gameObject;
		difficultyGo.transform.FindChild ("EasyButton").GetComponent<Button> ().onClick.AddListener (() => OnDifficultySelected(GameDifficulty.Easy));
		difficultyGo.transform.FindChild ("MediumButton").GetComponent<Button> ().onClick.AddListener (() => OnDifficultySelected(GameDifficulty.Medium));
		difficultyGo.transform.FindChild ("HardButton").GetComponent<Button> ().onClick.AddListener (() => OnDifficultySelected(GameDifficulty.Hard));
		startGameMessageGo = transform.FindChild ("StartGameMessage").gameObject;
		retreatCancelMessageGo = transform.FindChild ("RetreatCancelMessage").gameObject;
		arrowIndicatorGo = transform.FindChild ("Indicators/Arrow").gameObject;
		damageNumberPopupGo = transform.FindChild ("Indicators/UiDamageNumber").gameObject;
		completedMissionPrompt = transform.FindChild ("CompletedMissionPrompt").gameObject;

		Singleton<ItemDatabase>.instance.OnPlayerItemChanged += OnPlayerItemChanged;
	}

	void OnPlayerItemChanged () {
		// Only the medkit and stimpack icons refresh on item changes. The throwable icon is
		// refreshed through UpdateThrowableIcon by its caller.
		Singleton<UIController>.instance.GetPanel<GameUIPanel> ().UpdateMedkitIcon (Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Medkit));
		Singleton<UIController>.instance.GetPanel<GameUIPanel> ().UpdateStimpackIcon (Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Stimpack));
	}

	public void ShowStartGameMessage () {
		startGameMessageGo.GetComponent<Text> ().text = GetPrettyLocationText ();
		startGameMessageGo.SetActive (true);
	}

	/// <summary>
	/// Split always returns at least one element. The result is the message's first word, which
	/// after ShowStartGameMessage is the start of the chosen adjective, followed by the configured
	/// location.
	/// </summary>
	public string GetStartGameMessageLocation () {
		var wordsList = startGameMessageGo.GetComponent<Text> ().text.Split(' '); 
		if (wordsList.Length > 0) {
			return wordsList [0] + " " + GameController.Config.location;
		} else {
			return null;
		}
	}

	string GetPrettyLocationText () {
		// First throws if no start message matches the mission type. The text is a random
		// adjective, the location in upper case, then a line break and the flavour text.
		var matchingEntry = Singleton<GameSettings>.instance.startGameMessages.First (x => x.missionType == GameController.Config.missionType);
		return string.Format ("{0} {1}\n{2}", matchingEntry.adjectivesBeforeLocation.RandomElement (), 
													GameController.Config.location.ToString().ToUpper (), 
													matchingEntry.flavorText);
	}

	public void ShowGameDifficultyWindow () {
		difficultyGo.SetActive (true);
	}

	void OnDifficultySelected (GameDifficulty gameDifficulty) {
		// Applies the chosen difficulty, then closes the window.
		Singleton<GameController>.instance.SetGameDifficulty (gameDifficulty);
		difficultyGo.SetActive (false);
	}

	IEnumerator InteractionTimerCo (float delay) {
		// The step assumes 50 fixed updates per second. Example: a 2 s delay adds 0.01 per step
		// and fills after about 100 steps. A different fixed timestep changes the real duration.
		float increment = 1f / (50f * delay);
		while (interactionTimerPercentageImage.fillAmount < 1f) {
			interactionTimerPercentageImage.fillAmount += increment;
			yield return new WaitForFixedUpdate ();
		}
		// When full, the timer hides itself and clears its handle.
		interactionTimerImage.gameObject.SetActive (false);
		interactionTimerCoroutine = null;
	}

	IEnumerator ShowMessageCo (string message) {
		playerMessageText.text = message;
		// The parent object holds the message's background, so showing and hiding it toggles the
		// whole message box.
		playerMessageText.transform.parent.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		playerMessageText.transform.parent.gameObject.SetActive (false);
	}
}
