// Stand-in for Vectrosity (VectorLine, VectorObject2D): a line's points are kept; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public List<Vector2> points2;

		public VectorLine(string name, List<Vector2> points, float width)
		{
			points2 = points ?? new List<Vector2>();
		}

		// Nothing to draw: the points are the line's state.
		public void Draw() { }
	}

	// The UI object that shows a line; it starts with a plain two-point line.
	public class VectorObject2D : MonoBehaviour
	{
		public VectorLine vectorLine = new VectorLine("Line", new List<Vector2> { Vector2.zero, Vector2.zero }, 1f);
	}
}
