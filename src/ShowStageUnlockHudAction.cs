/*
 * Opens a stage from a HUD icon and shows locked or unlocked text on refresh. The stage must be
 * flagged for the event HUD and be either unlocked or allowed to show while locked.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ShowStageUnlockHudAction : HudIconAction
{
	private Stage m_stageData;

	public override void Initialize(object refDataObj, HudIconData hudIconData, HudIconView hudIconView)
	{
		if (HasValidRefData(refDataObj))
		{
			base.Initialize(refDataObj, hudIconData, hudIconView);
		}
	}

	public override void OnClick()
	{
		StageView.DoOpenStage(m_stageData);
	}

	public override void RefreshAction()
	{
		if (m_stageData.IsStageUnlocked())
		{
			m_hudIconView.SetDisplayText(m_stageData.eventHudTextUnlocked, false);
		}
		else
		{
			m_hudIconView.SetDisplayText(m_stageData.eventHudTextLocked, false);
		}
	}

	public override bool IsExpired()
	{
		return m_hudIconData.IsExpired();
	}

	public override DateTime GetResourceEndTime()
	{
		// Has no end time of its own; IsExpired defers to the icon data instead.
		return DateTime.MaxValue;
	}

	public override bool HasValidRefData(object refDataObj)
	{
		// This is the only assignment of m_stageData, so Initialize, OnClick and RefreshAction
		// depend on it.
		m_stageData = refDataObj as Stage;

		return m_stageData != null && m_stageData.showInEventHud && (m_stageData.IsStageUnlocked() || m_stageData.showInEventHudWhenLocked);
	}
}
