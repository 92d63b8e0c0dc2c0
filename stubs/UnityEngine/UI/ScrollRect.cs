// Stands in for the Unity engine: UnityEngine.UI.ScrollRect. The normalized position is worked out from where
// the content sits in the viewport (and setting it moves the content); when the content has moved, the next
// LateUpdate raises onValueChanged, as in Unity. Nothing is dragged: there is no pointer.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField]
		RectTransform m_Content;
		[SerializeField]
		RectTransform m_Viewport;
		[SerializeField]
		bool m_Horizontal = true;
		[SerializeField]
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		Vector2 m_Velocity;
		Vector2 m_PrevPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set { m_Viewport = value; }
		}

		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}

		/// <summary>
		/// Stored only: no LateUpdate here moves the content by it, unlike the inertia of Unity's
		/// ScrollRect.
		/// </summary>
		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		// The content's rectangle in the viewport's space (the content is the viewport's child).
		Rect ContentBounds()
		{
			Rect r = m_Content.rect;
			Vector2 scale = m_Content.localScale;
			Vector2 min = (Vector2)m_Content.localPosition + Vector2.Scale(r.min, scale);
			return new Rect(min, Vector2.Scale(r.size, scale));
		}

		float GetNormalizedPosition(int axis)
		{
			if (m_Content == null)
			{
				return 0f;
			}
			Rect contentBounds = ContentBounds();
			Rect viewBounds = viewRect.rect;
			float hidden = contentBounds.size[axis] - viewBounds.size[axis];
			if (hidden <= 0f || Mathf.Approximately(hidden, 0f))
			{
				return viewBounds.min[axis] > contentBounds.min[axis] ? 1f : 0f;
			}
			return (viewBounds.min[axis] - contentBounds.min[axis]) / hidden;
		}

		void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
			{
				return;
			}
			Rect contentBounds = ContentBounds();
			Rect viewBounds = viewRect.rect;
			float hidden = contentBounds.size[axis] - viewBounds.size[axis];
			float newMin = viewBounds.min[axis] - value * hidden;
			Vector3 localPosition = m_Content.localPosition;
			float newLocal = localPosition[axis] + newMin - contentBounds.min[axis];
			if (Mathf.Abs(localPosition[axis] - newLocal) > 0.01f)
			{
				localPosition[axis] = newLocal;
				m_Content.localPosition = localPosition;
				m_Velocity[axis] = 0f;
			}
		}

		/// <summary>
		/// Only a change of the content's anchoredPosition raises the event here; Unity also raises
		/// it when the content or view bounds change, and moves the content by velocity and
		/// elasticity first.
		/// </summary>
		protected virtual void LateUpdate()
		{
			if (m_Content == null)
			{
				return;
			}
			Vector2 position = m_Content.anchoredPosition;
			if (position != m_PrevPosition)
			{
				m_PrevPosition = position;
				m_OnValueChanged.Invoke(normalizedPosition);
			}
		}
	}
}
