// Stand-in for UnityEngine.UI.ScrollRect: keeps its scroll position (1 = top, 0 = bottom).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		private float m_Vertical = 1f;

		public float verticalNormalizedPosition
		{
			get { return m_Vertical; }
			set { m_Vertical = value; }
		}
	}
}
