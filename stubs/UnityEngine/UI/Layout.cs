// Stands in for the Unity engine: the UnityEngine.UI layout components. They hold their settings; nothing is
// drawn, so no layout pass moves or sizes the children: rectangles keep the sizes set on them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected RectOffset m_Padding = new RectOffset();
		[SerializeField]
		protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField]
		protected float m_Spacing;
		[SerializeField]
		protected bool m_ChildForceExpandWidth = true;
		[SerializeField]
		protected bool m_ChildForceExpandHeight = true;

		public float spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		public bool childForceExpandWidth
		{
			get { return m_ChildForceExpandWidth; }
			set { m_ChildForceExpandWidth = value; }
		}

		public bool childForceExpandHeight
		{
			get { return m_ChildForceExpandHeight; }
			set { m_ChildForceExpandHeight = value; }
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField]
		protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField]
		protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField]
		protected int m_ConstraintCount = 2;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = Mathf.Max(1, value); }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField]
		float m_MinWidth = -1f;
		[SerializeField]
		float m_MinHeight = -1f;
		[SerializeField]
		float m_PreferredWidth = -1f;
		[SerializeField]
		float m_PreferredHeight = -1f;

		public virtual float minWidth
		{
			get { return m_MinWidth; }
			set { m_MinWidth = value; }
		}

		public virtual float minHeight
		{
			get { return m_MinHeight; }
			set { m_MinHeight = value; }
		}

		public virtual float preferredWidth
		{
			get { return m_PreferredWidth; }
			set { m_PreferredWidth = value; }
		}

		public virtual float preferredHeight
		{
			get { return m_PreferredHeight; }
			set { m_PreferredHeight = value; }
		}
	}

	/// <summary>
	/// Setting aspectMode or aspectRatio resizes nothing here, while Unity's fitter changes this
	/// rectangle's width or height to keep the ratio.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode
		{
			None,
			WidthControlsHeight,
			HeightControlsWidth,
			FitInParent,
			EnvelopeParent
		}

		[SerializeField]
		AspectMode m_AspectMode = AspectMode.None;
		[SerializeField]
		float m_AspectRatio = 1f;

		public AspectMode aspectMode
		{
			get { return m_AspectMode; }
			set { m_AspectMode = value; }
		}

		public float aspectRatio
		{
			get { return m_AspectRatio; }
			set { m_AspectRatio = value; }
		}
	}

	public static class LayoutRebuilder
	{
		// No layout is computed (nothing is drawn), so there is nothing to rebuild.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}

	public static class LayoutUtility
	{
		// The largest minimum size the enabled LayoutElements on the rectangle ask for along the axis
		// (0 horizontal, 1 vertical); 0 when none asks.
		public static float GetMinSize(RectTransform rect, int axis)
		{
			float size = 0f;
			// Only LayoutElement components are read here; Unity also asks Text, Image, layout
			// groups and any other layout element on the rectangle, and weighs them by
			// layoutPriority.
			foreach (LayoutElement element in rect.GetComponents<LayoutElement>())
			{
				if (element.isActiveAndEnabled)
				{
					size = Mathf.Max(size, axis == 0 ? element.minWidth : element.minHeight);
				}
			}
			return size;
		}
	}
}
