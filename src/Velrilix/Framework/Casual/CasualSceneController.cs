using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.View;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The root script of a scene. When the scene's objects start it registers with the scene
	/// manager, which sets the game and the scene parameters and then calls Initialize and
	/// OnSceneLoaded. A scene started without a game initializes itself.
	/// </summary>
	public class CasualSceneController : MonoBehaviour
	{
		public CasualGame m_ActiveGame;
		public Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		public Sprite m_background;
		public CasualViewController m_uiController;
		public bool bPreventSleepOnScreen;

		protected virtual void Start()
		{
			if (CasualSceneManager.Current != null)
			{
				CasualSceneManager.Current.RegisterSceneController(this);
			}
			else
			{
				Initialize();
				OnSceneLoaded();
			}
		}

		/// <summary>
		/// Initializes the scene's view controller (the one set, else the first one below this
		/// object) with this scene.
		/// </summary>
		public virtual void Initialize()
		{
			if (m_uiController == null)
			{
				m_uiController = GetComponentInChildren<CasualViewController>(true);
			}
			if (m_uiController != null)
			{
				m_uiController.Initialize(this);
			}
		}

		public virtual void OnSceneLoaded()
		{
		}

		protected virtual void Update()
		{
		}

		/// <summary>
		/// The Android back button. Scenes that leave on back override this.
		/// </summary>
		public virtual void HandleBackButtonPress()
		{
		}

		public void GoToScene(string sceneName, Sprite background = null, Dictionary<string, object> parameters = null)
		{
			m_ActiveGame.m_sceneManager.LoadScene(sceneName, background, parameters);
		}

		public Canvas GetCanvas()
		{
			Canvas canvas = GetComponentInChildren<Canvas>(true);
			return (canvas != null) ? canvas : FindObjectOfType<Canvas>();
		}
	}
}
