// Stand-in for UnityEngine.Event and EventType: the GUI event of this frame, a mouse-down when the host pressed a mouse button this frame, else a repaint.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		Repaint = 7,
		Layout = 8
	}

	public sealed class Event
	{
		private static readonly Event s_Current = new Event();

		public EventType type { get; set; }
		public int button { get; set; }

		public static Event current
		{
			get
			{
				s_Current.type = EventType.Repaint;
				s_Current.button = 0;
				for (int b = 0; b < 3; b++)
				{
					if (Input.GetMouseButtonDown(b))
					{
						s_Current.type = EventType.MouseDown;
						s_Current.button = b;
						break;
					}
				}
				return s_Current;
			}
		}
	}
}
