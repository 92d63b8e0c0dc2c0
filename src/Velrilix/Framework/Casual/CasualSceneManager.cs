using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velrilix.Core;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Loads scenes and hands control to the scene controller each scene holds. The controller
	/// registers itself when its scene's objects start (CasualSceneController.Start); the manager
	/// then gives it the game and the scene parameters, and OnSceneLoaded makes it the active
	/// scene controller (Initialize, then OnSceneLoaded).
	/// </summary>
	public class CasualSceneManager : VelrilixController
	{
		public CasualSceneController m_ActiveSceneController;

		/// <summary>
		/// The manager scene controllers register with: the one last created, or that last loaded a
		/// scene or was given its game.
		/// </summary>
		public static CasualSceneManager Current { get; private set; }

		protected CasualGame m_game;

		private CasualSceneController m_loadedSceneController;
		private Sprite m_background;
		private Dictionary<string, object> m_parameters;
		private bool m_releasing;

		public CasualSceneManager()
		{
			Current = this;
		}

		public void SetParentGame(CasualGame game)
		{
			m_game = game;
			Current = this;
		}

		/// <summary>
		/// The canvas of the active scene, or else any canvas there is.
		/// </summary>
		public static Canvas GetCanvas()
		{
			if (Current != null && Current.m_ActiveSceneController != null)
			{
				Canvas canvas = Current.m_ActiveSceneController.GetCanvas();
				if (canvas != null)
				{
					return canvas;
				}
			}
			return Object.FindObjectOfType<Canvas>();
		}

		public static RectTransform GetCanvasTransform()
		{
			return GetCanvas().transform as RectTransform;
		}

		public void LoadScene(string sceneName)
		{
			LoadScene(sceneName, null, null);
		}

		/// <summary>
		/// Loads the scene in place of the current one. The active scene controller is kept alive
		/// through the load so it can still leave (transition out) before the new one takes over.
		/// </summary>
		public void LoadScene(string sceneName, Sprite background, Dictionary<string, object> parameters)
		{
			m_background = background;
			m_parameters = parameters;
			m_loadedSceneController = null;
			m_releasing = false;
			Current = this;

			if (m_ActiveSceneController != null)
			{
				Object.DontDestroyOnLoad(m_ActiveSceneController.transform.root.gameObject);
			}
			SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>
		/// Called by a scene controller when its scene's objects start.
		/// </summary>
		public void RegisterSceneController(CasualSceneController controller)
		{
			controller.m_ActiveGame = m_game;
			controller.m_background = m_background;
			controller.m_parameters = (m_parameters != null) ? m_parameters : new Dictionary<string, object>();
			m_parameters = null;
			m_background = null;
			m_loadedSceneController = controller;
			OnSceneLoaded();
		}

		/// <summary>
		/// Hands control to the newly registered scene controller and returns true. While another
		/// scene controller is still active, the first call returns false instead, so that a
		/// derived manager can take the outgoing one out (ViewStackController transitions it out);
		/// the next call hands over and destroys the outgoing controller if it is still there.
		/// </summary>
		protected virtual bool OnSceneLoaded()
		{
			CasualSceneController incoming = m_loadedSceneController;
			if (incoming == null)
			{
				return false;
			}

			CasualSceneController outgoing = m_ActiveSceneController;
			if (outgoing != null && outgoing != incoming && outgoing.gameObject.activeInHierarchy && !m_releasing)
			{
				m_releasing = true;
				return false;
			}

			m_loadedSceneController = null;
			m_releasing = false;
			m_ActiveSceneController = incoming;
			if (outgoing != null && outgoing != incoming)
			{
				Object.Destroy(outgoing.gameObject);
			}

			incoming.Initialize();
			Screen.sleepTimeout = incoming.bPreventSleepOnScreen ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
			incoming.OnSceneLoaded();
			return true;
		}
	}
}
