/*
 * Each time this is enabled, it reveals the safehouse, the black market and missions of
 * missionType on the job selection map, each only when its flag is set.
 */
using UnityEngine;

public class TutorialJobSelectionMissionActivator : MonoBehaviour {
    public bool showSafehouse;
    public bool showBlackmarket;
    public bool showMissionTypes;
    public JobSelectionMissionType missionType;

    private void OnEnable() {
        if (showSafehouse) {
            JobSelectionController.instance.jobSelectionLocationController.ShowSafehouseLocation();
        }

        if (showBlackmarket) {
            JobSelectionController.instance.jobSelectionLocationController.ShowBlackMarketLocation();
        }

        if (showMissionTypes) {
            JobSelectionController.instance.jobSelectionLocationController.ShowMissions(missionType);
        }
    }
}
