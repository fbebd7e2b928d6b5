/*
 * Menu helpers for UI events: panel switching, pressed-button sprites, hover scaling and restoring
 * panel fades. ToggleButton and ToggleBracket share lastButtonPress. ToggleButtonScale reads it to
 * leave the open item's parent alone. Passing this component's own GameObject means "clear without
 * selecting".
 */
using UnityEngine;
using System.Collections.Generic;

public class KsUiSelect : MonoBehaviour
{
    public GameObject[] items;
    public Sprite button_clr;
    public Sprite button_sel;
    GameObject lastButtonPress;
    GameObject lastButtonHover;

    public GameObject[] resetFades;
    List<float> resetFadesSrc;

    public void Awake()
    {
        // Starting alphas are stored in the same order as resetFades, so ResetFades can match them
        // by index.
        resetFadesSrc = new List<float>();
        foreach (GameObject fader in resetFades)
            resetFadesSrc.Add(fader.GetComponent<CanvasGroup>().alpha);
    }

    public void ToggleUI(int item)
    {
        // Only the given index stays active; an out-of-range value such as -1 deactivates every
        // item.
        for (int i = 0; i < items.Length; i++)
            items[i].SetActive(i == item);
    }

    public void ToggleButton(GameObject obj)
    {
        // Clear old
        if (lastButtonPress != null)
        {
            lastButtonPress.GetComponent<UnityEngine.UI.Image>().sprite = button_clr;
            lastButtonPress.GetComponent<UnityEngine.UI.Button>().enabled = true;
        }

        // Press new
        if (obj != gameObject)
        {
            obj.GetComponent<UnityEngine.UI.Image>().sprite = button_sel;
            // Disabling the Button blocks clicking the selected entry again until another one is
            // pressed.
            obj.GetComponent<UnityEngine.UI.Button>().enabled = false;
            lastButtonPress = obj;
        }
    }

    public void ToggleBracket(GameObject obj)
    {
        // Close
        if (lastButtonPress != null)
            lastButtonPress.SetActive(false);

        // Open
        if (obj != gameObject)
        {
            // Resets the hover scale before the new bracket opens.
            ToggleButtonScale(gameObject);
            obj.SetActive(true);
            lastButtonPress = obj;
        }
    }

    public void ToggleButtonScale(GameObject obj)
    {
        if (lastButtonPress != null)
        {
            // Hover over the open item's parent is ignored, so its scale is not changed.
            if (obj == lastButtonPress.transform.parent.gameObject)
                return;
        }

        // Clear old
        if (lastButtonHover != null)
            lastButtonHover.transform.localScale = Vector3.one;

        // Press new
        if (obj != gameObject)
        {
            // The hovered object grows to 110%; the previous one was reset to 1 above.
            obj.transform.localScale = Vector3.one * 1.1f;
            lastButtonHover = obj;
        }
    }

    public void ToggleMove(GameObject obj)
    {

    }

    public void ToggleMoveBack(GameObject obj)
    {

    }

    public void ResetFades()
    {
        for (int i = 0; i < resetFades.Length; i++)
        {
            // The fade component is turned off while the stored alpha is restored and turned back
            // on after, so it resumes from the starting value.
            resetFades[i].GetComponent<UiFadeOld>().enabled = false;
            resetFades[i].GetComponent<CanvasGroup>().alpha = resetFadesSrc[i];
            resetFades[i].GetComponent<UiFadeOld>().enabled = true;
        }
    }
}
