using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// The glowing eyes of the shadowbeast drawn over the picture. Nothing sets or reads a value of
	/// it, and nothing is drawn.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent (typeof(Camera))]
	public class ShadowbeastEyesPost : PostEffectsBase
	{
	}
}
