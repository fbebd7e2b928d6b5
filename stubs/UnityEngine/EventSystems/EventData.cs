// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData: what a pointer event carries.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public EventSystem eventSystem { get; private set; }
	}

	/// <summary>
	/// Holds only button, position, pointerEnter, pointerPress and clickCount; Unity's
	/// PointerEventData also carries pointerId, delta, pressPosition and more.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public int clickCount { get; set; }
	}
}
