/*
 * Owns the single bonus button under a journal slot. CreateStatOptionButtons records the slot
 * type, then activates and configures the first bonus button child, including inactive ones, and
 * returns it. ChoseBonus must come after that call, because it uses the stored selectorButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class JournalItemSlotBonusStatsController : MonoBehaviour {

	public JournalItemSlotBonusStatsButton selectorButton { get; private set; }
	public int slotType { get; private set; }

	public JournalItemSlotBonusStatsButton CreateStatOptionButtons(int slotType, ClueMono clueMono, EnemyMinionType deductedMinionType){
		this.slotType = slotType;
		return CreateButton(clueMono, deductedMinionType);
	}

    public void ChoseBonus(JournalItemSlotBonusStatsButton button)
    {
        // Acts on this controller's own button, which either destroys itself or shows its selected
        // state.
        selectorButton.BonusWasChosen();
	}

	private JournalItemSlotBonusStatsButton CreateButton(ClueMono clueMono, EnemyMinionType deductedMinionType) {
		selectorButton = GetComponentInChildren<JournalItemSlotBonusStatsButton>(true);
        selectorButton.gameObject.SetActive(true);

        if (clueMono.ClueStats.FamilyType == ClueFamilyType.Blood || clueMono.ClueStats.FamilyType == ClueFamilyType.Symbol)
        {
            // Matches the random rotation used for Blood and Symbol icons elsewhere.
            selectorButton.transform.localEulerAngles = new Vector3(0, 0, clueMono.ClueStats.RandomRotation);
        }
        selectorButton.Setup(slotType, clueMono, deductedMinionType);

        return selectorButton;
	}
}
