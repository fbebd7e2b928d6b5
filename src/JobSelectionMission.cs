/*
 * A single job card on the selection screen. It renders its MissionControllerConfig as an icon,
 * location text and a risk bar, dims itself when its job type is locked, fades through a
 * CanvasGroup it adds on demand, and forwards clicks to JobSelectionController. Awake wires the
 * button and calls Setup, and the location controller calls Setup again after swapping
 * missionConfig.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobSelectionMission : MonoBehaviour
{
	public MissionControllerConfig missionConfig;
	public JobSelectionMissionType jobSelectionMissionType;
	public Image jobTypeImage;
	public Text locationText;
	public Image difficultyFillImage;

	public string overrideLocationText;
	public string overrideDescriptionText;

	/// <summary>
	/// Set by the location controller when a fade starts, and read to decide when the card may be
	/// swapped again.
	/// </summary>
	[HideInInspector]
	public float lastFadeTime;

	private CanvasGroup canvasGroup;
	private GameObject selectionOutlineGo;

	public void ShowSelectionOutline(bool state) {
		if ( selectionOutlineGo != null ) {
			selectionOutlineGo.SetActive( state );
		}
	}

	/// <summary>
	/// Requires a child named Selected. The three quest types keep their authored icon; the other
	/// types load an icon by MissionType.
	/// </summary>
	public void Setup() {
		selectionOutlineGo = transform.FindChild( "Selected" ).gameObject;
		if ( jobSelectionMissionType != JobSelectionMissionType.Tutorial3 && jobSelectionMissionType != JobSelectionMissionType.ClearHouseQuest6 && jobSelectionMissionType != JobSelectionMissionType.FindAllCluesQuest7 ) {
			jobTypeImage.sprite = GetMissionImageFromMissionType( missionConfig.missionType );
		}

		if ( overrideLocationText != null && overrideLocationText.Length > 0 ) {
			locationText.text = overrideLocationText;
		} else {
			locationText.text = missionConfig.location;
		}

		// Risk is clamped to 0..8 and mapped to a fill fraction: risk 6 gives 0.75, and risk 12
		// clamps to 8 and gives 1.
		int threatValue = Mathf.Clamp( missionConfig.risk, 0, 8 );
		difficultyFillImage.fillAmount = (float)threatValue / 8f;
		UpdateJobLockedState();
	}

	public void UpdateJobLockedState()
	{
		// The CanvasGroup is fetched or added lazily here and in both fade methods, because any of
		// them may run first.
		if ( canvasGroup == null ) {
			canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
		}

		canvasGroup.alpha = JobTargetAlphaBasedOnMissionLocks();
	}

	public void FadeOut(float duration) {
		if ( canvasGroup == null ) {
			canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
		}

		canvasGroup.Fade( canvasGroup.alpha, 0f, duration );
	}

	public void FadeIn(float duration) {
		if ( canvasGroup == null ) {
			canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
		}

		// Fading in always starts from zero and ends at the lock-based alpha, so a locked card
		// returns dimmed rather than fully opaque.
		canvasGroup.Fade( 0f, JobTargetAlphaBasedOnMissionLocks(), duration );
	}

	/// <summary>
	/// Returns 0.55 when the card's type lacks its unlock item and 1 otherwise. Hunting and
	/// Scouting2 share the hunting unlock, and any type not listed here always gets 1.
	/// </summary>
	private float JobTargetAlphaBasedOnMissionLocks()
	{
		float alpha = 1f;
		if ( jobSelectionMissionType == JobSelectionMissionType.Scouting && !Singleton<GameDataController>.instance.HasFakeItem( FakeItemType.ScoutingJobsUnlock ) ) {
			alpha = 0.55f;
		} else if ( jobSelectionMissionType == JobSelectionMissionType.Infested && !Singleton<GameDataController>.instance.HasFakeItem( FakeItemType.InfestationJobsUnlock ) ) {
			alpha = 0.55f;
		} else if ( jobSelectionMissionType == JobSelectionMissionType.Hunting || jobSelectionMissionType == JobSelectionMissionType.Scouting2 ) {
			if ( !Singleton<GameDataController>.instance.HasFakeItem( FakeItemType.HuntingJobsUnlock ) ) {
				alpha = 0.55f;
			}
		}

		return alpha;
	}

	private void OnMissionClicked()
	{
		Singleton<JobSelectionController>.instance.OnMissionClicked( this, jobSelectionMissionType );
	}

	void Awake() {
		GetComponent<Button>().onClick.AddListener( OnMissionClicked );
		Setup();
	}

	private Sprite GetMissionImageFromMissionType(MissionType missionType)
	{
		// Builds the Resources path from the enum name; for example, Scouting gives
		// Textures/Missions/mission_Scouting.
		return Resources.Load<Sprite>( "Textures/Missions/mission_" + missionType.ToString() );
	}
}
