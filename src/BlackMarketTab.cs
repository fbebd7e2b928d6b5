/*
 * Lists store entries from BlackMarketStoreItemConfigs.so whose type is in itemTypes, spawning a
 * BlackMarketItem clone for each and selecting the first after sorting. Entries hidden by
 * seenByFakeItem are skipped, locked entries show a lock image in place of the price, and a
 * new-item marker clears on first selection by recording the item as seen. Each Show call destroys
 * the entries from the previous one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BlackMarketTab : MonoBehaviour {
	
	public BlackMarketItem itemPrefab;
	public List<ItemType> itemTypes;

	public MyAudioEventData showAudio;
	
	/// <summary>
	/// Found lazily on the first Show; GetItemsScrollrect returns null before that.
	/// </summary>
	private ScrollRect scrollRect;

	private List<BlackMarketItem> blackMarketItems = new List<BlackMarketItem>();

	/// <summary>
	/// Static, so one selection is shared by every tab of this type.
	/// </summary>
	private static BlackMarketItem currentSelectedItem;

	public ScrollRect GetItemsScrollrect() {
		return scrollRect;
	}

	public bool IsShowing() {
		return gameObject.activeSelf;
	}

	public void Show(bool state) {
		blackMarketItems.ForEach(x => {
			Destroy(x.gameObject);
		});
		blackMarketItems.Clear();

		gameObject.SetActive(state);

		if (state) {
			if (showAudio) {
				MyEventController.PlayAudioEvent(showAudio, Vector3.zero);
			}

			if (scrollRect == null) {
				scrollRect = GetComponentInChildren<ScrollRect>();
			}

			scrollRect.verticalNormalizedPosition = 1f;
			
			List<StoreItemData> storeItems = BlackMarketStoreItemConfigs.so.allStoreItems.Where(x => {
				return itemTypes.Exists(type => {
					return type == x.itemStats.itemType;
				});
			}).ToList();

			// Sorting on a bool puts false first, so unlocked entries lead, then by cost, then by
			// type. Tabs containing PistolAmmo sort by lock and type only, then PocketHandgunAmmo
			// and afterwards NailGunAmmo are each passed to MoveItemAtIndexToFront.
			if (!itemTypes.Exists(x => x == ItemType.PistolAmmo)) {
				storeItems = storeItems.OrderBy(x => x.lockedByFakeItem != null && x.lockedByFakeItem).ThenBy(x => x.cost).ThenBy(x => x.itemStats.itemType).ToList();	
			} else {
				storeItems = storeItems.OrderBy(x => x.lockedByFakeItem != null && x.lockedByFakeItem).ThenBy(x => x.itemStats.itemType).ToList();
				if (storeItems.Exists(x => x.itemStats.itemType == ItemType.PocketHandgunAmmo)) {
					storeItems.MoveItemAtIndexToFront(storeItems.FindIndex(x => x.itemStats.itemType == ItemType.PocketHandgunAmmo));
				}

				if (storeItems.Exists(x => x.itemStats.itemType == ItemType.NailGunAmmo)) {
					storeItems.MoveItemAtIndexToFront(storeItems.FindIndex(x => x.itemStats.itemType == ItemType.NailGunAmmo));
				}
			}
			

			foreach (StoreItemData storeItemData in storeItems) {
				if (storeItemData.seenByFakeItem != null && !Singleton<GameDataController>.instance.HasFakeItem(storeItemData.seenByFakeItem.fakeItemType)) {
					continue;
				}
				BlackMarketItem item = Instantiate(itemPrefab, itemPrefab.transform.parent);
				item.gameObject.SetActive(true);
				item.SetStoreItemData(storeItemData);

				blackMarketItems.Add(item);

				item.nameText.text = storeItemData.itemStats.myName;
				// Gun and Sidearm stats are cast to GunStats to shift the icon by its
				// storeItemXOffset.
				if (storeItemData.itemStats.itemType == ItemType.Gun || storeItemData.itemStats.itemType == ItemType.Sidearm) {
					item.iconImage.transform.position += new Vector3((storeItemData.itemStats as GunStats).storeItemXOffset, 0f, 0f);
				}

				item.iconImage.sprite = storeItemData.itemStats.icon;
				// The height is saved and restored around SetNativeSize, so only the width follows
				// the sprite.
				RectTransform r = item.iconImage.GetComponent<RectTransform>();
				float height = r.sizeDelta.y;
				item.iconImage.preserveAspect = true;
				item.iconImage.SetNativeSize();
				r.sizeDelta = new Vector2(r.sizeDelta.x, height);
				item.costText.text = string.Format("${0}", storeItemData.cost);

				bool itemIsLocked = storeItemData.lockedByFakeItem != null && !Singleton<GameDataController>.instance.HasFakeItem(storeItemData.lockedByFakeItem.fakeItemType);
				item.costText.gameObject.SetActive(!itemIsLocked);
				item.lockedImage.gameObject.SetActive(itemIsLocked);

				// The unseen marker shows only for entries that have a lock, are unlocked now, and
				// have not been seen yet.
				bool needsToBeConsideredSeen = storeItemData.lockedByFakeItem == null;
				item.hasSeenImage.gameObject.SetActive(!needsToBeConsideredSeen && !itemIsLocked && !Singleton<GameDataController>.instance.HasSeenStoreItem(storeItemData.itemStats));


				item.GetComponent<Button>().onClick.AddListener(() => {
					// click
					SelectItem(item);
				});
			}

			// The first entry in sorted order starts selected.
			if (blackMarketItems.Count > 0) {
				SelectItem(blackMarketItems[0]);
			}
		}
	}

	public void DeselectCurrentSelectedItem() {
		if (currentSelectedItem != null) {
			currentSelectedItem.Select(false, false);
			currentSelectedItem = null;
		}
	}

	private void SelectItem(BlackMarketItem item) {
		Singleton<BlackMarketController>.instance.DeselectAllItems();

		currentSelectedItem = item;

		// An active marker means unseen, so selecting records the item as seen and hides the
		// marker.
		if (item.hasSeenImage.gameObject.activeSelf) {
			Singleton<GameDataController>.instance.DidSeeStoreItem(item.storeItemData.itemStats);
			item.hasSeenImage.gameObject.SetActive(false);
		}
		
		blackMarketItems.ForEach(x => { x.Select(false, false); });

		item.Select(true, false);
	}
}
