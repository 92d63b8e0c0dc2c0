/*
 * One goal node on the island map. Setup stores the goal and callbacks and caches the resting
 * height, then SetVisibilityForState shows one of four looks: empty, redeemed, complete but
 * unredeemed, or in progress. Taps redeem only in the complete-but-unredeemed state; other taps go
 * to the dummy callback if one was given. While floating, Update bobs the node around the cached
 * height.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Velrilix.Framework.Casual.Goals;

public class IslandGoalNode : MonoBehaviour
{
	public Button m_Button;
	public RewardItemView m_Reward;
	public UILineRenderer m_ProgressLine;
	public UILineRenderer m_ShadowLine;
	public Image m_CompleteCheck;
	public Image m_Glow;
	public GradientEffect m_SpriteSilhouette;

	//Floating
	public bool m_Floating = false;
	/// <summary>
	/// Phase shift in seconds, so nodes with different offsets bob out of step.
	/// </summary>
	public float m_FloatOffset = 0f; //Initial Offset from 0 in seconds
	float m_Counter = 0f;
	float m_baseAnchoredPos;
	RectTransform m_rect;

	private Action OnRedeem;
	private Action OnDummyTap;
	private Goal m_Goal;
	private bool m_Clickable;
	Vector2 m_cachedPosition;

	public void Setup(Goal goal, Action redemptionCallback = null, Action dummyTapCallback = null)
	{
		OnRedeem = redemptionCallback;
		OnDummyTap = dummyTapCallback;
		m_Goal = goal;
		// Resets the bob phase and caches the resting y on each setup, so floating moves around
		// the current anchored position.
		m_Counter = m_FloatOffset;
		m_rect = this.GetRectTransform();
		m_baseAnchoredPos = m_rect.anchoredPosition.y;
		
		m_Button.interactable = true;
		SetVisibilityForState();
	}

	void SetVisibilityForState()
	{
		if (m_Goal == null)
		{
			// With no goal everything is hidden and taps do nothing unless a dummy callback was
			// given.
			m_Clickable = false;
			m_Reward.m_icon.gameObject.SetActive(false);
			m_ProgressLine.gameObject.SetActive(false);
			m_ShadowLine.gameObject.SetActive(false);
			m_CompleteCheck.gameObject.SetActive(false);
			m_Glow.gameObject.SetActive(false);
			m_ProgressLine.m_VisibleFraction = 0f;
			m_SpriteSilhouette.enabled = false;
			return;
		}
		else if (m_Goal.IsComplete || m_Goal.m_isRedeemed)
		{
			m_Reward.m_icon.gameObject.SetActive(true);
			m_ProgressLine.gameObject.SetActive(true);
			m_ShadowLine.gameObject.SetActive(true);
			m_SpriteSilhouette.enabled = false;
			// Only the first reward of the goal is shown.
			m_Reward.SetReward(m_Goal.m_rewards.Rewards[0]);
			m_ProgressLine.m_VisibleFraction = 1f;
			m_Glow.gameObject.SetActive(false);

			if (m_Goal.m_isRedeemed)
			{
				// Redeemed nodes show the check mark instead of the reward icon and cannot be
				// redeemed again.
				m_Clickable = false;
				m_CompleteCheck.gameObject.SetActive(true);
				m_Reward.m_icon.gameObject.SetActive(false);
			}
			else
			{
				// Complete but unredeemed: the glow marks the node and taps redeem.
				m_Clickable = true;
				m_Glow.gameObject.SetActive(true);
				m_CompleteCheck.gameObject.SetActive(false);
				m_Reward.m_icon.gameObject.SetActive(true);
			}
		}
		else
		{
			m_Reward.m_icon.gameObject.SetActive(true);
			m_ProgressLine.gameObject.SetActive(true);
			m_ShadowLine.gameObject.SetActive(true);
			m_CompleteCheck.gameObject.SetActive(false);
			// In-progress goals other than the current one are drawn as silhouettes, and the line
			// shows the completion fraction.
			m_SpriteSilhouette.enabled = !m_Goal.IsCurrentGoal();
			m_Clickable = false;
			m_Glow.gameObject.SetActive(false);

			m_Reward.SetReward(m_Goal.m_rewards.Rewards[0]);
			m_ProgressLine.m_VisibleFraction = m_Goal.GetCompletionPercentage();
		}

		// Marks the line mesh for rebuild so the new visible fraction is drawn.
		m_ProgressLine.SetVerticesDirty();

		// Without uncommenting this line, the rotation of the godrays shader doesn't work.
		m_Glow.material.shader = Shader.Find("UI/GodRays");
	}

	public void RedeemGoal()
	{
		if (m_Clickable)
		{
			// The reward is redeemed through the goals controller before the popup opens; OnRedeem
			// runs from the popup's callback.
			BingoPop.Get().goalsController.RedeemGoalReward(m_Goal);
			GoalRedeemView view = (GoalRedeemView) GoalRedeemView.InstantiateWindowController(GoalRedeemView.WindowPrefab, -1, WindowView.WindowTheme.Unset);
			view.Setup(m_Goal, () =>
			{
				if (OnRedeem != null)
					OnRedeem();
			});
			view.Show();
		}
		else if (OnDummyTap != null)
		{
			OnDummyTap();
		}
	}

	void Update()
	{
		if (m_Floating)
		{
			// Increment the floating motion.
			m_Counter += Time.deltaTime;

			// Get the cached anchored position.
			m_cachedPosition = m_rect.anchoredPosition;
			// Bobs 4 units above and below the resting height with a period of 2π seconds, about
			// 6.3; subtracting one period from the counter later keeps the position unchanged
			// while bounding the counter.
			m_cachedPosition.y = m_baseAnchoredPos + Mathf.Sin(m_Counter % (Mathf.PI * 2f)) * 4f;
			m_rect.anchoredPosition = m_cachedPosition;

			// Periodically shrink the counter to prevent it from growing too large while we're idling.
			if (m_Counter > Mathf.PI * 2f)
				m_Counter -= Mathf.PI * 2f;
		}
	}
}
