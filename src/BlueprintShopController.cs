/*
 * Runs the blueprint shop screen, which has a list of purchasable recipes and a list of the
 * player's stored clues, each with its own detail window. Show(true) refreshes the cash text,
 * resets the counterfeit overlay, rebuilds both lists from game data and opens the first recipe.
 * Awake connects the exit button and the detail windows' events. Buying a recipe reruns Setup on
 * the existing recipe entries. Selling a clue passes it to GameDataController, rebuilds the clue
 * list and may play a fade overlay. Outside code must call RegisterDataCallbacks for the cash
 * label to follow gold changes.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class BlueprintShopController : MonoBehaviour
{
	// UI
	public Button exitButton;
	public Text playerFundsText;
	public BlueprintShopBlueprintStatsWindow blueprintStatsWindow;
	public BlueprintShopClueStatsWindow clueStatsWindow;

	// Prefabs
	public BlueprintShopBlueprintItem blueprintItemPrefab;
	public BlueprintShopPlayerClueItem playerClueItemPrefab;

	// Audio
	public MyAudioEventData sellClueAudio;
	public MyAudioEventData sellClueCounterfeitAudio;

	public enum BlueprintShopTabType
	{
		BlueprintTab,
		PlayerTab
	}

	/// <summary>
	/// Entry objects created by the populate methods; each rebuild destroys them and creates them
	/// again.
	/// </summary>
	private List<BlueprintShopBlueprintItem> blueprintItems = new List<BlueprintShopBlueprintItem>();
	private List<BlueprintShopPlayerClueItem> playerClueItems = new List<BlueprintShopPlayerClueItem>();
	/// <summary>
	/// Handle to the running fade, kept so the fade can be stopped before it restarts or when the
	/// shop reopens.
	/// </summary>
	private Coroutine counterfeitClueCoroutine;

	public void RegisterDataCallbacks()
	{
		// Subscribes to a static event, so this works no matter whether the shop object is active.
		PlayerData.onPlayerGoldChanged += OnPlayerGoldChanged;
	}

	public bool IsShowing()
	{
		return gameObject.activeSelf;
	}

	private void OnPlayerGoldChanged(int gold)
	{
		if (playerFundsText != null)
		{
			playerFundsText.text = string.Format("CASH: ${0}", gold);
		}
	}

	public void Show(bool state)
	{
		// The click sound plays on both opening and closing.
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		gameObject.SetActive(state);

		if (state)
		{
			playerFundsText.text = string.Format("CASH: ${0}", Singleton<GameDataController>.instance.gameData.playerData.gold);
			// Stops any fade and zeroes the alpha, so reopening never shows a half-faded overlay.
			if (counterfeitClueCoroutine != null)
			{
				StopCoroutine(counterfeitClueCoroutine);
			}
			clueStatsWindow.counterfeitClueCanvasGroup.alpha = 0;
			PopulateTabs();
			SelectTab(BlueprintShopTabType.BlueprintTab);
		}
	}

	private void PopulateTabs()
	{
		PopulateSchematics();
		PopulatePlayerItems();
	}

	private void PopulateSchematics()
	{
		blueprintItems.ForEach(x => Destroy(x.gameObject));
		blueprintItems.Clear();

		var craftingRecipesToUse = new List<CraftingRecipeStats>(CraftingTableConfigs.so.shopRecipes);

		// false sorts before true, so recipes that are in stock come first and recipes locked out
		// of stock come last. Within each group the order is critter entries, then journal pages,
		// then artifacts, then the rest, with ties broken by ascending price.
		var sortedRecipes = craftingRecipesToUse
			.OrderBy(x => x.lockedByFakeItem != null && !Singleton<GameDataController>.instance.HasFakeItem(x.lockedByFakeItem.fakeItemType))
			.ThenByDescending(x => x.craftingRecipeType == CraftingRecipeType.JournalCritterEntry)
			.ThenByDescending(x => x.craftingRecipeType == CraftingRecipeType.JournalPage)
			.ThenByDescending(x => x.craftingRecipeType == CraftingRecipeType.Artifact)
			.ThenBy(x => x.price)
			.ToList();

		foreach (var craftingRecipe in sortedRecipes)
		{
			// A seenByFakeItem hides the recipe completely until the player owns that item, while
			// lockedByFakeItem only shows it as out of stock.
			if (craftingRecipe.seenByFakeItem != null && !Singleton<GameDataController>.instance.HasFakeItem(craftingRecipe.seenByFakeItem.fakeItemType))
			{
				continue;
			}

			var item = Instantiate(blueprintItemPrefab, blueprintItemPrefab.transform.parent);
			item.gameObject.SetActive(true);
			blueprintItems.Add(item);
			item.Setup(craftingRecipe);

			// item is declared inside the loop, so each lambda captures its own entry.
			item.GetComponent<Button>().onClick.AddListener(() => OnBlueprintItemClicked(item));
		}
	}

	/// <summary>
	/// Reruns Setup on the existing entries without re-sorting or re-filtering, so the list order
	/// and the highlight stay as they are.
	/// </summary>
	private void RefreshRecipes()
	{
		foreach (var blueprintItem in blueprintItems)
		{
			blueprintItem.Setup(blueprintItem.craftingRecipeStats);
		}
	}

	private void PopulatePlayerItems()
	{
		playerClueItems.ForEach(x => Destroy(x.gameObject));
		playerClueItems.Clear();

		// Only clues whose location is Storage are listed.
		var journalItems = Singleton<GameDataController>.instance.gameData.playerData.journalItems.Where(x => x.itemLocation == PlayerInventoryItemLocation.Storage).ToList();
		foreach (var journalItem in journalItems)
		{
			var item = Instantiate(playerClueItemPrefab, playerClueItemPrefab.transform.parent);
			item.gameObject.SetActive(true);
			playerClueItems.Add(item);
			item.Setup(journalItem);

			item.GetComponent<Button>().onClick.AddListener(() => OnPlayerClueItemClicked(item));
		}
	}

	private void OnBlueprintItemClicked(BlueprintShopBlueprintItem blueprintItem)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		blueprintItems.ForEach(x => x.ShowSelected(false));
		blueprintItem.ShowSelected(true);
		// Only one detail window is visible at a time.
		clueStatsWindow.Hide();
		blueprintStatsWindow.Show(blueprintItem.craftingRecipeStats);
	}

	private void OnPlayerClueItemClicked(BlueprintShopPlayerClueItem playerClueItem)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		playerClueItems.ForEach(x => x.ShowSelected(false));
		playerClueItem.ShowSelected(true);
		blueprintStatsWindow.Hide();
		clueStatsWindow.Show(playerClueItem.journalItemData);
	}

	/// <summary>
	/// Hides both windows and clears every highlight, then opens the first entry of the chosen tab
	/// if there is one.
	/// </summary>
	private void SelectTab(BlueprintShopTabType tabType)
	{
		blueprintStatsWindow.Hide();
		clueStatsWindow.Hide();

		blueprintItems.ForEach(x => x.ShowSelected(false));
		playerClueItems.ForEach(x => x.ShowSelected(false));

		switch (tabType)
		{
			case BlueprintShopTabType.BlueprintTab:
				if (blueprintItems.Count > 0)
				{
					OnBlueprintItemClicked(blueprintItems[0]);
				}
				else
				{
					blueprintStatsWindow.Hide();
				}
				break;
			case BlueprintShopTabType.PlayerTab:
				if (playerClueItems.Count > 0)
				{
					OnPlayerClueItemClicked(playerClueItems[0]);
				}
				else
				{
					clueStatsWindow.Hide();
				}
				break;
		}
	}

	private void OnPlayerClueItemSold(JournalItemData journalItemData)
	{
		// The counterfeit roll happens once per sale. The same result chooses the audio and is
		// passed on to SellJournalItemData.
		bool sellCounterfeit = SkillUpgradeConfigs.so.ShouldCounterfeitClue();
		// Quantity is read before the sale. When this is true, the sold clue's entry is selected
		// again after the rebuild; otherwise SelectTab leaves the first clue selected.
		bool hideStatsWindow = journalItemData.quantity > 1 || sellCounterfeit;

		if (sellCounterfeit)
		{
			if (counterfeitClueCoroutine != null)
			{
				StopCoroutine(counterfeitClueCoroutine);
			}

			counterfeitClueCoroutine = StartCoroutine(CounterfeitClueCo());
			if (sellClueCounterfeitAudio)
			{
				MyEventController.PlayAudioEvent(sellClueCounterfeitAudio);
			}
		}
		else
		{
			if (sellClueAudio)
			{
				MyEventController.PlayAudioEvent(sellClueAudio);
			}
		}

		// The sale happens before the rebuild, so the rebuilt list reflects the new quantities.
		Singleton<GameDataController>.instance.SellJournalItemData(journalItemData, sellCounterfeit);
		PopulatePlayerItems();
		SelectTab(BlueprintShopTabType.PlayerTab);

		if (hideStatsWindow)
		{
			// First requires an entry holding this same JournalItemData object to still be listed
			// in storage.
			OnPlayerClueItemClicked(playerClueItems.First(x => x.journalItemData == journalItemData));
		}
	}

	/// <summary>
	/// Fades the overlay in over 0.5 s, holds it for 1 s, then fades it out over 0.5 s. With a
	/// fixedDeltaTime of 0.02, each fade takes 25 steps. The alpha is set to exactly 1 or 0 after
	/// each loop, because the last Lerp step stops short of that value.
	/// </summary>
	private IEnumerator CounterfeitClueCo()
	{
		float timeElapsed = 0;

		while (timeElapsed < 0.5f)
		{
			clueStatsWindow.counterfeitClueCanvasGroup.alpha = Mathf.Lerp(0, 1, timeElapsed / 0.5f);
			// Timing advances in fixed-update steps of fixedDeltaTime, not in frame time.
			yield return new WaitForFixedUpdate();
			timeElapsed += Time.fixedDeltaTime;
		}

		clueStatsWindow.counterfeitClueCanvasGroup.alpha = 1;

		yield return new WaitForSeconds(1);

		timeElapsed = 0;
		while (timeElapsed < 0.5f)
		{
			clueStatsWindow.counterfeitClueCanvasGroup.alpha = Mathf.Lerp(1, 0, timeElapsed / 0.5f);
			yield return new WaitForFixedUpdate();
			timeElapsed += Time.fixedDeltaTime;
		}

		clueStatsWindow.counterfeitClueCanvasGroup.alpha = 0;
	}

	private void OnPlayerBoughtRecipe()
	{
		RefreshRecipes();
	}

	private void OnExitClicked()
	{
		Show(false);
	}

	private void Awake()
	{
		exitButton.onClick.AddListener(OnExitClicked);
		clueStatsWindow.OnSellButtonClicked += OnPlayerClueItemSold;
		blueprintStatsWindow.OnBoughtRecipe += OnPlayerBoughtRecipe;
		// Sets the initial cash text; later updates depend on RegisterDataCallbacks.
		playerFundsText.text = string.Format("CASH: ${0}", Singleton<GameDataController>.instance.gameData.playerData.gold);
	}
}
