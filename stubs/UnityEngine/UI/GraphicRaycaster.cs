// Stand-in for UnityEngine.UI.GraphicRaycaster: nothing is drawn, so the object "under the pointer" is the one UnityStandIn.UIHost last pointed at.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		// Answers the object the host last clicked or hovered and its parents, when they are
		// active and under this raycaster's canvas; else nothing.
		public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			GameObject hovered = UnityStandIn.UIHost.Hovered;
			if (hovered == null || !hovered.activeInHierarchy) return;
			if (!hovered.transform.IsChildOf(transform)) return;
			Transform t = hovered.transform;
			while (t != null)
			{
				RaycastResult result = new RaycastResult();
				result.gameObject = t.gameObject;
				resultAppendList.Add(result);
				if (t == transform) break;
				t = t.parent;
			}
		}
	}
}
