// Stand-in for UnityEngine.EventSystems.RaycastResult: a UI object under the pointer.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}
