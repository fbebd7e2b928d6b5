// Stand-in for UnityEngine.Light and UnityEngine.LensFlare: they keep intensity, range and brightness and light nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}
}
