/*
 * Island goal event screen that pages through the event's ordered goals one screen of nodes at a
 * time. Setup stores highlight colours and draws the first page; the arrow buttons move the page
 * offset, wipe a mask closed, redraw, then wipe it open again. Nodes call RefreshScreen after a
 * redemption and FocusOnGoal on taps that cannot redeem, which flashes the goal info background.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.Animation;
using Velrilix.Framework.Casual.Goals;

public class IslandGoalEventView : GoalEventView
{
	public IslandGoalNode[] m_Nodes;
	public BasicGoalInfoView m_GoalInfo;
	public Button m_LeftButton;
	public Button m_RightButton;
	public Text m_TitleText;
	public Image m_SafeZoneMask;

	[Header("Highlight Goal")]
	public GradientImage m_GoalBG;
	public Color m_GoalHighlightTarget;
	Color m_GoalHighlightDefault;
	Color m_GoalHighlightDefaultTransparent;
	Color m_GoalHighlightTargetTransparent;

	bool m_CanHighlight = true;

	/// <summary>
	/// Index into the ordered goals of the goal shown by the first node.
	/// </summary>
	int m_goalOffset;
	int m_visibleGoalNodes;

	string HelpImagePath = "Assets/Bundles/Auto/Sprites/Events/GoalEvent_Island/help.png";

	public override void Setup( GoalEvent goalEvent, GoalEventViewController parent, Velrilix.Library.Inventory.InventoryController inventory)
	{
		base.Setup(goalEvent, parent, inventory);
		m_TitleText.text = goalEvent.GetDisplayName();
		m_visibleGoalNodes = m_Nodes.Length;
		m_SafeZoneMask.fillAmount = 1;

		// The default colour is read from the gradient's bottom-left; transparent copies of
		// default and target feed the top corners so the flash stays transparent at the top.
		m_GoalHighlightDefaultTransparent = m_GoalHighlightDefault = (Color)m_GoalBG.BottomLeft;
		m_GoalHighlightDefaultTransparent.a = 0f;
		m_GoalHighlightTargetTransparent = m_GoalHighlightTarget;
		m_GoalHighlightTargetTransparent.a = 0f;
		m_CanHighlight = true;

		RefreshScreen();
		Show();
	}

	public void OnHelpClicked()
	{
		ImageWindowView imgView = (ImageWindowView) ImageWindowView.InstantiateWindowController(ImageWindowView.imageWindowViewPrefab, -1, WindowView.WindowTheme.Unset);
		imgView.Setup(HelpImagePath);
		imgView.Show();
	}

	public void OnLeftButtonTapped()
	{
		// Paging example: 7 goals and 3 nodes give offsets 0, 3 and 6; going left from 3 returns
		// to 0, and Max keeps the offset from dropping below zero.
		if ( m_goalOffset > 0 )
		{
			m_goalOffset -= m_visibleGoalNodes;
			m_goalOffset = Mathf.Max(m_goalOffset, 0);

			// The mask closes toward one side and reopens from the other; the right button uses
			// the opposite origins.
			m_SafeZoneMask.fillOrigin = 1;

			velrilixAnim.FillImage(m_SafeZoneMask, 0, 0.5f, () =>
			{
				RefreshScreen();
				m_SafeZoneMask.fillOrigin = 0;
				RevealScreen();
			});
		}
	}

	public void OnRightButtonTapped()
	{
		// Paging right is allowed while goals remain past the current page, e.g. with 7 goals and
		// 3 nodes from offsets 0 and 3 but not 6.
		if (m_goalOffset + m_visibleGoalNodes < m_goalEvent.GetTotalGoals())
		{
			m_goalOffset += m_visibleGoalNodes;

			m_SafeZoneMask.fillOrigin = 0;

			velrilixAnim.FillImage(m_SafeZoneMask, 0, 0.5f, () =>
			{
				RefreshScreen();
				m_SafeZoneMask.fillOrigin = 1;
				RevealScreen();
			});
		}
	}

	void FocusOnGoal()
	{
		if (m_CanHighlight)
		{
			// The flag blocks a new flash until the one-second fade back to the default colours
			// finishes.
			m_CanHighlight = false;
			velrilixAnim.AnimateFloat(0f, 1f, 1f, t =>
			{
				m_GoalBG.BottomLeft = m_GoalBG.BottomRight = (Color32)Color.Lerp(m_GoalHighlightTarget, m_GoalHighlightDefault, t);
				m_GoalBG.TopLeft = m_GoalBG.TopRight = (Color32)Color.Lerp(m_GoalHighlightTargetTransparent, m_GoalHighlightDefaultTransparent, t);
				m_GoalBG.UpdateGradient();
			},
			() =>
			{
				m_CanHighlight = true;
			},
			0f,
			VelrilixAnimEaseType.EaseInQuad);
		}
	}

	void RevealScreen()
	{
		velrilixAnim.FillImage(m_SafeZoneMask, 1, 0.5f);
	}

	void RefreshScreen()
	{
		RefreshButtonStates();
		RefreshNodes();
		// The goal info always shows the event's current goal, whatever page is shown.
		m_GoalInfo.SetData(m_goalEvent.GetCurrentGoal(), BingoPop.Get().Resources);
	}

	void RefreshNodes()
	{
		for (int i = 0; i < m_visibleGoalNodes; i++)
		{
			int goalInfoNodeIndex = i + m_goalOffset;
			// Nodes past the last goal get a null goal, which hides their content.
			if (goalInfoNodeIndex >= m_goalEvent.GetTotalGoals())
			{
				m_Nodes[i].Setup(null);
				continue;
			}

			// Each node gets RefreshScreen to redraw after redeeming and FocusOnGoal for taps that
			// cannot redeem.
			m_Nodes[i].Setup(m_goalEvent.GetOrderedGoals()[i + m_goalOffset], RefreshScreen, FocusOnGoal);
		}
	}

	void RefreshButtonStates()
	{
		if (m_goalOffset > 0)
			m_LeftButton.interactable = true;
		else
			m_LeftButton.interactable = false;

		if (m_goalOffset + m_visibleGoalNodes < m_goalEvent.GetTotalGoals())
			m_RightButton.interactable = true;
		else
			m_RightButton.interactable = false;
	}
}
