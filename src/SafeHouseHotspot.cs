using System;
using System.Collections.Generic;

/// <summary>
/// Manages the UI for the safe house hotspots
/// </summary>
public class SafeHouseHotspot : Hotspot
{

    /// <summary>
    /// The hotspot's type
    /// </summary>
    public SafeHouseHotspotType hotspotType;

    /// <summary>
    /// All the hotspot types call their method via the dictionary
    /// </summary>
    private Dictionary<SafeHouseHotspotType, Action> hotspotActions = new Dictionary<SafeHouseHotspotType, Action>();


    /// <summary>
    /// On hotspot clicked
    /// </summary>
    protected override void OnClickedHotspot()
    {
        if (MainMenuController.instance.CanHoverHotspots())
        {
            ShowHotspot(false);
            // Throws KeyNotFoundException when hotspotType has no entry from Awake, so each enum
            // value used in the scene needs a registered action.
            this.hotspotActions[hotspotType]();
        }
    }


    /// <summary>
    /// What happens when the storage hotspot get's clicked
    /// </summary>
    private void OnStorageClicked()
    {
        // Storage goes through a click handler on the controller, while the two tables are opened
        // directly with true.
        SafeHouseController.instance.OnStorageClicked();
    }


    /// <summary>
    /// What happens when the crafting table hotspot get's clicked
    /// </summary>
    private void OnCraftingTableClicked()
    {
        SafeHouseController.instance.ShowCraftingTable(true);
    }


    /// <summary>
    /// What happens when the upgrade table hotspot get's clicked
    /// </summary>
    private void OnUpgradeTableClicked()
    {
        SafeHouseController.instance.ShowUpgradeTable(true);
    }


    /// <summary>
    /// Awake called on init
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Add throws on duplicate keys, so each type is registered once; adding a new
        // SafeHouseHotspotType means adding its action here too.
        this.hotspotActions.Add(SafeHouseHotspotType.Storage, this.OnStorageClicked);
        this.hotspotActions.Add(SafeHouseHotspotType.CraftingTable, this.OnCraftingTableClicked);
        this.hotspotActions.Add(SafeHouseHotspotType.UpgradeTable, this.OnUpgradeTableClicked);
    }
}
