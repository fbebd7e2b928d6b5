using System;
using System.Collections.Generic;

/// <summary>
/// Maneges the UI for the black market hotspots
/// </summary>
public class BlackMarketHotspot : Hotspot
{

    /// <summary>
    /// The hotspot's type
    /// </summary>
    public BlackMarketHotspotType hotspotType;

    /// <summary>
    /// All the hotspot types call their method via the dictionary
    /// </summary>
    private Dictionary<BlackMarketHotspotType, Action> hotspotActions = new Dictionary<BlackMarketHotspotType, Action>();


    /// <summary>
    /// On hotspot clicked
    /// </summary>
    protected override void OnClickedHotspot()
    {
        // The same gate as pointer enter is checked again here, because a click can arrive while
        // hovering is blocked and must then do nothing.
        if (MainMenuController.instance.CanHoverHotspots())
        {
            // Hide the hover visuals before running the action, so they are not left showing
            // behind whatever the action opens.
            ShowHotspot(false);
            // Throws KeyNotFoundException if hotspotType has no entry added in Awake, so any new
            // enum value needs a matching Add there.
            this.hotspotActions[hotspotType]();
        }
    }


    /// <summary>
    /// What happens when the guns hotspot get's clicked
    /// </summary>
    private void OnGunsClicked()
    {
        BlackMarketController.instance.ShowTab(BlackMarketHotspotType.Guns);
    }


    /// <summary>
    /// What happens when the gear hotspot get's clicked
    /// </summary>
    private void OnGearClicked()
    {
        BlackMarketController.instance.ShowTab(BlackMarketHotspotType.Gear);
    }


    /// <summary>
    /// What happens when the gadgets hotspot get's clicked
    /// </summary>
    private void OnGadgetsClicked()
    {
        BlackMarketController.instance.ShowTab(BlackMarketHotspotType.Gadgets);
    }


    /// <summary>
    /// What happens when the traps & baits hotspot get's clicked
    /// </summary>
    private void OnTrapsBaitsClicked()
    {
        BlackMarketController.instance.ShowTab(BlackMarketHotspotType.TrapsBaits);
    }


    /// <summary>
    /// What happens when the shopkeeper hotspot get's clicked
    /// </summary>
    private void OnShopKeeperClicked()
    {
        // The shopkeeper opens dialogue rather than a tab, so it does not go through ShowTab like
        // the other four types.
        BlackMarketController.instance.ShowShopKeeperDialogue();
    }


    /// <summary>
    /// Awake called on init
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Add throws on a duplicate key, so each type may be registered only once; the map is
        // filled only after base.Awake, but clicks cannot reach it until after Awake returns.
        this.hotspotActions.Add(BlackMarketHotspotType.Guns, this.OnGunsClicked);
        this.hotspotActions.Add(BlackMarketHotspotType.Gear, this.OnGearClicked);
        this.hotspotActions.Add(BlackMarketHotspotType.Gadgets, this.OnGadgetsClicked);
        this.hotspotActions.Add(BlackMarketHotspotType.TrapsBaits, this.OnTrapsBaitsClicked);
        this.hotspotActions.Add(BlackMarketHotspotType.Shopkeeper, this.OnShopKeeperClicked);
    }
}
