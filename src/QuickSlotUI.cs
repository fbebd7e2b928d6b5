/*
 * Draws one HUD quick slot for a fixed item type and key binding. Awake caches the child widgets
 * by path, so Selected and UpdateGraphics work only after Awake has run. The slot has a selected
 * and a not-selected variant, each with its own icon and name. Selected swaps which variant is
 * visible, and UpdateGraphics refreshes both from the player's key bindings and inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickSlotUI : MonoBehaviour
{
    [SerializeField]
    private ItemType itemType;
    [SerializeField]
    private KeyBindingType keyBindingType;

    [SerializeField]
    private string defaultSlotName;
    [SerializeField]
    private Sprite defaultIconSprite;
    [SerializeField]
    private Sprite defaultIconSelectedSprite;

    private GameObject selectedObj;
    private GameObject notSelectedObj;

    private Image iconImage;
    private Image iconSelImage;
    private Text itemName;
    private Text itemSelName;
    private Text hotkeyText;

    public ItemType GetItemType()
    {
        return itemType;
    }

    public KeyBindingType GetKeyBinding()
    {
        return keyBindingType;
    }

    public void Selected(bool state)
    {
        // Exactly one of the two variants is active at a time.
        selectedObj.SetActive(state);
        notSelectedObj.SetActive(!state);
    }

    public void UpdateGraphics()
    {
        // The hotkey label is re-read on every refresh, so a rebinding shows after the next
        // UpdateGraphics.
        hotkeyText.text = Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(this.keyBindingType).ToPrettyString();

        InventoryItem playerItem = null;
        if (itemType != ItemType.ExtraGear)
        {
            playerItem = Singleton<ItemDatabase>.instance.GetPlayerItem(itemType);
        }
        else
        {
            // Extra gear has two slots: the ExtraGear1 binding reads the item at index 0, and any
            // other binding reads index 1.
            playerItem = Singleton<ItemDatabase>.instance.GetPlayerItemByIndex(itemType, (keyBindingType == KeyBindingType.ExtraGear1) ? 0 : 1);
        }

       
        // Both branches show defaultSlotName; only the icons' visibility depends on whether the
        // player has an item for this slot.
        if (playerItem != null)
        {
            iconImage.gameObject.SetActive(true);
            iconSelImage.gameObject.SetActive(true);
            itemName.text = defaultSlotName;
            itemSelName.text = defaultSlotName;
            iconImage.sprite = defaultIconSprite;
            iconSelImage.sprite = defaultIconSelectedSprite;
        }
        else
        {
            itemName.text = defaultSlotName;
            itemSelName.text = defaultSlotName;
            iconImage.gameObject.SetActive(false);
            iconSelImage.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        // Child paths must match the prefab; a missing child makes FindChild return null, and the
        // chained call then throws.
        this.selectedObj = transform.FindChild("Selected").gameObject;
        this.notSelectedObj = transform.FindChild("NotSelected").gameObject;
        this.iconSelImage = transform.FindChild("Selected/Icon").GetComponent<Image>();
        this.iconImage = transform.FindChild("NotSelected/Icon").GetComponent<Image>();
        this.itemSelName = transform.FindChild("Selected/ItemName").GetComponent<Text>();
        this.itemName = transform.FindChild("NotSelected/ItemName").GetComponent<Text>();

        this.hotkeyText = transform.FindChild("hotkey").GetComponent<Text>();
    }

   
}
