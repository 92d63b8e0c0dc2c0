/*
 * Abstract strategy behind a HUD icon. Subclasses validate their reference data, report expiry and
 * end time, refresh the icon and handle clicks, using the view and data stored by Initialize.
 */
using System;
using UnityEngine;

public abstract class HudIconAction
{
	protected HudIconView m_hudIconView;
	protected HudIconData m_hudIconData;

	public abstract void OnClick();
	public abstract void RefreshAction();

	public abstract bool IsExpired();

	public abstract DateTime GetResourceEndTime();

	public abstract bool HasValidRefData(object refDataObj);

	public virtual void Initialize(object refDataObj, HudIconData hudIconData, HudIconView hudIconView)
	{
		m_hudIconView = hudIconView;
		m_hudIconData = hudIconData;
	}
}
