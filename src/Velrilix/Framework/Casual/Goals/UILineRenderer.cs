using UnityEngine;
using UnityEngine.UI;

namespace Velrilix.Framework.Casual.Goals
{
	/// <summary>
	/// A UI line through its points, drawn up to m_VisibleFraction of its length (a goal path's
	/// progress); SetVerticesDirty redraws it after a change.
	/// </summary>
	public class UILineRenderer : MaskableGraphic
	{
		public Vector2[] m_Points = new Vector2[0];
		public float m_LineThickness = 2f;
		public float m_VisibleFraction = 1f;
	}
}
