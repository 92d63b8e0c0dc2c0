// Stands in for the Unity engine: UnityEngine.UI.Slider. The value is kept within minValue..maxValue and a
// change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		float m_MinValue;
		[SerializeField]
		float m_MaxValue = 1f;
		[SerializeField]
		float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		void Set(float input)
		{
			// Clamped only: Unity also rounds here when its wholeNumbers option is on, which this
			// stub lacks.
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value != newValue)
			{
				m_Value = newValue;
				onValueChanged.Invoke(newValue);
			}
		}
	}
}
