using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// A colour grading whose strength can be faded: opacity 0 shows the plain picture, 1 the
	/// fully graded one (shadow room, cursed clock, nightmare mode). Only the value is kept;
	/// nothing is drawn.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent (typeof(Camera))]
	public class ColorCorrectionLookupOpacity : PostEffectsBase
	{
		[Range(0f, 1f)]
		public float opacity = 1f;
	}
}
