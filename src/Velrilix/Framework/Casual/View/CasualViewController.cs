using UnityEngine;

namespace Velrilix.Framework.Casual.View
{
	/// <summary>
	/// The view side of a scene: its scene controller initializes it, and it steps between its
	/// views (ShowNext follows the active view's m_nextView, ShowPrev goes back).
	/// </summary>
	public class CasualViewController : MonoBehaviour
	{
		public CasualView m_activeView;
		protected CasualSceneController m_sceneController;

		public virtual void Initialize(CasualSceneController parentController)
		{
			m_sceneController = parentController;
		}

		public CasualSceneController GetSceneController()
		{
			return m_sceneController;
		}

		/// <summary>
		/// Shows the active view's next view and makes it active; the current view is hidden
		/// unless keepCurrentShown (the next one then shows over it). False when there is no next view.
		/// </summary>
		public virtual bool ShowNext(bool keepCurrentShown = false)
		{
			if (m_activeView == null || m_activeView.m_nextView == null)
			{
				return false;
			}

			CasualView next = m_activeView.m_nextView;
			next.m_previousView = m_activeView;
			if (!keepCurrentShown)
			{
				m_activeView.Hide();
			}
			m_activeView = next;
			next.Show();
			return true;
		}

		/// <summary>
		/// Hides the active view and shows the one before it. False when there is none.
		/// </summary>
		public virtual bool ShowPrev(bool showPrevious = true)
		{
			if (m_activeView == null || m_activeView.m_previousView == null)
			{
				return false;
			}

			CasualView previous = m_activeView.m_previousView;
			m_activeView.Hide();
			m_activeView = previous;
			if (showPrevious)
			{
				previous.Show();
			}
			return true;
		}
	}
}
