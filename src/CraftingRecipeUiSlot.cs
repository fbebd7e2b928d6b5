using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One entry of the crafting table's recipe list, with optional children "Name" (Text) and "Icon"
/// (Image). Recipes the player does not own are dimmed and cannot be picked, so no progress is
/// ever stored for them; hovering shows the recipe either way.
/// </summary>
public class CraftingRecipeUiSlot : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public delegate void OnClickedEvent(CraftingRecipeStats craftingRecipe);
	public OnClickedEvent onClicked = delegate { };

	public CraftingRecipeStats craftingRecipe { get; private set; }

	public void Setup(CraftingRecipeStats craftingRecipe)
	{
		this.craftingRecipe = craftingRecipe;

		Transform nameTransform = transform.Find("Name");
		if (nameTransform != null)
		{
			nameTransform.GetComponent<Text>().text = craftingRecipe.name;
		}

		Transform iconTransform = transform.Find("Icon");
		if (iconTransform != null)
		{
			iconTransform.GetComponent<Image>().sprite = craftingRecipe.icon;
		}

		gameObject.GetOrAddComponent<CanvasGroup>().alpha = IsOwned() ? 1f : 0.5f;
	}

	private bool IsOwned()
	{
		return Singleton<GameDataController>.instance.gameData.craftingData.PlayerOwnsCraftingRecipe(craftingRecipe);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (craftingRecipe != null && IsOwned())
		{
			onClicked(craftingRecipe);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (craftingRecipe != null)
		{
			Singleton<MainMenuController>.instance.itemDataInfoPopup.Show(transform.position, craftingRecipe);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
	}
}
