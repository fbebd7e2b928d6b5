// Stand-in for the A* Pathfinding Project's SimpleSmoothModifier: keeps its setting; the straight paths here need no smoothing.
using UnityEngine;

namespace Pathfinding
{
	public class SimpleSmoothModifier : MonoBehaviour
	{
		public float maxSegmentLength = 2f;
	}
}
