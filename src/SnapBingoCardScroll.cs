/*
 * Snaps a vertical ScrollRect to its top (1) or bottom (0). A press-and-release with vertical
 * travel over 5% of screen height picks the end matching the drag direction, and
 * SnapToOtherPosition switches ends. Update then moves the position toward the target and tells
 * the SnapButtonView when it arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SnapBingoCardScroll : MonoBehaviour, IPointerExitHandler, IEventSystemHandler, IPointerUpHandler, IPointerDownHandler, IEndDragHandler
{
	public ScrollRect m_ScrollRect;

	public SnapButtonView m_SnapButton;

	private bool isSnapping;

	private float targetPosition;

	private float targetSpeed = 3f;

	private Vector2 m_cachedVector;

	private float m_touchY;

	private bool m_isTouching;

	private float m_DragDistanceThreshold = 0.05f;

	private void Update()
	{
		if (isSnapping)
		{
			m_cachedVector = m_ScrollRect.normalizedPosition;
			// Moves 3 × deltaTime per frame, and the 0.05 tolerance ends the snap; going from 0.5
			// to 1 reaches 0.95 after about 0.15 s.
			m_cachedVector.y += ((targetPosition <= m_cachedVector.y) ? (-Time.deltaTime * targetSpeed) : (Time.deltaTime * targetSpeed));
			m_cachedVector.y = Mathf.Clamp01(m_cachedVector.y);
			m_ScrollRect.normalizedPosition = m_cachedVector;
			if (Mathf.Abs(targetPosition - m_ScrollRect.normalizedPosition.y) < 0.05f)
			{
				m_cachedVector.y = targetPosition;
				m_ScrollRect.normalizedPosition = m_cachedVector;
				isSnapping = false;
				if (m_SnapButton != null)
				{
					m_SnapButton.SnapComplete(targetPosition);
				}
			}
		}
	}

	public void SnapToOtherPosition()
	{
		if (!isSnapping)
		{
			// Ignored while a snap is running. Above 0.5 counts as near the top, so it snaps to
			// the bottom.
			if (m_ScrollRect.verticalNormalizedPosition > 0.5f)
			{
				SnapToPosition(0f);
			}
			else
			{
				SnapToPosition(1f);
			}
		}
	}

	private void SnapToPosition(float position)
	{
		targetPosition = position;
		isSnapping = true;
	}

	public void OnPointerDown(PointerEventData _pointer)
	{
		if (!m_isTouching)
		{
			m_isTouching = true;
			// Only the first press records a start, stored as a fraction of screen height so the
			// threshold is resolution-independent.
			m_touchY = _pointer.position.y / (float)Screen.height;
		}
	}

	public void OnPointerUp(PointerEventData _pointer)
	{
		// Up, exit and end-drag all end the same gesture, and the m_isTouching guard lets only the
		// first of them reach ParseTouch.
		if (m_isTouching)
		{
			m_isTouching = false;
			ParseTouch(_pointer.position.y);
		}
	}

	public void OnPointerExit(PointerEventData _pointer)
	{
		if (m_isTouching)
		{
			m_isTouching = false;
			ParseTouch(_pointer.position.y);
		}
	}

	public void OnEndDrag(PointerEventData _pointer)
	{
		if (m_isTouching)
		{
			m_isTouching = false;
			ParseTouch(_pointer.position.y);
		}
	}

	private void ParseTouch(float _pointerY)
	{
		// Start minus end: a start of 0.6 and end of 0.4 give 0.2, above 0.05, so the result is 1.
		// Unlike SnapToOtherPosition, this can change a snap already in progress.
		m_touchY -= _pointerY / (float)Screen.height;
		if (Mathf.Abs(m_touchY) > m_DragDistanceThreshold)
		{
			if (m_touchY > 0f)
			{
				SnapToPosition(1f);
			}
			else
			{
				SnapToPosition(0f);
			}
		}
	}
}
