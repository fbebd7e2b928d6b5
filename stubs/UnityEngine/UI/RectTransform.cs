// Stand-in for UnityEngine.RectTransform: a Transform with anchors, pivot and size; anchoredPosition is the local position measured from the anchors.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set
			{
				Vector2 ap = anchoredPosition;
				m_Pivot = value;
				anchoredPosition = ap;
			}
		}

		// Changing the anchors keeps anchoredPosition and sizeDelta, as in Unity.
		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set
			{
				Vector2 ap = anchoredPosition;
				m_AnchorMin = value;
				anchoredPosition = ap;
			}
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set
			{
				Vector2 ap = anchoredPosition;
				m_AnchorMax = value;
				anchoredPosition = ap;
			}
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector3 lp = localPosition;
				Vector2 r = AnchorReference();
				return new Vector2(lp.x - r.x, lp.y - r.y);
			}
			set
			{
				Vector3 lp = localPosition;
				Vector2 r = AnchorReference();
				localPosition = new Vector3(r.x + value.x, r.y + value.y, lp.z);
			}
		}

		private Vector2 ParentSize()
		{
			RectTransform p = parent as RectTransform;
			return p != null ? p.Size() : Vector2.zero;
		}

		private Vector2 Size()
		{
			Vector2 ps = ParentSize();
			return new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x,
				m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y);
		}

		// The point in the parent's local space that anchoredPosition is measured from.
		private Vector2 AnchorReference()
		{
			RectTransform p = parent as RectTransform;
			if (p == null) return Vector2.zero;
			Vector2 ps = p.Size();
			Vector2 pp = p.m_Pivot;
			float ax = Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x);
			float ay = Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y);
			return new Vector2((ax - pp.x) * ps.x, (ay - pp.y) * ps.y);
		}
	}
}
