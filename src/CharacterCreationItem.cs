using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One starting skill in the character creation class window; hovering shows the skill's info
/// popup.
/// </summary>
public class CharacterCreationItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private SkillUpgradeStats skill;

	public void Setup(SkillUpgradeStats skill)
	{
		this.skill = skill;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (skill != null)
		{
			Singleton<MainMenuController>.instance.itemDataInfoPopup.Show(transform.position, skill);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
	}
}
