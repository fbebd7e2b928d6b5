/*
 * Shows a hint while the EMF scanner is on and its gauge opacity is at or below messageThreshold.
 * The CanvasGroup fades in or out at the per-second speeds and is hidden at once when the scanner
 * is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUsingEmfHelper : MonoBehaviour {
    public float messageThreshold;
    public float fadeInSpeed;
    public float fadeOutSpeed;

    private CanvasGroup canvasGroup;
    private UiGadgetGauge emfGadgetGauge;

    private void Awake() {
        this.canvasGroup = this.GetComponent<CanvasGroup>();
        this.emfGadgetGauge = UIController.instance.GetPanel<EquipmentStatsUIPanel>().GetEmfGadgetGauge();
    }

    private void Update() {
        if (PlayerController.instance.IsUsingEmfScanner()) {
            if (this.emfGadgetGauge.opacity <= this.messageThreshold) {
                this.canvasGroup.alpha += this.fadeInSpeed * Time.deltaTime;
            } else {
                this.canvasGroup.alpha -= this.fadeOutSpeed * Time.deltaTime;
            }

            // Keeps alpha between 0 and 1; with a fadeInSpeed of 2, alpha goes from 0 to 1 in half
            // a second.
            this.canvasGroup.alpha = Mathf.Clamp01(this.canvasGroup.alpha);
        } else {
            this.canvasGroup.alpha = 0f;
        }
    }
}
