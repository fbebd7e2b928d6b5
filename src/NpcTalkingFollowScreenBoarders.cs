/*
 * Drives an NPC speech-bubble Text that follows a world target and stays pinned to the screen
 * edges, while coroutines cycle what it says. Start launches BubblesCo, which shows each scripted
 * phrase once and then loops over the random phrases, reshuffling them after every pass. Update
 * places the label each frame. When the player comes within distanceForClosePhrase, it swaps the
 * bubble loop for a single close phrase, and it restarts the bubble loop from the beginning once
 * the player leaves. Every text change fades through FadeTextCo, and the shared fadeCoroutine
 * handle is stopped first so that two fades never fight over the alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NpcTalkingFollowScreenBoarders : MonoBehaviour {

    [SerializeField] Transform target;

    [SerializeField] Vector2 offset;

    [SerializeField] List<string> phrases;
    [SerializeField] List<string> repeatingRandomPhrases;

    [SerializeField] float distanceForClosePhrase;

    [SerializeField] string whenClosePhrase;

    [SerializeField] float delayBetweenPhrases;
    [SerializeField] float timeBeforeFadingText;
    
    Text text;

    float width;
    float height;

    RectTransform rectTransform;

    Coroutine bubblesCoroutine;
    Coroutine closePhraseCoroutine;
    Coroutine fadeCoroutine;

    /// <summary>
    /// Set when BubblesCo begins; only after that does OnDisable destroy the label's object and
    /// this object.
    /// </summary>
    bool isShowingText;

    /// <summary>
    /// Makes the switch between the close phrase and the bubble loop happen once per approach or
    /// departure, not every frame.
    /// </summary>
    bool isDoingClosePhrase;

    public void SetTarget(GameObject targetGo) {
        this.target = targetGo.transform;
    }

    void Awake() {
        text = GetComponent<Text>();

        rectTransform = GetComponent<RectTransform>();
    }

    void OnDisable() {
        if (isShowingText) {
            isShowingText = false;
            Destroy(this.text.gameObject);
            Destroy(this.gameObject);
        }
    }
    
    IEnumerator BubblesCo() {
        isShowingText = true;

        // Random pause of 3 to 6 seconds before the first scripted phrase.
        yield return new WaitForSeconds(Random.Range(3f, 6f));
        
        for (int i = 0; i < phrases.Count; i++) {
            float elapsed = 0;
            // Random.Range is drawn again on each check, so the threshold changes every step; time
            // is summed in fixed-timestep increments, one per WaitForFixedUpdate.
            while (elapsed < delayBetweenPhrases + Random.Range(2f, 4f)) {
                elapsed += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            
            if (fadeCoroutine != null) {
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = StartCoroutine(FadeTextCo(text, true));

            string finalString = phrases[i];

            if (LocalSettings.instance.localSettingsData.useMatureLanguageFilter) {
                finalString = GameExtensions.FilterMatureLanguage(finalString);
            }

            text.text = string.Empty;
            text.text += "\"";
            text.text += finalString;
            text.text += "\"";

            // If timeBeforeFadingText is shorter than the 0.5 s fade, the fade-in is stopped
            // partway and the fade-out starts from full alpha.
            yield return new WaitForSeconds(timeBeforeFadingText);

            if (fadeCoroutine != null) {
                StopCoroutine(fadeCoroutine);
            }

            fadeCoroutine = StartCoroutine(FadeTextCo(text, false));
        }

        float elapsed2 = 0;
        while (elapsed2 < delayBetweenPhrases + Random.Range(2f, 4f)) {
            elapsed2 += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // The counter advances at the end of the body and wraps to 0 with a reshuffle, so this
        // loop never ends while phrases exist; an empty list skips it.
        for (int i = 0; i < repeatingRandomPhrases.Count;) {
            string chosenRandomString = repeatingRandomPhrases[i];

            if (LocalSettings.instance.localSettingsData.useMatureLanguageFilter) {
                chosenRandomString = GameExtensions.FilterMatureLanguage(chosenRandomString);
            }

            if (fadeCoroutine != null) {
                StopCoroutine(fadeCoroutine);
            }

            fadeCoroutine = StartCoroutine(FadeTextCo(text, true));

            text.text = string.Empty;
            text.text += "\"";
            text.text += chosenRandomString;
            text.text += "\"";

            yield return new WaitForSeconds(timeBeforeFadingText);

            if (fadeCoroutine != null) {
                StopCoroutine(fadeCoroutine);
            }

            fadeCoroutine = StartCoroutine(FadeTextCo(text, false));

            i++;
            if (i >= repeatingRandomPhrases.Count) {
                i = 0;
                MyExtensions.Shuffle(repeatingRandomPhrases);
            }

            elapsed2 = 0;
            while (elapsed2 < delayBetweenPhrases + Random.Range(2f, 4f)) {
                elapsed2 += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// Lerps alpha from 0 to 1 when fading in, or from 1 to 0 when fading out, over 0.5 s, stepping
    /// by fixedDeltaTime on each fixed update.
    /// </summary>
    IEnumerator FadeTextCo(Text targetText, bool fadeIn) {
        float duration = 0.5f;

        float elapsed = 0;

        while (elapsed <= duration) {
            targetText.color = new Color(targetText.color.r, targetText.color.g, targetText.color.b, Mathf.Lerp(fadeIn ? 0 : 1, fadeIn ? 1 : 0, elapsed / duration));
            elapsed += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // The loop can exit just short of the end, so the final alpha is set exactly with Lerp at
        // t=1.
        targetText.color = new Color(targetText.color.r, targetText.color.g, targetText.color.b, Mathf.Lerp(fadeIn ? 0 : 1, fadeIn ? 1 : 0, 1f));
    }

    void Start() {
        if (bubblesCoroutine != null) {
            StopCoroutine(bubblesCoroutine);
        }
        bubblesCoroutine = StartCoroutine(BubblesCo());
    }

    /// <summary>
    /// Shows whenClosePhrase once with the same fade-in, hold and fade-out as a bubble line; it
    /// does not restart the bubble loop itself.
    /// </summary>
    IEnumerator DoClosePhraseStuffCo() {
        if (fadeCoroutine != null) {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(FadeTextCo(text, true));

        string finalString = whenClosePhrase;

        if (LocalSettings.instance.localSettingsData.useMatureLanguageFilter) {
            finalString = GameExtensions.FilterMatureLanguage(finalString);
        }

        text.text = string.Empty;
        text.text += "\"";
        text.text += finalString;
        text.text += "\"";

        yield return new WaitForSeconds(timeBeforeFadingText);
        
        if (fadeCoroutine != null) {
            StopCoroutine(fadeCoroutine);
        }

        fadeCoroutine = StartCoroutine(FadeTextCo(text, false));
    }

    void Update() {
        if (target == null || !target.gameObject.activeSelf) {
            return;
        }

        Vector3 viewPos = CameraController.instance.GetCamera().WorldToViewportPoint(target.position);

        // Clamping pins the label to the screen edge when the target is off screen; e.g. a target
        // at viewport x 1.4 is placed at x 1.
        viewPos.x = Mathf.Clamp01(viewPos.x);
        viewPos.y = Mathf.Clamp01(viewPos.y);

        this.transform.position = CameraController.instance.GetCamera().ViewportToScreenPoint(viewPos);

        this.transform.position += new Vector3(this.offset.x, offset.y, 0);

        // Off screen, the label is pushed half its size inward from the edge it is pinned to; e.g.
        // pinned at x 1 it moves left by width/2.
        if (!CameraController.instance.IsObjectOnScreen(target.gameObject, 1f, 1f)) {
            this.width = rectTransform.sizeDelta.x;
            this.height = rectTransform.sizeDelta.y;

            if (viewPos.x > 0.5f) {
                this.transform.position -= (new Vector3(width / 2, 0));
            }
            else {
                this.transform.position += (new Vector3(width / 2, 0));
            }

            if (viewPos.y > 0.5f) {
                this.transform.position -= (new Vector3(0, height / 2));
            }
            else {
                this.transform.position += (new Vector3(0, height / 2));
            }
        }

        if (Vector3.Distance(target.transform.position, PlayerController.instance.transform.position) < distanceForClosePhrase) {
            if (!isDoingClosePhrase) {
                isDoingClosePhrase = true;

                if (bubblesCoroutine != null) {
                    StopCoroutine(bubblesCoroutine);
                }

                if (closePhraseCoroutine != null) {
                    StopCoroutine(closePhraseCoroutine);
                }

                // The close phrase starts its own fade, which replaces any fade the stopped bubble
                // loop left running.
                closePhraseCoroutine = StartCoroutine(DoClosePhraseStuffCo());
            }
        }
        else {
            if (isDoingClosePhrase) {
                isDoingClosePhrase = false;

                if (closePhraseCoroutine != null) {
                    StopCoroutine(closePhraseCoroutine);
                }

                if (bubblesCoroutine != null) {
                    StopCoroutine(bubblesCoroutine);
                }

                // BubblesCo restarts from the first scripted phrase after a fresh 3 to 6 second
                // pause.
                bubblesCoroutine = StartCoroutine(BubblesCo());
            }
        }
    }
}
