/*
 * Animates a Vectrosity 2D line as a jittering waveform. The end points are pinned at x 0 and 100
 * at height 30, and on each FixedUpdate every inner point gets a random height whose spread grows
 * with opacity, or is at its widest while disruption is set.
 */
using UnityEngine;
using Vectrosity;

public class UiGadgetAudio : MonoBehaviour {
	private VectorObject2D vectorObj;
	private VectorLine vectorLine;
	private float length = 100;
	private float x1;
	private float x2;
	private float y;
	public int numPoints = 15;

	public Vector2 ampRange = new Vector2(1, 14);
	[Range(0f, 1f)]
	public float opacity = 1f;
	public float damping;
	public float midpoint;
	public bool disruption;

	void Awake() {
		x1 = 0f;
		x2 = x1 + length;
		y = 30;
	}

	// Use this for initialization
	void OnEnable () {
		vectorObj = GetComponent<VectorObject2D>();
		vectorLine = vectorObj.vectorLine;
		vectorLine.points2[0] = new Vector2(x1, y);
		vectorLine.points2[vectorLine.points2.Count - 1] = new Vector2(x2, y);
	}

	void FixedUpdate () {
		if (isActiveAndEnabled) {
			AudioScramble();
		}
	}

	void AudioScramble() {
		int numPoints = vectorLine.points2.Count;
		// With only the two pinned end points there is nothing to move.
		if (numPoints <= 2) return;

		if (disruption) opacity = 1f;
		// With the default ampRange (1, 14), opacity 0.5 gives amplitude 7.5, so inner points land
		// between heights 22.5 and 37.5.
		float amplitude = Mathf.Lerp(ampRange[0], ampRange[1], this.opacity);

		for (int i = 1; i < numPoints - 1; i++) {
			Vector2 newPoint = new Vector2();
			newPoint.x = x1 + ((x2 - x1) / this.numPoints) * i;
			newPoint.y = y + Random.Range(-amplitude, amplitude);
			vectorLine.points2[i] = newPoint;
		}

		vectorLine.Draw();
	}
}
