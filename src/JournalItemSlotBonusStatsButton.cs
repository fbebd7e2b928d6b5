/*
 * A one-shot bonus choice button inside a journal slot. Awake wires its click to OnButtonClicked,
 * which runs only the first time. That call marks the button as chosen, disables it and raises
 * OnBonusSelected with the slot type. BonusWasChosen then destroys the buttons that were not
 * chosen and shows the selected state on the chosen one. The hover trigger uses the FromOther
 * methods to pause and resume the fade pulse on sibling buttons.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JournalItemSlotBonusStatsButton : MonoBehaviour {
	public GameObject selectedGo;
	
	public delegate void OnBonusSelectedEvent(JournalItemSlotBonusStatsButton button, int slotType);
	public OnBonusSelectedEvent OnBonusSelected = new OnBonusSelectedEvent((JournalItemSlotBonusStatsButton a, int b) => { });
	private int slotType;
	
	private Button button;
	private UiFadeSine fadeSine;
	public ClueMono clueMono { get; private set; }
	
    public EnemyMinionType deductedMinionType { get; private set; }
    public bool didSelectThisBonus {get; private set;}
    public bool hasSelectedBonus { get; private set; }

	public void Setup(int slotType, ClueMono clueMono, EnemyMinionType deductedMinionType)
    {
		this.slotType = slotType;
        this.clueMono = clueMono;
        this.deductedMinionType = deductedMinionType;
	}
	
	public void ClickedBonusThroughJournalItem() {
		OnButtonClicked();
	}
	
	private void DisableFadeSinePulse(float alpha) {
		// The component is looked up again if missing. After BonusWasChosen destroys it, Unity's
		// null check treats it as null, and nothing changes.
		if (fadeSine == null) { fadeSine = GetComponent<UiFadeSine>(); }
		if (fadeSine != null) {
			fadeSine.enabled = false;
			GetComponent<Image>().SetAlpha(alpha);
		}
	}
	
	private void EnableFadeSinePulse() {
		if (fadeSine == null) { fadeSine = GetComponent<UiFadeSine>(); }
		if (fadeSine != null) {
			GetComponent<UiFadeSine>().enabled = true;
		}
	}
	
	public void OnPointerEnterFromOther(PointerEventData eventData) {
		// Every bonus button under the great-grandparent stops pulsing; this one becomes fully
		// visible and the others fully transparent.
		var stats = transform.parent.parent.parent.GetComponentsInChildren<JournalItemSlotBonusStatsButton>().ToList();
		stats.ForEach(x => {
			x.DisableFadeSinePulse(x.Equals(this) ? 1 : 0);
		});
	}
	public void OnPointerExitFromOther(PointerEventData eventData) {
		var stats = transform.parent.parent.parent.GetComponentsInChildren<JournalItemSlotBonusStatsButton>().ToList();
		stats.ForEach(x => {
			x.EnableFadeSinePulse();
		});
	}
	
	public void BonusWasChosen() {
		if (!didSelectThisBonus) {
			Destroy(gameObject);
			return;
		}
		selectedGo.gameObject.SetActive(true);
		// The fade component is destroyed, not disabled, so later hover enter and exit calls
		// cannot restart the pulse.
		Destroy(GetComponent<UiFadeSine>());
		GetComponent<Image>().SetAlpha(0);
		selectedGo.GetComponent<Image>().SetAlpha(1);
	}
	
	private void OnButtonClicked()
    {
        // The hasSelectedBonus guard makes the click one-shot, whether it comes from the button or
        // through the journal item.
        if (hasSelectedBonus) { return; }
		hasSelectedBonus = true;
        button.interactable = false;
        didSelectThisBonus = true;
		OnBonusSelected(this, slotType);
    }
	
	void Awake () {
		button = GetComponent<Button>();
		button.onClick.AddListener(OnButtonClicked);
		fadeSine = GetComponent<UiFadeSine>();
	}
}
