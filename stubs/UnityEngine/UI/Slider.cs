// Stand-in for UnityEngine.UI.Slider: a value kept between minValue and maxValue, onValueChanged raised when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Changing minValue or maxValue re-clamps value, raising onValueChanged if it moves.
	/// </summary>
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float m_MinValue;
		private float m_MaxValue = 1f;
		private float m_Value;
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		private void Set(float input)
		{
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == clamped) return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(m_Value);
		}
	}
}
