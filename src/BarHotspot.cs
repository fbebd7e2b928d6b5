/*
 * Routes a click on a bar hotspot to the matching BarController method, picked by hotspotType from
 * a table of handlers that Awake builds. A click does nothing unless MainMenuController says
 * hotspots can be hovered; otherwise the hotspot is hidden and then its handler runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class BarHotspot : Hotspot
{
  public BarHotspotType hotspotType;
  public List<GameObject> hotspotLinkedGraphic;

  /// <summary>
  /// Maps each hotspot type to its handler; filled once in Awake, so it is empty until Awake has
  /// run.
  /// </summary>
  Dictionary<BarHotspotType, Action> hotspotActions = new Dictionary<BarHotspotType, Action>();

  protected override void OnClickedHotspot()
  {
    if (Singleton<MainMenuController>.instance.CanHoverHotspots())
    {
      ShowHotspot(false);
      // hotspotType must be one of the six types added in Awake, or the Dictionary indexer throws
      // KeyNotFoundException.
      hotspotActions[hotspotType].Invoke();
    }
  }

  void OnBartenderClicked()
  {
    Singleton<BarController>.instance.ClickedBartender();
  }

  void OnShadeBlueprintGuyClicked()
  {
    Singleton<BarController>.instance.ClickedShadyBlueprintGuy();
  }

  void OnQuestGiverClicked()
  {
    Singleton<BarController>.instance.ClickedQuestGiver();
  }

  void OnHunterClicked()
  {
    Singleton<BarController>.instance.ClickedHunter();
  }

  void OnBouncerClicked()
  {
    Singleton<BarController>.instance.ClickedBouncer();
  }

  void OnGamblingHunterClicked()
  {
    Singleton<BarController>.instance.ClickedGamblingHunter();
  }

  protected override void Awake()
  {
    // Runs the Hotspot setup before the handler table is filled.
    base.Awake();

    hotspotActions.Add(BarHotspotType.Bartender, OnBartenderClicked);
    hotspotActions.Add(BarHotspotType.ShadyBlueprintGuy, OnShadeBlueprintGuyClicked);
    hotspotActions.Add(BarHotspotType.QuestGiver, OnQuestGiverClicked);
    hotspotActions.Add(BarHotspotType.Hunter, OnHunterClicked);
    hotspotActions.Add(BarHotspotType.Bouncer, OnBouncerClicked);
    hotspotActions.Add(BarHotspotType.GamblingHunter, OnGamblingHunterClicked);
  }
}
