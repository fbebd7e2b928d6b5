/*
 * Drives the hover description for one reward row. Setup stores the row's reward type, and pointer
 * enter finds the helper object configured for that type and fills it with the description from
 * GameSettings. Pointer exit hides all helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Pairs a reward type with the helper object shown for it, editable in the inspector list.
/// </summary>
[System.Serializable]
public class JobSelectionMissionInfoRewardInfoContainer
{
	public MissionRewardType rewardType;
	public GameObject helperGo;
}

public class JobSelectionMissionInfoRewardInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{    
	public List<JobSelectionMissionInfoRewardInfoContainer> rewardTypes;

	private MissionRewardType missionRewardType;

	public void Setup(MissionRewardType missionRewardType)
	{
		this.missionRewardType = missionRewardType;
	}	

	public void HideHelperText()
	{
		rewardTypes.ForEach (x => { x.helperGo.SetActive (false); });
	}

	#region EventSystems.IPointerEnterHandler implementation

	public void OnPointerEnter (PointerEventData eventData)
	{
		// Nothing is shown unless both a helper for the type and a matching settings entry exist.
		JobSelectionMissionInfoRewardInfoContainer infoContainer = rewardTypes.FirstOrNull(x => x.rewardType == missionRewardType);

		if (infoContainer != null)
		{
			JobSelectionMissionRewardTypeInfo typeInfo = Singleton<GameSettings>.instance.JobTypeInfos.FirstOrNull(x => x.missionRewardType == missionRewardType);

			if (typeInfo != null)
			{
				infoContainer.helperGo.GetComponentInChildren<Text> (true).text = typeInfo.description;
				infoContainer.helperGo.SetActive (true);
			}
		}
	}

	#endregion

	#region EventSystems.IPointerExitHandler implementation

	public void OnPointerExit (PointerEventData eventData)
	{		
		HideHelperText ();
	}

	#endregion
}
