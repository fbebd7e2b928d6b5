// Stand-in for UnityEngine.UI.GridLayoutGroup: keeps its cell size and spacing, and places its active children in cells
// from the top left, row by row (as many a row as its width holds), each frame before the canvas would draw.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class GridLayoutGroup : UIBehaviour
	{
		private Vector2 m_CellSize = new Vector2(100f, 100f);
		private Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		private void LateUpdate()
		{
			var rect = transform as RectTransform;
			Vector2 size = rect != null ? rect.sizeDelta : Vector2.zero;
			Vector2 pivot = rect != null ? rect.pivot : new Vector2(0.5f, 0.5f);
			Vector2 step = m_CellSize + m_Spacing;
			int columns = Mathf.Max(1, Mathf.FloorToInt((size.x + m_Spacing.x) / Mathf.Max(step.x, 1f)));
			float left = -size.x * pivot.x + m_CellSize.x * 0.5f;
			float top = size.y * (1f - pivot.y) - m_CellSize.y * 0.5f;
			int i = 0;
			foreach (Transform child in transform)
			{
				if (!child.gameObject.activeSelf)
					continue;
				child.localPosition = new Vector3(left + (i % columns) * step.x, top - (i / columns) * step.y, 0f);
				i++;
			}
		}
	}
}
