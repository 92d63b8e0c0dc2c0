/*
 * Hosts HUD icons in a horizontal scroll strip whose visible width is a whole number of icon
 * slots: three below a 16:9 screen and four at or above it. AddHudIcon and ClearHudIcons fill the
 * content object. UpdateScrollView then sizes the view, shows arrows only when icons overflow, and
 * snaps the content back to the start. ScrollContent moves the content one icon step per arrow
 * press, locking the arrows and the HUD controller's icons until the tween ends. A transition-lock
 * flag, readable through IsLocked, is set while a transition in or out runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Velrilix.Library.Animation;

public class HudIconScrollView : TransitionView
{
	public ScrollRect m_scrollRect;
	public GameObject m_viewport;
	public GameObject m_content;
	public GameObject m_leftArrow;
	public GameObject m_rightArrow;
	public Button m_leftArrowButton;
	public Button m_rightArrowButton;
	public GameObject m_leftEdge;
	public GameObject m_rightEdge;
	public HudController m_hudController;

	/// <summary>
	/// Set while a transition started here runs; it is cleared by the completion callbacks of
	/// TransitionIn and TransitionOutWithUnlock or by their immediate-return paths.
	/// </summary>
	private bool m_isTransitionViewLocked = false;

	public const float ASPECT_RATIO_16X9 = 16f / 9f;
	/// <summary>
	/// Represents the amount of slots visible when the aspect ratio uses 16:9,
	/// this works for 17:9, and 18:9 from what was tested, nothing above that however,
	/// so DO NOT USE 16X0 for the aspect ratio recommendation.
	/// </summary>
	public const int MAX_HUD_SLOTS_BELOW_16X9 = 3;
	public const int MAX_HUD_SLOTS_ON_16X9_AND_ABOVE = 4;

	public const float SCROLL_ANIM_TIME_IN_SECONDS = 0.25f;
	/// <summary>
	/// Slack in normalized scroll units that lets a position just past a step boundary still count
	/// as being on that step.
	/// </summary>
	public const float SCROLL_TOLERANCE = 0.01f;
	/// <summary>
	/// Added to the screen aspect ratio when sizing, so a ratio slightly under 16:9 still gets four
	/// slots.
	/// </summary>
	public const float RESIZE_TOLERANCE = 0.05f;

	public void AddHudIcon(HudIconView hudIcon)
	{
		RectTransform rectTransform = hudIcon.GetRectTransform();
		// Passing false keeps the icon's local layout values instead of preserving its world
		// position under the new parent.
		rectTransform.SetParent(m_content.transform, false);
	}

	public void ClearHudIcons()
	{
		foreach (Transform child in m_content.transform)
		{
			Destroy(child.gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the children are detached now and
		// childCount reads zero right away.
		m_content.transform.DetachChildren();
	}

	public void ScrollContent(bool isLeft)
	{
		var aspectRatio = (float)Screen.width / (float)Screen.height;
		var maxHudSlotsVisible = (aspectRatio >= ASPECT_RATIO_16X9) ? MAX_HUD_SLOTS_ON_16X9_AND_ABOVE : MAX_HUD_SLOTS_BELOW_16X9;
		if (m_content.transform.childCount <= maxHudSlotsVisible)
		{
			return;
		}

		// Arrows and HUD icons stay non-interactive until the tween's completion callback unlocks
		// them, so presses cannot stack overlapping scrolls.
		ToggleHudButtonsLock(true);

		// childCount * childWidth = Content.width
		int iconCount = m_content.transform.childCount;
		float contentWidth = m_content.GetRectTransform().rect.width;
		float viewportWidth = m_viewport.GetRectTransform().rect.width;
		float maxOffset = contentWidth - viewportWidth;
		float childWidth = contentWidth / iconCount;
		// Example: six icons in 600 units of content with a 400-unit viewport give maxOffset 200,
		// childWidth 100, two steps and rangePerScroll 0.5.
		int maxOffsetScrollCount = Mathf.RoundToInt(maxOffset / childWidth);
		float rangePerScroll = 1.0f / maxOffsetScrollCount;
		float currentNormalizedHorizPosition = Mathf.Clamp(m_scrollRect.horizontalNormalizedPosition, 0f, 1f);

		float nextNormalizedHorizPosition;
		// Going left walks up from 0 and stops at the first boundary at or below the current
		// position whose next boundary, plus tolerance, reaches it. With steps of 0.5 and current
		// 1.0 it passes 0 and stops at 0.5.
		if (isLeft)
		{
			nextNormalizedHorizPosition = 0;
			for (int i = 0; i < maxOffsetScrollCount; ++i)
			{
				if (nextNormalizedHorizPosition <= currentNormalizedHorizPosition && nextNormalizedHorizPosition + rangePerScroll + SCROLL_TOLERANCE >= currentNormalizedHorizPosition)
				{
					break;
				}
				nextNormalizedHorizPosition += rangePerScroll;
			}
		}
		else
		{
			// Going right mirrors this, walking down from 1 to the nearest boundary at or above
			// the current position.
			nextNormalizedHorizPosition = 1;
			for (int i = maxOffsetScrollCount - 1; i >= 0; --i)
			{
				if (nextNormalizedHorizPosition >= currentNormalizedHorizPosition && nextNormalizedHorizPosition - rangePerScroll - SCROLL_TOLERANCE <= currentNormalizedHorizPosition)
				{
					break;
				}
				nextNormalizedHorizPosition -= rangePerScroll;
			}
		}

		nextNormalizedHorizPosition = Mathf.Clamp(nextNormalizedHorizPosition, 0f, 1f);

		// The normalized change is turned back into pixels. In the example, (1.0 - 0.5) * 200
		// moves anchored x from -200 to -100, one icon width, and the clamp keeps x within
		// [-maxOffset, 0].
		float offsetDiff = (currentNormalizedHorizPosition - nextNormalizedHorizPosition) * maxOffset;
		Vector2 currentContentPosition = m_content.GetRectTransform().anchoredPosition;
		float nextAnchoredPositionX = Mathf.Clamp(currentContentPosition.x + offsetDiff, -maxOffset, 0f);
		Vector2 nextContentPosition = new Vector3(nextAnchoredPositionX, currentContentPosition.y);
		VelrilixAnim.Get().AnchoredTranslate(
			m_content,
			nextContentPosition,
			SCROLL_ANIM_TIME_IN_SECONDS,
			() => { ToggleHudButtonsLock(false); }
		);
	}

	/// <summary>
	/// Sizes the view to three or four slots of the given icon width, picked with the same tolerant
	/// aspect test as UpdateScrollView.
	/// </summary>
	public void SetInitialWidth(float childWidth)
	{
		var aspectRatio = (float)Screen.width / (float)Screen.height + RESIZE_TOLERANCE;
		var maxHudSlotsVisible = (aspectRatio >= ASPECT_RATIO_16X9) ? MAX_HUD_SLOTS_ON_16X9_AND_ABOVE : MAX_HUD_SLOTS_BELOW_16X9;

		if (aspectRatio >= ASPECT_RATIO_16X9)
		{
			var initialWidth = MAX_HUD_SLOTS_ON_16X9_AND_ABOVE * childWidth;
			this.GetRectTransform().sizeDelta = new Vector2(initialWidth, this.GetRectTransform().sizeDelta.y);
		}
		else
		{
			var initialWidth = MAX_HUD_SLOTS_BELOW_16X9 * childWidth;
			this.GetRectTransform().sizeDelta = new Vector2(initialWidth, this.GetRectTransform().sizeDelta.y);
		}
	}

	public void UpdateScrollView()
	{
		if (m_content.transform.childCount <= 0)
		{
			return;
		}
		var aspectRatio = (float)Screen.width / (float)Screen.height + RESIZE_TOLERANCE;

		// Every icon is taken to have the first icon's width; with no children the method has
		// already returned.
		var childWidth = m_content.transform.GetChild(0).gameObject.GetRectTransform().rect.width;
		if (aspectRatio >= ASPECT_RATIO_16X9)
		{
			// Arrows replace the edge pieces only when icons outnumber the slots.
			var maxHudVisible = m_content.transform.childCount > MAX_HUD_SLOTS_ON_16X9_AND_ABOVE;
			ToggleScrollButtons(maxHudVisible);
			var updateWidth = MAX_HUD_SLOTS_ON_16X9_AND_ABOVE * childWidth;
			this.GetRectTransform().sizeDelta = new Vector2(updateWidth, this.GetRectTransform().sizeDelta.y);
		}
		else
		{
			var maxHudVisible = m_content.transform.childCount > MAX_HUD_SLOTS_BELOW_16X9;
			ToggleScrollButtons(maxHudVisible);
			var updateWidth = MAX_HUD_SLOTS_BELOW_16X9 * childWidth;
			this.GetRectTransform().sizeDelta = new Vector2(updateWidth, this.GetRectTransform().sizeDelta.y);
		}

		// Always tweens the content back to x = 0, the leftmost position, and clears the HUD
		// button lock when done.
		var curPosition = m_content.GetRectTransform().anchoredPosition;
		var nextPosition = new Vector3(0, curPosition.y);
		VelrilixAnim.Get().AnchoredTranslate(
			m_content,
			nextPosition,
			SCROLL_ANIM_TIME_IN_SECONDS,
			() => { ToggleHudButtonsLock(false); }
		);
	}

	/// <summary>
	/// Arrows and edge pieces are shown exclusively of each other.
	/// </summary>
	private void ToggleScrollButtons(bool showButtons)
	{
		m_leftArrow.SetActive(showButtons);
		m_rightArrow.SetActive(showButtons);

		m_leftEdge.SetActive(!showButtons);
		m_rightEdge.SetActive(!showButtons);
	}

	private void ToggleHudButtonsLock(bool shouldLock)
	{
		m_leftArrowButton.interactable = !shouldLock;
		m_rightArrowButton.interactable = !shouldLock;

		// The HUD controller reference is optional; without it only the two arrows are toggled.
		if (m_hudController != null)
		{
			m_hudController.ToggleHudIconLocks(shouldLock);
		}
	}

	public bool IsLocked()
	{
		return m_isTransitionViewLocked;
	}

	private void LockTransitionView()
	{
		m_isTransitionViewLocked = true;
	}

	private void UnlockTransitionView()
	{
		m_isTransitionViewLocked = false;
	}

	// They are overridden because we don't want to show a scroller when there aren't enough hud slots
	public override float TransitionIn(bool animated = true, Action onComplete = null)
	{
		// With no icons the transition is skipped entirely: the lock is cleared, onComplete runs
		// at once and the reported duration is zero.
		if (m_content.transform.childCount <= 0)
		{
			UnlockTransitionView();

			if (onComplete != null)
			{
				onComplete();
			}
			return 0f;
		}

		// Sizing and arrow state are refreshed before the view animates in, and the lock is held
		// until the base transition's completion callback.
		UpdateScrollView();
		float retTransitionTime = base.TransitionIn(
			animated,
			() =>
			{
				UnlockTransitionView();
				if (onComplete != null)
				{
					onComplete();
				}
			});

		LockTransitionView();
		return retTransitionTime;
	}

	public float TransitionOutWithUnlock(Action onComplete = null)
	{
		// Already out, so there is nothing to animate: unlock and complete immediately.
		if (isInOutPosition)
		{
			UnlockTransitionView();
			if (onComplete != null)
			{
				onComplete();
			}
			return 0f;
		}

		float retTransitionTime = base.TransitionOut(
			() =>
			{
				UnlockTransitionView();
				if (onComplete != null)
				{
					onComplete();
				}
			});
		LockTransitionView();
		return retTransitionTime;
	}

	public override float TransitionOut(Action onComplete = null)
	{
		// Unlike TransitionOutWithUnlock, this leaves the flag set after the transition ends; only
		// a later TransitionIn or TransitionOutWithUnlock clears it.
		float retTransitionTime = base.TransitionOut(onComplete);
		LockTransitionView();
		return retTransitionTime;
	}
}
