/*
 * Serializable pairing of a stat type with its value, a maximum and a curve.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStat {
	public PlayerStatType statType;

	//assigned by designer
	public float statValue;
	public float statMaxValue;
	public AnimationCurve statCurve;

	public PlayerStat(PlayerStatType statType, float statValue) {
		this.statType = statType;
		this.statValue = statValue;
	}
}
