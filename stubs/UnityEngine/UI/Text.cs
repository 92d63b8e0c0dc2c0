// Stands in for the Unity engine: UnityEngine.UI.Text. It holds its string, font and style; nothing is
// drawn, so its preferred size is an estimate from the font size and the characters.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;
		[SerializeField]
		Font m_Font;
		[SerializeField]
		int m_FontSize = 14;
		[SerializeField]
		float m_LineSpacing = 1f;
		[SerializeField]
		bool m_RichText = true;
		[SerializeField]
		TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_Text != newText)
				{
					m_Text = newText;
					SetVerticesDirty();
				}
			}
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		// No glyphs are measured: each character counts half the font size wide.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * m_FontSize * 0.5f;
			}
		}
	}
}
