// Stand-in for the VideoGlitches image effects (VideoGlitchShift, VideoGlitchNoiseDigital): their settings only, nothing is drawn.
using UnityEngine;

namespace VideoGlitches
{
	public class VideoGlitchShift : MonoBehaviour
	{
		public float amount = 1f;
	}

	public class VideoGlitchNoiseDigital : MonoBehaviour
	{
		public float maxOffset = 0.1f;
	}
}
