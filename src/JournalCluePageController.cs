/*
 * Configures one page of the journal's clue section. The first page shows the title and
 * description with the cut gibberish sprite. Later pages show only the subtitle with the normal
 * sprite, and can optionally move hint objects between two stored positions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Two local positions for one hint object, serialized so they can be set in the Inspector.
/// </summary>
[Serializable]
public class JournalCluePageHintPositions
{
    public GameObject hintGo;
    public Vector2 firstPageNormalPosition;
    public Vector2 firstPageCutPosition;
}

public class JournalCluePageController : MonoBehaviour {
    public Text titleText;
    public Text descriptionText;
    public Text subTitleText;
    public Image gibberishImage;
    public Text pageText;

    public Sprite gibberishNormal;
    public Sprite gibberishCut;

    public bool moveHintPositionsForFirstPage;
    public List<JournalCluePageHintPositions> hintPositionsForFirstPage;

    public void Setup(int pageIndex, bool isFirstPage, string title, string description, string subtitle)
    {
        this.titleText.gameObject.SetActive(isFirstPage);
        this.descriptionText.gameObject.SetActive(isFirstPage);
        this.subTitleText.gameObject.SetActive(!isFirstPage);

        this.titleText.text = title;
        this.descriptionText.text = description;
        this.subTitleText.text = subtitle;

        this.gibberishImage.sprite = (!isFirstPage) ? gibberishNormal : gibberishCut;

        if (this.moveHintPositionsForFirstPage)
        {
            this.hintPositionsForFirstPage.ForEach(x =>
            {
				// Non-first pages take firstPageCutPosition, while the first page takes
				// firstPageNormalPosition.
				x.hintGo.transform.localPosition = (!isFirstPage) ? x.firstPageCutPosition : x.firstPageNormalPosition;
            });
        }

		// Page numbers are shown one-based, so pageIndex 0 gives the suffix 1.
		this.pageText.text = "XIV " + (pageIndex + 1);
    }
}
