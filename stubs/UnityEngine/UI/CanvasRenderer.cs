// Stand-in for UnityEngine.CanvasRenderer: keeps the alpha set on it.
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		private float m_Alpha = 1f;

		public void SetAlpha(float alpha)
		{
			m_Alpha = alpha;
		}

		public float GetAlpha()
		{
			return m_Alpha;
		}
	}
}
