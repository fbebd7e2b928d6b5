/// <summary>
/// Eleven mission choices; None sits at eight and FreeRoam at ten.
/// </summary>
public enum JobSelectionMissionType
{
    Tutorial3,
    Scouting,
    Infested,
    Hunting,
    ClearHouseQuest6,
    Tutorial1,
    FindAllCluesQuest7,
    Scouting2,
    None,
    SenpaiAttack,
    FreeRoam

}
