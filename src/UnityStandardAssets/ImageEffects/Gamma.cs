using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// The screen's gamma, which GammaController sets from the settings slider (1 leaves the
	/// picture as it is). Only the value is kept; nothing is drawn.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent (typeof(Camera))]
	public class Gamma : PostEffectsBase
	{
		public float gamma = 1f;
	}
}
