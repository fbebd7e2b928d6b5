/*
 * Shows a hover popup for one clue icon on the mission panel, comparing the player's gadget
 * reliability for that clue type with the selected mission's level interference. Entering the icon
 * fills the texts through UpdatePopup and activates helperGo; leaving it, or the panel's Hide,
 * deactivates helperGo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JobSelectionMissionInfoClueIcons : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{    
	/// <summary>
	/// Shown in place of both reliability values when the inventory holds no gadget of the matching
	/// type.
	/// </summary>
	public string noGadgetFoundEquippedMessage;
	public string noGadgetFoundExpectedMessage;
	
	public InvestigationClueType clueType;
	public GameObject helperGo;
	public Text levelInterferenceText;
	public Text equippedGadgetReliabilityText;
	public Text expectedGadgetReliabilityText;
	
	public void HideHelperText()
	{
		helperGo.SetActive (false);
	}

	#region EventSystems.IPointerEnterHandler implementation

	public void OnPointerEnter (PointerEventData eventData)
	{
		UpdatePopup();
	
		helperGo.SetActive (true);
	}

	#endregion

	#region EventSystems.IPointerExitHandler implementation

	public void OnPointerExit (PointerEventData eventData)
	{		
		HideHelperText ();
	}

	#endregion

	private void UpdatePopup()
	{
		// Reads the interference from the currently selected job mission, so a mission must be
		// selected before the icon is hovered.
		int levelInterference = (int) Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission().missionConfig.levelInterference;
		levelInterferenceText.text = string.Format("{0}%", levelInterference);

		// Each clue type maps to the gadget that detects it: UV to Torch, Emf to Emf, ParabolicMic
		// to Parabolic, ThermalScanner to Thermal. Other types leave the texts as they were.
		if (clueType == InvestigationClueType.Emf)
		{
			UpdateGadgetText (ItemType.Emf, levelInterference);
		}
		else if (clueType == InvestigationClueType.ParabolicMic)
		{
			UpdateGadgetText (ItemType.Parabolic, levelInterference);
		}
		else if (clueType == InvestigationClueType.ThermalScanner)
		{
			UpdateGadgetText (ItemType.Thermal, levelInterference);
		}
		else if (clueType == InvestigationClueType.UV)
		{
			UpdateGadgetText (ItemType.Torch, levelInterference);
		}
	}

	private void UpdateGadgetText (ItemType itemType, int levelInterference)
	{
		// Takes the first matching item in the Inventory location. Each stats class carries its
		// own reliability field, hence the cast per type.
		ItemData itemData = Singleton<GameDataController>.instance.gameData.playerData.GetItems (PlayerInventoryItemLocation.Inventory).FirstOrNull(x => x.itemStats.itemType == itemType);

		if (itemData != null)
		{
			float reliability = 0f;

			if (itemData.itemStats.itemType == ItemType.Emf)
			{
				EmfStats stats = (EmfStats) itemData.itemStats;
				reliability = stats.reliability;
			}
			else if (itemData.itemStats.itemType == ItemType.Parabolic)
			{
				ParabolicStats stats = (ParabolicStats) itemData.itemStats;
				reliability = stats.reliability;
			}
			else if (itemData.itemStats.itemType == ItemType.Thermal)
			{
				ThermalStats stats = (ThermalStats) itemData.itemStats;
				reliability = stats.reliability;
			}
			else if (itemData.itemStats.itemType == ItemType.Torch)
			{
				TorchStats stats = (TorchStats) itemData.itemStats;
				reliability = stats.reliability;
			}

			equippedGadgetReliabilityText.text = string.Format("{0}%", reliability);
			// Expected reliability is reliability minus interference, clamped to 0..100.
			// Reliability 80 with 30 interference shows 50%, and 20 with 30 shows 0%.
			expectedGadgetReliabilityText.text = string.Format("{0}%", Mathf.Clamp(reliability - (float)levelInterference, 0, 100));
		}
		else
		{
			equippedGadgetReliabilityText.text = noGadgetFoundEquippedMessage;
			expectedGadgetReliabilityText.text = noGadgetFoundExpectedMessage;
		}
	}
}
