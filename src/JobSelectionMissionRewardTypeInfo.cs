/*
 * Serializable record pairing a mission reward type with its display name and description.
 */
using UnityEngine;

[System.Serializable]
public class JobSelectionMissionRewardTypeInfo
{
	public MissionRewardType missionRewardType;
	public string rewardName;
	public string description;
}
