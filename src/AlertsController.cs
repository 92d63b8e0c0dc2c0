/*
 * Keeps the valid alerts from a list of parsed nodes, keyed by reference, returns one for HUD
 * lookup, and shows each alert not yet viewed.
 */
using System.Collections.Generic;
using Velrilix.Core.Extensions;

public class AlertsController
{
	private Dictionary<string, Alert> m_alerts = new Dictionary<string, Alert>();

	public void ParseAlerts(List<object> nodeList)
	{
		foreach (object node in nodeList)
		{
			if (node is Dictionary<string, object> jsonNode)
			{
				Alert alert = new Alert(jsonNode);
				if (alert.IsValid())
				{
					// A duplicate reference replaces the earlier alert, and entries are not
					// cleared between calls.
					m_alerts[alert.Reference] = alert;
				}
			}
		}
	}

	public IHudable GetHudData(string reference)
	{
		if (reference != null && m_alerts.ContainsKeyAndValueNotNull(reference))
		{
			return m_alerts[reference];
		}
		return null;
	}

	public void ShowAllAlerts()
	{
		foreach (Alert value in m_alerts.Values)
		{
			if (!value.Viewed)
			{
				value.Show();
			}
		}
	}
}
