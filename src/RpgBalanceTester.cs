/*
 * Test component. On Start it writes the health and stability chosen in the inspector into the
 * PlayerStats singleton. It then sets the mission type on GameController.Config together with a
 * matching job selection type.
 */
using UnityEngine;

public class RpgBalanceTester : MonoBehaviour
{
    public float playerHealth;
    public float playerStability;

    public MissionType missionType;

    private void Start()
    {
        Singleton<PlayerStats>.instance.SetHealth(playerHealth);
        Singleton<PlayerStats>.instance.SetStability(playerStability);
        GameController.Config.missionType = missionType;
        GameController.Config.SetJobSelectionMissionType(this.GetJobSelectionMissionType(missionType));
    }

    /// <summary>
    /// Maps Scouting, Scouting2, Infestation and Hunting to their job selection types. Any other
    /// mission type falls back to Scouting.
    /// </summary>
    private JobSelectionMissionType GetJobSelectionMissionType(MissionType missionType)
    {
        if (missionType == MissionType.Scouting)
        {
            return JobSelectionMissionType.Scouting;
        }
        else if (missionType == MissionType.Scouting2)
        {
            return JobSelectionMissionType.Scouting2;
        }
        else if (missionType == MissionType.Infestation)
        {
            return JobSelectionMissionType.Infested;
        }
        else if (missionType == MissionType.Hunting)
        {
            return JobSelectionMissionType.Hunting;
        }
        else
        {
            return JobSelectionMissionType.Scouting;
        }
    }
}
