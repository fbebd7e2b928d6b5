/// <summary>
/// Pairs a mission reward type with an integer bonus amount.
/// </summary>
public class MissionRewardBonusContainer
{
	public MissionRewardType missionRewardType;

	public int bonus;
}
