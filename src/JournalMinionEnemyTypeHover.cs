/*
 * Shows a description popup for one journal slot while the pointer is over it. Setup writes the
 * text for the deduced enemy type, pointer enter moves the popup onto the slot and shows it, and
 * pointer exit or HideHover hides it. hoverGo is optional, and every method does nothing when it
 * is null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JournalMinionEnemyTypeHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public GameObject hoverGo;
    public void Setup(EnemyMinionType minionType)
    {
        if (hoverGo != null) {
            // Passing true includes inactive children, needed because the popup stays hidden until
            // the slot is hovered.
            hoverGo.GetComponentInChildren<Text>(true).text = GetEnemyMinionDescriptionFromType(minionType);
        }
    }

	public void OnPointerEnter(PointerEventData eventData)
	{	
		if (hoverGo != null) {
			// Repositioned on every enter so the popup sits on this slot's current world position.
			hoverGo.transform.position = transform.position;
			hoverGo.SetActive (true);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		HideHover();
	}

	public void HideHover ()
	{
		if (hoverGo != null) {
			hoverGo.SetActive (false);
		}
	}

	private string GetEnemyMinionDescriptionFromType(EnemyMinionType minionType)
	{
		// The cases mirror the title groups in the deductions code; None and any unlisted type
		// fall to the default text.
		switch (minionType)
		{
			case EnemyMinionType.CreakingDoor:
			case EnemyMinionType.CursedTv:
			case EnemyMinionType.ShadowBeast:
			case EnemyMinionType.CursedLightsShadowBeast: 
                return "Traces of shadow beasts\nanalysed from signs";
			
			case EnemyMinionType.BloodCrawler:
			case EnemyMinionType.CursedClock:
			case EnemyMinionType.InfestedCorpse:
                return "Parts of a blood crawlers\nexoskeleton found";
			
			case EnemyMinionType.Ghoul: 
                return "Evidence suggest ghouls have\nbeen roaming the house";
			
			case EnemyMinionType.ParasiticCorpse:
			case EnemyMinionType.ParasiticCorpsex1: 
                return "Traces of flesh and bone analyse\nwhich points to a corpse parasite";
			
			case EnemyMinionType.Spider: 
                return "Darkened blood and silk remenants\nsuggest spiders were here";
			
			case EnemyMinionType.Spiderling: 
                return "Small scuff marks and particles of fur\nindicate spiderlings were here";
			
			case EnemyMinionType.Tentaclex2:
			case EnemyMinionType.Tentacle: 
                return "Hellish particles found,\nlikely hellish tentacles are present";
			
			case EnemyMinionType.WallPainting: 
                return "Disfigured reality shows the\npaintings have been cursed";

			default: 
                return "Signs were badly damage, unable to\ndecipher any information from them";
		}
	}
}
