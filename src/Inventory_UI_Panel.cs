/*
 * Two structs bundle the UI pieces of an inventory stats slot. One is a count display that
 * switches to a zero color when the count is empty. The other is a gun readout with clip and
 * reserve ammo, an ammo type abbreviation and a pair of bars sized by ammo. Because they are value
 * types, assigning one copies it, but the copies still point to the same Unity objects, so calls
 * on any copy change the same display.
 */
using UnityEngine;
using UnityEngine.UI;

struct MiscStatsContainer {

    public GameObject go;
    public Text quantity, quantityLeft;

    public Color normalColor, zeroColor;

    public void SetQuantity(int quantity){
        this.quantity.SetText(string.Format("{0}", quantity));
        this.quantity.color = (quantity != 0) ? normalColor : zeroColor;
    }

    public void SetQuantity(int quantity, int quantityLeft){
        // A quantityLeft of -1 or less drops the slash part: (3, 5) gives "3/5" and (3, -1) gives
        // "3".
        this.quantity.SetText(string.Format("{0}{1}", quantity, (quantityLeft > -1) ? "/" + quantityLeft : string.Empty ));
        this.quantity.color = (quantity != 0) ? normalColor : zeroColor;
    }

    public void ShowQuantity(bool state){
        quantity.gameObject.SetActive(state);
    }

    public void Show(){
        go.SetActive(true);
    }

    public void Hide(){
        go.SetActive(false);
    }

}

struct GunStatsContainer {

    public GameObject go;
    public Text quantity, quantityLeft;
    public Text ammoTypeText;
    public RectTransform ammoCountRectTransform;
    public RectTransform ammoBgCountRectTransform;

    public Color normalColor, zeroColor;

    public void UpdateAmmo(GunItemRuntimeStats gunRuntimeStats){
        this.quantity.SetText(string.Format("{0}", gunRuntimeStats.clipAmmo));
        this.quantityLeft.SetText(string.Format("/ {0}", gunRuntimeStats.ammo));


        // display ammo type
        if(gunRuntimeStats.HasBulletsLoaded()) {
            BulletStats bulletStats = null;
            // The type comes from the loaded bullet item, or from the clip leftover item when the
            // loaded item is null.
            if(gunRuntimeStats.bulletInventoryItem != null) {
                bulletStats = (BulletStats)gunRuntimeStats.bulletInventoryItem.itemStats;
            }
            else {
                bulletStats = (BulletStats)gunRuntimeStats.bulletInventoryItemClipLeftover.itemStats;
            }

            ammoTypeText.text = Singleton<GameSettings>.instance.GetBulletTypeAbbreviation(bulletStats);

            this.quantity.color = (gunRuntimeStats.clipAmmo != 0) ? normalColor : zeroColor;
            this.quantityLeft.color = (gunRuntimeStats.ammo != 0) ? normalColor : zeroColor;

            // ammo count bar
            ammoCountRectTransform.sizeDelta = new Vector2(gunRuntimeStats.clipAmmo * 14, ammoCountRectTransform.sizeDelta.y);
            // Bars are 14 units wide per round; a clip of 4 out of 6 gives a 56-wide foreground
            // bar and an 84-wide background bar. The background takes the foreground bar's height,
            // and ShowQuantity never toggles the background.
            ammoBgCountRectTransform.sizeDelta = new Vector2(gunRuntimeStats.gunStats.clipSize * 14, ammoCountRectTransform.sizeDelta.y);

            ShowQuantity(true);
        }
        else{
            ShowQuantity(false);
        }
    }

    void ShowQuantity(bool state) {
        quantity.gameObject.SetActive(state);
        quantityLeft.gameObject.SetActive(state);
        ammoTypeText.gameObject.SetActive(state);
        ammoCountRectTransform.gameObject.SetActive(state);
    }

    public void Show(){
        go.SetActive(true);
    }

    public void Hide(){
        go.SetActive(false);
    }

}
