/*
 * Base for thrown gear objects that stores gear stats and a mouse position set from outside, for
 * subclasses to read.
 */
using UnityEngine;

public class ExtraGearStatsReceiver : MonoBehaviour {
	protected ExtraGearStats extraGearStats;
	protected Vector3 playerMousePosition;

	public void SetExtraGearStats(ExtraGearStats stats) {
		this.extraGearStats = stats;
	}

	public void SetPlayerMousePosition(Vector3 mousePosition) {
		playerMousePosition = mousePosition;
	}
}
