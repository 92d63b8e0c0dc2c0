// Stands in for the Unity engine: UnityEngine.UI.Dropdown. It holds its options and the chosen index; a change
// of value raises onValueChanged. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text { get; set; }

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[SerializeField]
		List<OptionData> m_Options = new List<OptionData>();
		[SerializeField]
		int m_Value;

		public DropdownEvent onValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value; }
		}

		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Options.Count == 0)
				{
					return;
				}
				int newValue = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (m_Value != newValue)
				{
					m_Value = newValue;
					onValueChanged.Invoke(m_Value);
				}
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
			{
				m_Options.Add(new OptionData(option));
			}
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
		}
	}
}
