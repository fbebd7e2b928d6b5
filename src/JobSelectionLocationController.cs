/*
 * Manages the job selection map. It shows or hides the bar, safehouse and black market location
 * objects and the mission cards, and at Start it scatters the ordinary cards onto free spots of a
 * grid. Once scouting jobs are unlocked, it periodically swaps a card's mission for a new one.
 * Update runs four independent timers, one per job type; when one expires, it picks a random
 * eligible card and starts FadeMissionCo. That coroutine fades the card out, waits, moves it to a
 * free spot through PositionRandomlyAmoungstMissions, gives it a random config of the matching
 * MissionType and fades it back in. Each card's lastFadeTime is the state shared between Update
 * and the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class JobSelectionLocationController : MonoBehaviour
{
	public GameObject barLocationGo;
	public GameObject safehouseLocationGo;
	public GameObject blackMarketLocationGo;
	public JobSelectionMission tutorial3Mission;
	public JobSelectionMission clearHouseQuest6Mission;
	public JobSelectionMission findAllSignsQuest7Mission;
	public List<JobSelectionMission> missions;
	/// <summary>
	/// Range from which the delay until a job type's next swap is drawn; each timer draws a new
	/// delay every time it fires.
	/// </summary>
	public FloatRange jobFadeInterval;
	/// <summary>
	/// Range for how long a faded-out card stays hidden before it reappears at a new spot.
	/// </summary>
	public FloatRange jobReappearInterval;
	/// <summary>
	/// Seconds that must pass since a card's lastFadeTime before it can be picked again;
	/// lastFadeTime is set when the fade starts, so this counts from the fade-out.
	/// </summary>
	public float minDurationForJobToStay;
	/// <summary>
	/// Width and height of the overlap box used when placing cards: a grid point is blocked when it
	/// is closer than these on both axes to any location or active card.
	/// </summary>
	public Vector2 missionUiDimensions;

	/// <summary>
	/// Next Time.time at which each job type may swap a card. They start at zero, so each one fires
	/// on the first Update that passes the unlock check.
	/// </summary>
	private float jobFadeTimerScouting;
	private float jobFadeTimerInfestation;
	private float jobFadeTimerScouting2;
	private float jobFadeTimerHunting;
	/// <summary>
	/// Set on destroy so that a FadeMissionCo resuming after its wait exits before touching the
	/// card.
	/// </summary>
	private bool wasDestroyed;
	private Coroutine fadeScoutingCoroutine;
	private Coroutine fadeInfestationCoroutine;
	private Coroutine fadeHuntingCoroutine;

	void OnDestroy() {
		StopAllCoroutines();
		wasDestroyed = true;
	}

	public void HideAllLocations() {
		barLocationGo.SetActive( false );
		safehouseLocationGo.SetActive( false );
		blackMarketLocationGo.SetActive( false );
	}

	public void HideAllMissions()
	{
		// The three quest cards are fields of their own, so they are hidden separately from the
		// list.
		tutorial3Mission.gameObject.SetActive( false );
		clearHouseQuest6Mission.gameObject.SetActive( false );
		findAllSignsQuest7Mission.gameObject.SetActive( false );
		missions.ForEach( x => x.gameObject.SetActive( false ) );
	}

	public void ShowBarLocation() {
		barLocationGo.SetActive( true );
	}

	public void ShowSafehouseLocation() {
		safehouseLocationGo.SetActive( true );
	}

	public void ShowBlackMarketLocation() {
		blackMarketLocationGo.SetActive( true );
	}

	/// <summary>
	/// Enables every card of the given type and refreshes its alpha, so cards of locked types show
	/// dimmed.
	/// </summary>
	public void ShowMissions( JobSelectionMissionType jobSelectionMissionType ) {
		missions.Where( x => x.jobSelectionMissionType == jobSelectionMissionType ).ToList().ForEach( x => 
		{
			x.gameObject.SetActive( true );
			x.UpdateJobLockedState();
		} );
	}

	void Start() {
		// Position all the missions randomly around the UI
		List<JobSelectionMission> missionsToPosition = missions.Where( x => x.jobSelectionMissionType != JobSelectionMissionType.ClearHouseQuest6 && x.jobSelectionMissionType != JobSelectionMissionType.FindAllCluesQuest7 ).ToList();
		missionsToPosition.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.Tutorial3 || x.jobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6 || x.jobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7 );
		// Cards are placed one at a time, and active cards count as obstacles, so each active card
		// placed earlier blocks the spots around it for the later ones.
		foreach( JobSelectionMission mission in missionsToPosition ) {
			PositionRandomlyAmoungstMissions( mission );
		}
	}

	void Update() {
		// Nothing is swapped outside a game or before the scouting unlock item is owned; this
		// single check gates all four job types.
		if ( Singleton<GameDataController>.instance.IsWithinGame() && Singleton<GameDataController>.instance.HasFakeItem( FakeItemType.ScoutingJobsUnlock ) ) {
			if ( jobFadeTimerScouting < Time.time ) {
				jobFadeTimerScouting = Time.time + jobFadeInterval.GetRandom( true );
				// Eligible cards are of this type and have stayed longer than
				// minDurationForJobToStay. For example, with 10 seconds, a card faded at time 5 is
				// excluded at time 14 (9 seconds) and becomes eligible after time 15.
				List<JobSelectionMission> missionsToFade = missions.Where( x => x.jobSelectionMissionType == JobSelectionMissionType.Scouting && ( Time.time - x.lastFadeTime ) > minDurationForJobToStay )
						.ToList();
				// The card the player currently has selected is never swapped out.
				missionsToFade.RemoveAll( x => x == Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission() );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.Tutorial3 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7 );
				if ( missionsToFade.Count > 0 ) {
					JobSelectionMission mission = missionsToFade.RandomElement();
					// The replacement config is a random MissionType.Scouting entry from the quest
					// config list, picked without regard to the card's previous config.
					StartCoroutine( FadeMissionCo( mission, QuestConfigs.so.missions.Where( x => x.missionType == MissionType.Scouting ).ToList().RandomElement() ) );
				}
			}
			if ( jobFadeTimerInfestation < Time.time ) {
				jobFadeTimerInfestation = Time.time + jobFadeInterval.GetRandom( true );
				List<JobSelectionMission> missionsToFade = missions.Where( x => x.jobSelectionMissionType == JobSelectionMissionType.Infested && ( Time.time - x.lastFadeTime ) > minDurationForJobToStay )
						.ToList();
				missionsToFade.RemoveAll( x => x == Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission() );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.Tutorial3 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7 );
				if ( missionsToFade.Count > 0 ) {
					JobSelectionMission mission = missionsToFade.RandomElement();
					StartCoroutine( FadeMissionCo( mission, QuestConfigs.so.missions.Where( x => x.missionType == MissionType.Infestation ).ToList().RandomElement() ) );
				}
			}
			if ( jobFadeTimerScouting2 < Time.time ) {
				jobFadeTimerScouting2 = Time.time + jobFadeInterval.GetRandom( true );
				List<JobSelectionMission> missionsToFade = missions.Where( x => x.jobSelectionMissionType == JobSelectionMissionType.Scouting2 && x.jobSelectionMissionType != JobSelectionMissionType.ClearHouseQuest6 && x.jobSelectionMissionType != JobSelectionMissionType.FindAllCluesQuest7 && ( Time.time - x.lastFadeTime ) > minDurationForJobToStay )
						.ToList();
				missionsToFade.RemoveAll( x => x == Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission() );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.Tutorial3 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7 );
				if ( missionsToFade.Count > 0 ) {
					JobSelectionMission mission = missionsToFade.RandomElement();
					StartCoroutine( FadeMissionCo( mission, QuestConfigs.so.missions.Where( x => x.missionType == MissionType.Scouting2 ).ToList().RandomElement() ) );
				}
			}
			if ( jobFadeTimerHunting < Time.time ) {
				jobFadeTimerHunting = Time.time + jobFadeInterval.GetRandom( true );
				List<JobSelectionMission> missionsToFade = missions.Where( x => x.jobSelectionMissionType == JobSelectionMissionType.Hunting && x.jobSelectionMissionType != JobSelectionMissionType.ClearHouseQuest6 && x.jobSelectionMissionType != JobSelectionMissionType.FindAllCluesQuest7 )
						.ToList();
				missionsToFade.RemoveAll( x => x == Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission() );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.Tutorial3 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6 );
				missionsToFade.RemoveAll( x => x.jobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7 );
				// Hunting applies the stay-duration filter after the removals rather than in the
				// first query; the resulting set of eligible cards is the same.
				missionsToFade = missionsToFade.Where( x => ( Time.time - x.lastFadeTime ) > minDurationForJobToStay ).ToList();

				if ( missionsToFade.Count > 0 ) {
					JobSelectionMission mission = missionsToFade.RandomElement();
					StartCoroutine( FadeMissionCo( mission, QuestConfigs.so.missions.Where( x => x.missionType == MissionType.Hunting ).ToList().RandomElement() ) );
				}
			}
		}
	}

	/// <summary>
	/// Collects obstacles: the three location objects plus every card active in the hierarchy. That
	/// includes this card when it is active, so its new spot never overlaps its current one. It
	/// then scans a grid of local positions from (-750,-480) to (730,460) in steps of 20, which is
	/// 75 by 48 points, keeps the points clear of all obstacles, and moves the card to a random
	/// kept point.
	/// </summary>
	private void PositionRandomlyAmoungstMissions(JobSelectionMission mission)
	{
		List<Transform> activeMissionTransforms = new List<Transform>();
		activeMissionTransforms.Add( safehouseLocationGo.transform );
		activeMissionTransforms.Add( barLocationGo.transform );
		activeMissionTransforms.Add( blackMarketLocationGo.transform );
		missions.Where( x => x.gameObject.activeInHierarchy ).ToList().ForEach( x => 
		{ 
			activeMissionTransforms.Add( x.transform );
		} );

		List<Vector2> possibleMissionPositions = new List<Vector2>();
		bool isValid = true;
		Vector2 dif = Vector2.zero;
		for ( int x = -750; x < 750; x += 20 ) {
			for ( int y = -480; y < 480; y += 20 ) {
				isValid = true;
				foreach ( Transform transform in activeMissionTransforms ) {
					dif = new Vector2( Mathf.Abs( transform.localPosition.x - x ), Mathf.Abs( transform.localPosition.y - y ) );
					// Axis-aligned box test on localPosition. With dimensions (200,100) and an
					// obstacle at (0,0), the point (180,60) is blocked because 180<200 and 60<100.
					// The point (200,60) is free because the comparison is strict.
					if ( dif.x < missionUiDimensions.x && dif.y < missionUiDimensions.y ) {
						isValid = false;
						break;
					}
				}
				if ( isValid )
				{
					Vector2 position = new Vector2( x, y );
					possibleMissionPositions.Add( position );
				}
			}	
		}
		mission.transform.localPosition = possibleMissionPositions.RandomElement();
	}

	/// <summary>
	/// Sets lastFadeTime first so Update stops picking this card until minDurationForJobToStay has
	/// passed. It then fades the card out over half a second and waits a random reappear delay.
	/// </summary>
	private IEnumerator FadeMissionCo(JobSelectionMission mission, MissionControllerConfig missionConfig)
	{
		mission.lastFadeTime = Time.time;
		mission.FadeOut( 0.5f );
		yield return new WaitForSeconds( jobReappearInterval.GetRandom( true ) );

		if ( wasDestroyed ) {
			yield break;
		}

		// We have to refetch the available transforms
		PositionRandomlyAmoungstMissions( mission );

		// Setup runs after the new config is assigned so the icon, location text and risk bar
		// reflect it. The card then fades back in to its lock-dependent alpha.
		mission.missionConfig = missionConfig;
		mission.Setup();

		mission.FadeIn( 0.5f );
	}
}
