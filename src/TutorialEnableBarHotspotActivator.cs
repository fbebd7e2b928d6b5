/*
 * When enabled, picks the bar hotspot that barHotspotType names and sets it enabled or disabled
 * according to state.
 */
using UnityEngine;

public class TutorialEnableBarHotspotActivator : MonoBehaviour {

	public BarHotspotType barHotspotType;
	public bool state;

	void OnEnable() {
		
		Hotspot hotspot = null;

		switch (barHotspotType) {
			case BarHotspotType.Bartender:
				hotspot = Singleton<BarController>.instance.hotspotBartender;
				break;
			case BarHotspotType.Bouncer:
				hotspot = Singleton<BarController>.instance.hotspotBouncer;
				break;
			case BarHotspotType.GamblingHunter:
				hotspot = Singleton<BarController>.instance.hotspotGamblingHunter;
				break;
			case BarHotspotType.Hunter:
				hotspot = Singleton<BarController>.instance.hotspotHunter;
				break;
			// QuestGiver maps to the researcher hotspot and ShadyBlueprintGuy maps to the shady
			// dealer hotspot.
			case BarHotspotType.QuestGiver:
				hotspot = Singleton<BarController>.instance.hotspotResearcher;
				break;
			case BarHotspotType.ShadyBlueprintGuy:
				hotspot = Singleton<BarController>.instance.hotspotShadyDealer;
				break;
		}

		// A type with no case leaves hotspot null, so nothing changes.
		if (hotspot != null) {
			hotspot.Enabled(state);
		}

	}

}
