using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// A blur that picks its working resolution from the screen size; BlurFade fades blurSize (0 is
	/// sharp). Only the value is kept; nothing is drawn.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent (typeof(Camera))]
	public class BlurOptimized_AutoRes : PostEffectsBase
	{
		[Range(0f, 10f)]
		public float blurSize = 1f;
	}
}
