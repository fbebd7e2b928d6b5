/*
 * Keeps post-game results in static containers and presents them. It either passes the stored
 * stats to a mission summary controller or plays a timed sequence of "died" notice rows.
 * ShowDiedStats builds the row texts and schedules the died panel to hide once the last row has
 * faded. It then schedules each row to be cloned from a template at fixed intervals, and every row
 * fades in, stays and fades out on its own timers. Because the fields are static, stats stored
 * before this component exists stay readable, and the latest SetPostGameStats call replaces
 * earlier ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

internal class PostGameStatsDiedContainer
{
	public int goldPenalty;
	public int cluesLost;
	public int experienceLost;
	public int totalRewards;
}

public class PostGameStatsContainer
{
	public List<MissionRewardBonusContainer> missionRewardBonusContainers;
	public int retreatPenalty;
	public int totalRewards;
	public int goldLostFromDeath;
	public int cluesLostFromDeath;
	public int xpLostFromDeath;
	public bool wasKilled;
}


internal class PostGameItemStatsContainer
{
	public string text;
	public Color bgColor;
	public MyAudioEventData audio;
}

public class PostGameStatsController : MonoBehaviour 
{
	private List<GameObject> diedStatsGos = new List<GameObject> ();
	private List<GameObject> completedStatsGos = new List<GameObject> ();
	private List<GameObject> retreatedStatsGos = new List<GameObject> ();

	private static PostGameStatsDiedContainer postGameStatsDied;
	/// <summary>
	/// Filled by SetPostGameStats. ShowMissionSummary does nothing while this is null.
	/// </summary>
	private static PostGameStatsContainer postGameStats;

	public GameObject diedGo;
	public GameObject diedItemGo;

	public MissionSummaryController missionSummaryController;

	/// <summary>
	/// Seconds between successive died rows starting. The three durations below then run per row.
	/// </summary>
	public float itemAppearInterval;
	public float itemFadeInDuration;
	public float itemRemainDuration;
	public float itemFadeOutDuration;
	public MyAudioEventData goodAppearAudio;
	public MyAudioEventData badAppearAudio;

	/// <summary>
	/// Replaces the whole stored container each call. The bonus list is kept by reference, so later
	/// changes to the caller's list show through.
	/// </summary>
	public static void SetPostGameStats(List<MissionRewardBonusContainer> missionRewardBonusContainers, int totalRewards, 
		int goldLostFromDeath, int cluesRemovedFromDeath, int experienceLostFromDeath, bool wasKilled)
	{
		postGameStats = new PostGameStatsContainer ();
		postGameStats.missionRewardBonusContainers = missionRewardBonusContainers;
		postGameStats.totalRewards = totalRewards;

		postGameStats.goldLostFromDeath = goldLostFromDeath;
		postGameStats.cluesLostFromDeath = cluesRemovedFromDeath;
		postGameStats.xpLostFromDeath = experienceLostFromDeath;
		postGameStats.wasKilled = wasKilled;
	}

	/// <summary>
	/// Requires SetPostGameStats to have run earlier in the program's lifetime; otherwise the call
	/// is skipped without any message.
	/// </summary>
	public void ShowMissionSummary(MissionSummaryContainer missionSummary)
	{
		if (postGameStats != null)
		{
			missionSummaryController.Show (missionSummary, postGameStats);
		}
	}

	/// <summary>
	/// With overrideStrings, each string becomes one row in order and the stored died stats are
	/// ignored. Without it, a row is added only for each value above zero, always in the order
	/// cash, clues, experience, total.
	/// </summary>
	public void ShowDiedStats(List<string> overrideStrings = null)
	{
		List<PostGameItemStatsContainer> statsToShow = new List<PostGameItemStatsContainer> ();

		if (overrideStrings == null)
		{
			if (postGameStatsDied != null)
			{
				if (postGameStatsDied.goldPenalty > 0)
				{
					PostGameItemStatsContainer container = new PostGameItemStatsContainer ();
					container.text = string.Format ("Cash Lost: -${0}", postGameStatsDied.goldPenalty);
					container.audio = goodAppearAudio;
					// Every row takes the template's current Bg color, so all died rows share it.
					container.bgColor = diedItemGo.transform.FindChild ("Bg").GetComponent<Image> ().color;
					statsToShow.Add (container);
				}
				if (postGameStatsDied.cluesLost > 0)
				{
					PostGameItemStatsContainer container = new PostGameItemStatsContainer ();
					container.text = string.Format ("Clues Lost: {0}", postGameStatsDied.cluesLost);
					container.audio = goodAppearAudio;
					container.bgColor = diedItemGo.transform.FindChild ("Bg").GetComponent<Image> ().color;
					statsToShow.Add (container);
				}
				if (postGameStatsDied.experienceLost > 0)
				{
					PostGameItemStatsContainer container = new PostGameItemStatsContainer ();
					container.text = string.Format ("Experience Lost: -{0}", postGameStatsDied.experienceLost);
					container.audio = goodAppearAudio;
					container.bgColor = diedItemGo.transform.FindChild ("Bg").GetComponent<Image> ().color;
					statsToShow.Add (container);
				}
				if (postGameStatsDied.totalRewards > 0)
				{
					PostGameItemStatsContainer container = new PostGameItemStatsContainer ();
					container.text = string.Format ("Total Cash: ${0}", postGameStatsDied.totalRewards);
					container.audio = goodAppearAudio;
					container.bgColor = diedItemGo.transform.FindChild ("Bg").GetComponent<Image> ().color;
					statsToShow.Add (container);
				}
            }
		}
		else
		{
			foreach (string item in overrideStrings)
			{
				PostGameItemStatsContainer container = new PostGameItemStatsContainer ();
				container.text = item;
				container.audio = goodAppearAudio;
				container.bgColor = diedItemGo.transform.FindChild ("Bg").GetComponent<Image> ().color;
				statsToShow.Add (container);
			}
		}


		diedStatsGos.ForEach(x => { Destroy(x); }); 
		diedStatsGos.Clear();

		diedGo.SetActive(true);
		// Time until the panel hides is the start of the last row, plus one full fade-in, remain
		// and fade-out, plus 0.5 s slack. E.g. 3 rows, interval 0.5, each fade 0.3, remain 2:
		// 2*0.5 + 2.6 + 0.5 = 4.1 s. With zero rows the first term is negative, so the panel hides
		// one interval sooner.
		float totalShowTime = (statsToShow.Count - 1) * itemAppearInterval + (itemFadeInDuration + itemRemainDuration + itemFadeOutDuration) + 0.5f;
		this.ExecuteAfter(totalShowTime, () => 
			{
				diedGo.SetActive(false); 
			});
		
		// The panel has already been shown and its hide scheduled, so an empty list still shows
		// the empty panel for the computed time.
		if (statsToShow == null || statsToShow.Count == 0) return;

		float betweenAppearTime = 0;
		for (int i = 0; i < statsToShow.Count; i++)
		{
			// Copying to a local gives each delayed lambda its own row. Capturing i instead would
			// read its final value, which equals Count, when the callbacks run.
			PostGameItemStatsContainer localContainer = statsToShow [i];
			this.ExecuteAfter (betweenAppearTime, () => 
			{
				ShowItemStat (localContainer, diedItemGo);
			});
			betweenAppearTime += itemAppearInterval;
		}
	}

	/// <summary>
	/// Clones the template into the template's parent and fills its "Text" and "Bg" children by
	/// name. It then fades the clone in through its CanvasGroup, plays the row's audio and
	/// schedules the fade-out. The fade-out is timed from the start of the fade-in, not its end.
	/// </summary>
	private void ShowItemStat(PostGameItemStatsContainer container, GameObject itemPrefab)
	{
		GameObject item = Instantiate (itemPrefab, itemPrefab.transform.parent);
		item.gameObject.SetActive (true);

		retreatedStatsGos.Add (item);

		Text text = item.transform.FindChild ("Text").GetComponent<Text> ();

		text.text = container.text;
		item.transform.FindChild ("Bg").GetComponent<Image> ().color = container.bgColor;
		this.ExecuteAfter (0, () => 
		{
			item.transform.GetComponentInChildren<UIRectTransformSizerBasedOnElement> ().Execute ();
		});

		item.GetComponent<CanvasGroup> ().Fade (0, 1, itemFadeInDuration);
		MyEventController.PlayAudioEvent (container.audio);
		this.ExecuteAfter (itemRemainDuration, () => 
		{
			item.GetComponent<CanvasGroup>().Fade(1, 0, itemFadeOutDuration);
		});
	}
}
