/*
 * HUD icon action that opens an alert. It accepts only alerts with no promo name and no promo
 * items, and takes its expiry and end time from the alert.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ShowAlertHudAction : HudIconAction
{
	private Alert m_alert;

	public override void Initialize(object refDataObj, HudIconData hudIconData, HudIconView hudIconView)
	{
		if (HasValidRefData(refDataObj))
		{
			base.Initialize(refDataObj, hudIconData, hudIconView);

			m_alert = refDataObj as Alert;
		}
	}

	public override bool IsExpired()
	{
		return m_alert.IsExpired();
	}

	public override void RefreshAction()
	{

	}

	public override void OnClick()
	{
		m_alert.Show();
	}

	public override DateTime GetResourceEndTime()
	{
		return m_alert.End;
	}

	/// <summary>
	/// Assigns m_alert as a side effect, so an Alert that fails the promo checks still stays
	/// stored.
	/// </summary>
	public override bool HasValidRefData(object refDataObj)
	{
		m_alert = refDataObj as Alert;

		return m_alert != null && string.IsNullOrEmpty(m_alert.PromoName) && !m_alert.HasPromoItems();
	}
}
