using System;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.View
{
	/// <summary>
	/// A view holding panels, one shown at a time, each with its tab (T). SwitchPanel hides the
	/// active panel, lets OnSwitchTab change the tabs, and shows the chosen panel.
	/// </summary>
	public class CasualTabbedView<T> : CasualView
	{
		public bool hideActivePanelOnClose = true;
		public CasualView m_activePanel;

		private Dictionary<string, CasualView> m_panels = new Dictionary<string, CasualView>();
		private Dictionary<string, T> m_tabs = new Dictionary<string, T>();
		private string m_activePanelName;

		/// <summary>
		/// Adds a panel under a name; the active one (by default the panel just registered) is
		/// switched to.
		/// </summary>
		public void RegisterPanel(string panelName, CasualView panel, T tab, bool makeActive = true)
		{
			m_panels[panelName] = panel;
			m_tabs[panelName] = tab;
			if (makeActive)
			{
				SwitchPanel(panelName);
			}
		}

		public void SwitchPanel(string panelName)
		{
			if (panelName == m_activePanelName)
			{
				return;
			}

			T before = default(T);
			if (m_activePanelName != null)
			{
				before = m_tabs[m_activePanelName];
				m_activePanel.Hide();
			}

			m_activePanelName = panelName;
			m_activePanel = m_panels[panelName];
			OnSwitchTab(before, m_tabs[panelName]);
			m_activePanel.Show();
		}

		protected virtual void OnSwitchTab(T before, T after)
		{
		}

		protected override void OnHideStart(Action onHideComplete)
		{
			if (hideActivePanelOnClose && m_activePanel != null)
			{
				m_activePanel.Hide();
			}
			base.OnHideStart(onHideComplete);
		}
	}
}
