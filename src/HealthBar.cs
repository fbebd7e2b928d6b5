/*
 * Drives an enemy health bar that has a red fill for current health and a yellow fill that trails
 * behind it. Setup sizes the bar from the enemy's size type, or shows the name for a boss.
 * ShowHealth sets the red fill and text and restarts the timers. Update drains yellow toward red
 * after a delay and, for non-bosses, fades the canvas group and then deactivates the bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a size type with the widths of the background and of both fill images.
/// </summary>
[System.Serializable]
public class HealthBarSize {
    public HealthBarSizeType type;
    public float bgWidth;
    public float fillsWidth;
}

public class HealthBar : MonoBehaviour {
    [SerializeField]
    private List<HealthBarSize> healthBarSizes;
    [SerializeField]
    private Image bg;
    [SerializeField]
    private Image fgRed;
    [SerializeField]
    private Image fgYellow;
    [SerializeField]
    private Text healthText;
    [SerializeField]
    private Text bossNameText;
    [SerializeField]
    private TranslateFollowUI translateFollowUI;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private float barFadeDelay;
    [SerializeField]
    private float barFadeSpeed;
    [SerializeField]
    private float yellowBarDrainDelay;
    [SerializeField]
    private float yellowBarDrainSpeed;

    
    private bool isActive;
    private float showTimer;
    private float lastDamageTimer;
    private bool isBoss;

    public void Setup(bool isBoss, EnemyStats enemyStats) {
        this.isBoss = isBoss;
        if(!isBoss) {
            // When no entry matches, the bar keeps its authored widths.
            HealthBarSize healthBarSize = healthBarSizes.FirstOrNull(x => x.type == enemyStats.healthbarSize);
            if(healthBarSize != null) {
                bg.GetComponent<RectTransform>().sizeDelta = new Vector2(healthBarSize.bgWidth, bg.GetComponent<RectTransform>().sizeDelta.y);
                fgRed.GetComponent<RectTransform>().sizeDelta = new Vector2(healthBarSize.fillsWidth, fgRed.GetComponent<RectTransform>().sizeDelta.y);
                fgYellow.GetComponent<RectTransform>().sizeDelta = new Vector2(healthBarSize.fillsWidth, fgYellow.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
        else {
            // Boss callers must pass BossEnemyStats, since the cast throws for any other type.
            bossNameText.text = ((BossEnemyStats)enemyStats).myName;
        }
    }

    public bool Active() {
        return isActive;
    }

    public void HideHealth() {
        isActive = false;
        gameObject.SetActive(false);
    }

    public void ShowHealth(bool isBoss, Transform target, Renderer renderer, Vector2 healthBarOffset, float health, float maxHealth, float healthPercentage) {
        this.isBoss = isBoss;
        isActive = true;
        if(!isBoss) {
            // Each call pushes the fade start forward, so a bar under steady damage stays fully
            // visible.
            showTimer = Time.time + barFadeDelay;
            gameObject.SetActive(true);
            translateFollowUI.offset = healthBarOffset;
            // A renderer target takes precedence over the transform.
            if(renderer != null) {
                translateFollowUI.targetRenderer = renderer;
            }
            else {
                translateFollowUI.targetTransform = target;
            }
            canvasGroup.alpha = 1f;
        }

        SetRedFill(healthPercentage);
        if(healthText != null) {
            healthText.gameObject.SetActive(Singleton<GameSettings>.instance.ShowEnemyHealthValues);
            // The "0" format rounds to whole numbers; for example 12.6 of 40 shows "13/40".
            healthText.text = string.Format("{0:0}/{1:0}", health, maxHealth);
        }
        // This also restarts the delay before the yellow bar drains.
        lastDamageTimer = Time.time;
    }

    private void SetRedFill(float percentage) {
        fgRed.fillAmount = percentage;
    }

    private void SetYellowFill(float fillAmount) {
        fgYellow.fillAmount = fillAmount;
    }

    private void Update() {
        if(isActive) {
            // For example, with delay 0.5 and speed 1, a hit moving red from 0.8 to 0.5 keeps
            // yellow at 0.8 for half a second. Yellow then falls 1 per second, reaching 0.5 after
            // 0.3 s; MoveTowards stops there without overshooting.
            if(Time.time - lastDamageTimer > yellowBarDrainDelay) {
                SetYellowFill(Mathf.MoveTowards(fgYellow.fillAmount, fgRed.fillAmount, yellowBarDrainSpeed * Time.deltaTime));
            }

            // Bosses skip the fade, so their bar stays until HideHealth.
            if(!isBoss && showTimer < Time.time) {
                if(canvasGroup.alpha > 0f) {
                    canvasGroup.alpha -= barFadeSpeed * Time.deltaTime;
                }
                else {
                    gameObject.SetActive(false);
                    isActive = false;
                }
            }
        }
    }
}
