// Stands in for the Unity engine: UnityEngine.UI.InputField. It holds its text; a change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		protected string m_Text = string.Empty;

		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_Text != newText)
				{
					m_Text = newText;
					onValueChanged.Invoke(m_Text);
				}
			}
		}
	}
}
