/*
 * Toggles two Ghast warnings, one for attacks and one for its approach, and raises
 * OnGhastWarningMessage whenever the approach warning is shown. Once OnBossSummoned has hidden
 * both warnings, every later call is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenWarningController : Singleton<ScreenWarningController> {

    /// <summary>
    /// Starts as an empty delegate, so Invoke needs no null check.
    /// </summary>
    public static OnGhastWarningMessageEvent OnGhastWarningMessage = () => { };

    [SerializeField] Image ghastAttackImage;

    [SerializeField] GameObject ghastApproachingGo;

    bool hasBossBeenSummoned;

    public void OnBossSummoned() {
        ShowGhastAttackWarning(false);
        ShowGhastApproachingWarning(false);
        // The flag is set last; otherwise the two hide calls above would return early.
        hasBossBeenSummoned = true;
    }

    public void ShowGhastAttackWarning(bool state, bool attacking = false) {
        if (hasBossBeenSummoned) {
            return;
        }

        ghastAttackImage.gameObject.SetActive(state);
        ghastAttackImage.GetComponent<UiFadeSine>().enabled = attacking;
    }

    public void ShowGhastApproachingWarning(bool state) {
        if (hasBossBeenSummoned) {
            return;
        }

        ghastApproachingGo.SetActive(state);
        if (state) {
            OnGhastWarningMessage.Invoke();
        }
    }

    public delegate void OnGhastWarningMessageEvent();
}
