/*
 * Each time this is enabled, it sets the checklist canvas sorting order to this step's order
 * value.
 */
using UnityEngine;

public class TutorialSetChecklistCanvasOrderActivator : MonoBehaviour {
    public int order;

    private void OnEnable() {
        TutorialChecklistController.instance.canvasGroup.GetComponent<Canvas>().sortingOrder = order;
    }
}
