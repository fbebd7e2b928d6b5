// Stand-in for UnityEngine.UI.InputField: keeps its text; onValueChanged when it changes, onEndEdit when typing ends.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		public class SubmitEvent : UnityEvent<string>
		{
		}

		private string m_Text = string.Empty;
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		private SubmitEvent m_OnEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (m_Text == v) return;
				m_Text = v;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		// Focused: the selected object is this field (UnityStandIn.UIHost.Type fills it).
		public bool isFocused
		{
			get { return UnityStandIn.UIHost.Selected == gameObject; }
		}

		public void ActivateInputField()
		{
			UnityStandIn.UIHost.Select(gameObject);
		}

		/// <summary>
		/// Any pointer button activates the field here, while Unity's InputField reacts only to the
		/// left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			ActivateInputField();
		}
	}
}
