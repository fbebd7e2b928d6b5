/*
 * Builds a dropdown from a list of struct values, typically enums. Create finds the child Button,
 * its SelectedText label, the Options container and its Option template, places the container
 * above or below, then clones the template once per value. Clicking the main button shows or hides
 * the container; clicking a clone writes that value's upper-cased name to the label and toggles
 * the container again. Create must run before any click, because the references and listeners are
 * set only there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DropdownController : MonoBehaviour
{
    [SerializeField]
    private bool showOptionsBelow = false;

    private Button button;
    private Text selectedText;
    private GameObject optionsGo;
    private GameObject optionsPrefab;

    private List<GameObject> optionsList = new List<GameObject>();

    public void Create<T>(List<T> enumOptions) where T : struct
    {
        this.button = transform.FindChild("Button").GetComponent<Button>();
        this.button.onClick.AddListener(this.ToggleOptions);
        this.selectedText = this.button.transform.FindChild("SelectedText").GetComponent<Text>();
        this.optionsGo = transform.FindChild("Options").gameObject;
        this.optionsPrefab = optionsGo.transform.FindChild("Option").gameObject;

        GridLayoutGroup gridLayoutGroup = optionsGo.GetComponent<GridLayoutGroup>();
        RectTransform rectTransform = gridLayoutGroup.transform as RectTransform;
        // Both anchors share one point at horizontal center. With showOptionsBelow true that point
        // is the top edge and the offset is -100; otherwise it is the bottom edge and the offset
        // is +100.
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, showOptionsBelow == true ? -100 : 100);
        rectTransform.anchorMin = new Vector2(0.5f, showOptionsBelow == true ? 1 : 0);
        rectTransform.anchorMax = new Vector2(0.5f, showOptionsBelow == true ? 1 : 0);

        this.CreateOptions(enumOptions);
    }

    private void CreateOptions<T>(List<T> enumOptions) where T : struct
    {
        // remove current options

        foreach (GameObject li in this.optionsList)
        {
            GameObject.Destroy(li);
        }
        this.optionsList.Clear();

        // enumOptions must hold at least one element, because indexing the first entry of an empty
        // list throws.
        this.selectedText.text = enumOptions[0].ToString().ToUpper(); // added default first entry here so it doesn't start blank

        // create options
        int i = 0;
        foreach (T enumOption in enumOptions)
        {
            this.CreateOption(i++, enumOption);
        }
    }

    private void ToggleOptions()
    {
        if (this.optionsGo.activeSelf == true)
        {
            this.optionsGo.SetActive(false);
        }
        else
        {
            this.optionsGo.SetActive(true);
        }
    }

    private void CreateOption<T>(int index, T enumValue) where T : struct
    {
        GameObject optionGo = GameObject.Instantiate(this.optionsPrefab) as GameObject;
        optionGo.SetActive(true);
        // Parenting the clone next to the template places it in the Options container, where the
        // GridLayoutGroup arranges it. Local scale is reset because SetParent keeps world scale by
        // default.
        optionGo.transform.SetParent(this.optionsPrefab.transform.parent);
        optionGo.transform.localScale = Vector3.one;
        optionGo.name = enumValue.ToString();

        Text optionText = optionGo.transform.FindChild("Text").GetComponent<Text>();
        optionText.text = enumValue.ToString().ToUpper();

        Button button = optionGo.GetComponent<Button>();
        // enumValue is this call's own parameter, so each clone's listener reports its own value.
        button.onClick.AddListener(() =>
        {
            this.OnOptionSelected(enumValue);
        });
        this.optionsList.Add(optionGo);
    }

    private void OnOptionSelected<T>(T enumValue) where T : struct
    {
        this.selectedText.text = enumValue.ToString().ToUpper();
        // Options can only be clicked while the container is active, so this toggle hides it.
        this.ToggleOptions();
    }
}
