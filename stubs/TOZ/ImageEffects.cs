// Stand-in for the TOZ image effects (TOZ_ThermalVisionV3, TOZ_Displacement2Mask, PP_Wiggle): their settings only, nothing is drawn.
using UnityEngine;

namespace TOZ.ImageEffects
{
	public class TOZ_ThermalVisionV3 : MonoBehaviour { }

	public class TOZ_Displacement2Mask : MonoBehaviour
	{
		public float amount = 0.1f;
	}

	public class PP_Wiggle : MonoBehaviour
	{
		public float amplitude = 0.01f;
	}
}
