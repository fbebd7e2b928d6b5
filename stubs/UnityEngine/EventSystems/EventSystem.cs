// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system and the selected object.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_Current;
		private GameObject m_CurrentSelected;

		public static EventSystem current
		{
			get
			{
				if (s_Current == null || !s_Current.isActiveAndEnabled)
				{
					EventSystem found = Object.FindObjectOfType<EventSystem>();
					if (found != null) s_Current = found;
				}
				return s_Current;
			}
			set { s_Current = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		/// <summary>
		/// This only stores the object. Unity also sends a deselect event to the old selection and
		/// a select event to the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			m_CurrentSelected = selected;
		}

		void OnEnable()
		{
			s_Current = this;
		}

		void OnDisable()
		{
			if (s_Current == this) s_Current = null;
		}
	}
}
