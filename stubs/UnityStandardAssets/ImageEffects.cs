// Stand-in for the Standard Assets image effects src uses from outside (BlurOptimized, MotionBlur, Vortex): their settings only, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : PostEffectsBase
	{
		public float blurSize = 3f;
	}

	public class MotionBlur : MonoBehaviour
	{
		public float blurAmount = 0.8f;
	}

	public class Vortex : MonoBehaviour
	{
		public float angle = 50f;
	}
}
