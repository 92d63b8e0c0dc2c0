using UnityEngine;
using UnityEngine.UI;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// Changes the colour of a UI graphic (Image, Text), or the fill amount of an Image. A start
	/// value not given is the graphic's value when the animation starts.
	/// </summary>
	public class VelrilixAnimImage : VelrilixAnimBase
	{
		private Graphic m_graphic;
		private bool m_fill;
		private Color? m_colorFrom;
		private Color m_colorTo;
		private Color m_colorStart;
		private float? m_fillFrom;
		private float m_fillTo;
		private float m_fillStart;

		public VelrilixAnimImage(float duration, float delay, float normalizedDelay = 0f) : base(duration, delay, normalizedDelay)
		{
		}

		public void ChangeColor(Graphic graphic, Color? from, Color to)
		{
			m_graphic = graphic;
			m_fill = false;
			m_colorFrom = from;
			m_colorTo = to;
		}

		public void Fill(Image image, float? from, float to)
		{
			m_graphic = image;
			m_fill = true;
			m_fillFrom = from;
			m_fillTo = to;
		}

		public override bool HasTarget()
		{
			return m_graphic != null;
		}

		protected override void Begin()
		{
			if (m_fill)
			{
				m_fillStart = m_fillFrom ?? ((Image)m_graphic).fillAmount;
			}
			else
			{
				m_colorStart = m_colorFrom ?? m_graphic.color;
			}
		}

		protected override void Apply(float t)
		{
			if (m_fill)
			{
				((Image)m_graphic).fillAmount = Mathf.LerpUnclamped(m_fillStart, m_fillTo, t);
			}
			else
			{
				m_graphic.color = Color.LerpUnclamped(m_colorStart, m_colorTo, t);
			}
		}
	}
}
