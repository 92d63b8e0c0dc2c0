using UnityEngine;

namespace Velrilix.Library.Localization
{
	/// <summary>
	/// Keeps a TextMesh's text within a width: FitToWidth shrinks the character size until the
	/// longest line fits, and never grows it past the size the mesh started with. The engine gives
	/// no glyph metrics here, so a character is taken as half an em wide, an em being the font
	/// size times the character size over ten, in world units.
	/// </summary>
	public class TextSize
	{
		private const float CHARACTER_WIDTH_IN_EMS = 0.5f;

		private TextMesh m_textMesh;
		private float m_startingCharacterSize;

		public TextSize(TextMesh textMesh)
		{
			m_textMesh = textMesh;
			m_startingCharacterSize = textMesh.characterSize;
		}

		public void FitToWidth(float wantedWidth)
		{
			m_textMesh.characterSize = m_startingCharacterSize;
			float width = GetWidth();
			if (width > wantedWidth)
			{
				m_textMesh.characterSize = m_startingCharacterSize * wantedWidth / width;
			}
		}

		private float GetWidth()
		{
			int longestLine = 0;
			foreach (string line in m_textMesh.text.Split('\n'))
			{
				longestLine = Mathf.Max(longestLine, line.Length);
			}
			int fontSize = (m_textMesh.fontSize > 0 || m_textMesh.font == null) ? m_textMesh.fontSize : m_textMesh.font.fontSize;
			float em = fontSize * m_textMesh.characterSize * 0.1f * m_textMesh.transform.lossyScale.x;
			return longestLine * em * CHARACTER_WIDTH_IN_EMS;
		}
	}
}
