using System;
using UnityEngine;
using Velrilix.Library.Animation;

namespace Velrilix.Framework.Casual.View
{
	/// <summary>
	/// One screen of a view controller. Show activates it and Hide deactivates it; subclasses hook
	/// the start and end of each (OnShowStart/OnShowFinished, OnHideStart/OnHideFinished).
	/// m_nextView and m_previousView link the views the controller steps through.
	/// </summary>
	public class CasualView : MonoBehaviour
	{
		public const float DEFAULT_FADE_TIME = 0.3f;

		public CasualViewController m_parentController;
		public CasualView m_previousView;
		public CasualView m_nextView;

		protected VelrilixAnim velrilixAnim
		{
			get { return VelrilixAnim.Get(); }
		}

		/// <summary>
		/// Joins the view to its controller; the view starts hidden unless told otherwise.
		/// </summary>
		public virtual void Initialize(CasualViewController parentController, CasualView previousView = null, bool startHidden = true)
		{
			m_parentController = parentController;
			m_previousView = previousView;
			if (startHidden)
			{
				gameObject.SetActive(false);
			}
		}

		public void Show(Action onShowComplete = null)
		{
			gameObject.SetActive(true);
			OnShowStart(onShowComplete);
		}

		public void Hide(Action onHideComplete = null)
		{
			OnHideStart(onHideComplete);
		}

		protected virtual void OnShowStart(Action onShowComplete)
		{
			OnShowFinished(onShowComplete);
		}

		protected virtual void OnShowFinished(Action onShowComplete)
		{
			if (onShowComplete != null)
			{
				onShowComplete();
			}
		}

		protected virtual void OnHideStart(Action onHideComplete)
		{
			OnHideFinished(onHideComplete);
		}

		protected virtual void OnHideFinished(Action onHideComplete)
		{
			gameObject.SetActive(false);
			if (onHideComplete != null)
			{
				onHideComplete();
			}
		}
	}
}
