/*
 * Plays a scripted two-speaker conversation. Each bubble's text is typed one character at a time
 * into one of two Text fields, and that field fades in and out. BubblesCo walks the bubbles list
 * from currentSpeechBubbleIndex and advances the index only after a bubble has fully shown and
 * started fading, so every coroutine here uses that index as the resume point. Pause stops the
 * typing and fades the current speaker's field out. Resume types a random filler line into the
 * same field and then restarts BubblesCo, which replays the interrupted bubble from its delay
 * onward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialInGameDialogueText : MonoBehaviour {
    public List<TutorialInGameDialogueBubbles> bubbles;
    public Text chatText1;
    public Text chatText2;
    public float textCharacterAppearInterval;
    public float timeBeforeFadingText;

    private Coroutine bubblesCoroutine;
    private Coroutine resumeCoroutine;
    private Coroutine fadeCoroutine;
    /// <summary>
    /// Index of the bubble being shown or waited on. Pause, ResumeCo and BubblesCo all read it to
    /// decide where to continue.
    /// </summary>
    private int currentSpeechBubbleIndex;

    private readonly string[] RESUME_TEXTS = new string[] { "Anyway as I was saying...", "What was I saying...oh yeah...",
        "So yeah as I was saying...", "Anyway..." };

    public void Pause() {
        if (bubblesCoroutine != null) {
            this.StopCoroutine(bubblesCoroutine);
        }

        if (resumeCoroutine != null) {
            this.StopCoroutine(resumeCoroutine);
        }

        // Once every bubble has been shown the index equals bubbles.Count, so there is no field
        // left to fade.
        if (currentSpeechBubbleIndex < bubbles.Count) {
            Text targetText = bubbles[currentSpeechBubbleIndex].playerId == 1 ? chatText1 : chatText2;
            fadeCoroutine = this.StartCoroutine(FadeTextCo(targetText, false));
        }
    }

    public void Resume() {
        if (resumeCoroutine != null) {
            this.StopCoroutine(resumeCoroutine);
        }

        resumeCoroutine = this.StartCoroutine(ResumeCo());
    }

    private IEnumerator ResumeCo() {
        if (currentSpeechBubbleIndex >= bubbles.Count) {
            yield break;
        }

        // Waits one second of scaled time before the filler line starts.
        yield return new WaitForSeconds(1.0f);

        Text targetText = bubbles[currentSpeechBubbleIndex].playerId == 1 ? chatText1 : chatText2;
        targetText.text = string.Empty;

        if (fadeCoroutine != null) {
            this.StopCoroutine(fadeCoroutine);
        }

        fadeCoroutine = this.StartCoroutine(FadeTextCo(targetText, true));

        string resumeText = RESUME_TEXTS.ToList().RandomElement();

        if (LocalSettings.instance.localSettingsData.useMatureLanguageFilter) {
            resumeText = resumeText.FilterMatureLanguage();
        }

        targetText.text += "\"";
        for (int j = 0; j < resumeText.Length; j++) {
            targetText.text += resumeText[j];

            yield return new WaitForSeconds(textCharacterAppearInterval);
        }
        targetText.text += "\"";
        yield return new WaitForSeconds(timeBeforeFadingText);

        fadeCoroutine = this.StartCoroutine(FadeTextCo(targetText, false));

        // BubblesCo starts again at the unchanged index, so the bubble cut off by Pause is shown
        // again in full.
        bubblesCoroutine = this.StartCoroutine(BubblesCo());
        resumeCoroutine = null;
    }

    private IEnumerator BubblesCo() {
        for (int i = currentSpeechBubbleIndex; i < bubbles.Count; i++) {
            // The delay is counted in physics steps: with a fixedDeltaTime of 0.02, a delay of 1
            // takes about 50 fixed updates.
            for (float elapsed = 0f; elapsed < bubbles[i].delay; elapsed += Time.fixedDeltaTime) {
                yield return new WaitForFixedUpdate();
            }

            // A playerId of 1 writes to chatText1; any other id writes to chatText2.
            Text targetText = bubbles[i].playerId == 1 ? chatText1 : chatText2;
            targetText.text = string.Empty;

            if (fadeCoroutine != null) {
                this.StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = this.StartCoroutine(FadeTextCo(targetText, true));

            targetText.text += "\"";
            string finalText = bubbles[i].text;
            if (LocalSettings.instance.localSettingsData.useMatureLanguageFilter) {
                finalText = finalText.FilterMatureLanguage();
            }

            for (int j = 0; j < finalText.Length; j++) {
                targetText.text += finalText[j];

                yield return new WaitForSeconds(textCharacterAppearInterval);
            }
            targetText.text += "\"";

            yield return new WaitForSeconds(timeBeforeFadingText);

            fadeCoroutine = this.StartCoroutine(FadeTextCo(targetText, false));

            currentSpeechBubbleIndex++;
        }
    }

    private void Start() {
        if (bubblesCoroutine != null) {
            this.StopCoroutine(bubblesCoroutine);
        }

        bubblesCoroutine = this.StartCoroutine(BubblesCo());
    }

    private IEnumerator FadeTextCo(Text targetText, bool fadeIn) {
        var duration = 0.5f;
        for (float elapsed = 0f; elapsed <= duration; elapsed += Time.fixedDeltaTime) {
            targetText.color = new Color(targetText.color.r, targetText.color.g, targetText.color.b,
                Mathf.Lerp(fadeIn ? 0 : 1, fadeIn ? 1 : 0, elapsed / duration));
            yield return new WaitForFixedUpdate();
        }

        // The loop can end with elapsed just short of the duration, so the final alpha (1 for fade
        // in, 0 for fade out) is set exactly here.
        targetText.color = new Color(targetText.color.r, targetText.color.g, targetText.color.b,
            Mathf.Lerp(fadeIn ? 0 : 1, fadeIn ? 1 : 0, 1f));
    }
}
