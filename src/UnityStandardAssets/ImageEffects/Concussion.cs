using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// The dazed look after a sonic blast, on the concussion camera. opacity is faded by
	/// SonicConcussionFade and intensity is set from the player's resistance. Only the values are
	/// kept; nothing is drawn.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent (typeof(Camera))]
	public class Concussion : PostEffectsBase
	{
		[Range(0f, 1f)]
		public float opacity = 1f;
		public float intensity = 1f;
	}
}
