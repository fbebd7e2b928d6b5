// Stand-in for UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: color and alpha keys blended linearly by time in [0, 1].
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		// A new gradient is opaque white, as in Unity.
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		/// <summary>
		/// Both key arrays are public fields that hold the live arrays, so editing an element
		/// changes the gradient. Unity's colorKeys and alphaKeys return copies instead.
		/// </summary>
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = (GradientColorKey[])colorKeys.Clone();
			this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
			Array.Sort(this.colorKeys, (a, b) => a.time.CompareTo(b.time));
			Array.Sort(this.alphaKeys, (a, b) => a.time.CompareTo(b.time));
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (colorKeys != null && colorKeys.Length > 0) {
				int n = colorKeys.Length;
				if (time <= colorKeys[0].time) {
					c = colorKeys[0].color;
				} else if (time >= colorKeys[n - 1].time) {
					c = colorKeys[n - 1].color;
				} else {
					for (int i = 0; i < n - 1; i++) {
						if (time <= colorKeys[i + 1].time) {
							float span = colorKeys[i + 1].time - colorKeys[i].time;
							float t = span > 0f ? (time - colorKeys[i].time) / span : 1f;
							c = Color.Lerp(colorKeys[i].color, colorKeys[i + 1].color, t);
							break;
						}
					}
				}
			}
			float a = 1f;
			if (alphaKeys != null && alphaKeys.Length > 0) {
				int n = alphaKeys.Length;
				if (time <= alphaKeys[0].time) {
					a = alphaKeys[0].alpha;
				} else if (time >= alphaKeys[n - 1].time) {
					a = alphaKeys[n - 1].alpha;
				} else {
					for (int i = 0; i < n - 1; i++) {
						if (time <= alphaKeys[i + 1].time) {
							float span = alphaKeys[i + 1].time - alphaKeys[i].time;
							float t = span > 0f ? (time - alphaKeys[i].time) / span : 1f;
							a = Mathf.Lerp(alphaKeys[i].alpha, alphaKeys[i + 1].alpha, t);
							break;
						}
					}
				}
			}
			c.a = a;
			return c;
		}
	}
}
