using UnityEngine;
using Velrilix.Framework.Casual.Events.Collections;

namespace Velrilix.Framework.Casual.Events
{
	public class CollectionSceneController : CasualSceneController
	{
		static public string PARAM_EVENT_REF = "eventReference"; //(string) Reference of the collection event for which to show the scene
		/// <summary>
		/// (string) Scene that a back press or the offline check returns to. If it is absent,
		/// GoToPrevScene only logs an error and stays on this scene.
		/// </summary>
		static public string PARAM_PREV_SCENE = "prevSceneName";
		
		public bool autoKickOffline; //Automatically exit the scene if we lose network, etc
		
		private bool transitionInProgress = false;

		
		/// <summary>
		/// Standard constructor. Should only be called by the SceneController.
		/// </summary>
		public CollectionSceneController() {}

		/// <summary>
		/// Initialize controllers and singletons as necessary.
		/// </summary>        
		public override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// Gets the collection event based on the event reference in the scene params
		/// </summary>
		public CollectionEvent GetCurrentCollectionEvent()
		{
			// Null when there is no active game, no parameters or no event reference. A non-string
			// event reference reaches Get as null.
			if (m_ActiveGame == null || m_parameters == null || !m_parameters.ContainsKey(PARAM_EVENT_REF))
			{
				return null;
			}

			CollectionEvents _events = m_ActiveGame.m_collectionEvents;

			CollectionEvent _event = _events.Get(m_parameters[PARAM_EVENT_REF] as string);

			if (_event == null)
			{
				Debug.LogError ("Event reference is invalid");
			}

			return _event;
		}

		#region button methods

		/// <summary>
		/// Goes to the prev scene.
		/// </summary>
		public override void HandleBackButtonPress()
		{
			GoToPrevScene();
		}
		
		/// <summary>
		/// Goes to the scene recorded in the PARAM_PREV_SCENE param.
		/// </summary>
		public void GoToPrevScene()
		{
			if(m_parameters.ContainsKey(PARAM_PREV_SCENE))
			{
				string prevSceneName = m_parameters[PARAM_PREV_SCENE] as string;
				GoToScene(prevSceneName, null, null);
			}
			else
			{
				Debug.LogError("No prevSceneName passed as scene parameter");
			}
		}
		#endregion button methods

		#region overrides

		/// <summary>
		/// Gets the collection background sprite that should be set for the instance of this scene.
		/// </summary>
		/// <returns>The background sprite path string. The default value is the lobby screen.</returns>
		public virtual string GetBackgroundSpritePath()
		{
			return "Sprites/Lobby/standardLobbyBG";
		}
		
		/// <summary>
		/// The default value is the lobby screen.
		/// </summary>
		public virtual string LastBackgroundSprite
		{
			// The getter always returns the lobby path, and the setter discards any value.
			get { return "Sprites/Lobby/standardLobbyBG"; }
			set { }
		}

		/// <summary>
		/// The update loop.
		/// </summary>
		public virtual void Update()
		{
			base.Update();

			// Automatically exit if we lose network enabled
			if (autoKickOffline && !CasualGame.Get().IsOnlineAndTimeValid() && !transitionInProgress)
			{
				transitionInProgress = true;
				GoToPrevScene();
			}
		}

		#endregion overrides
	}
}
