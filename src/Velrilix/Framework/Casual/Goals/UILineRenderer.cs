using UnityEngine;
using UnityEngine.UI;

namespace Velrilix.Framework.Casual.Goals
{
	/// <summary>
	/// A UI line along a goal path, shown up to m_VisibleFraction of its length (the path's
	/// progress); SetVerticesDirty redraws it after a change.
	/// </summary>
	public class UILineRenderer : MaskableGraphic
	{
		public float m_VisibleFraction = 1f;
	}
}
