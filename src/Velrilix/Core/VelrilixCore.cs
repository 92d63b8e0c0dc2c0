/*
 * Drives the registered controllers through their life cycle, in registration order, from one
 * persistent object. Awake runs the steps in a fixed order: it stores the instance that Get
 * returns, calls Create, then calls Initialize. Subclasses therefore register their controllers in
 * Create so that Initialize already sees them. Subclasses also override the pause, focus and quit
 * hooks, which are empty here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// The game object at the root of a Velrilix game, kept across scene loads: on Awake it creates
	/// and initializes its controllers, each frame it updates them, and it hands the engine's pause,
	/// focus and quit on.
	/// </summary>
	public class VelrilixCore : MonoBehaviour
	{
		/// <summary>
		/// Set by each Awake, so the latest VelrilixCore to wake is the one Get returns; it is null
		/// before any Awake.
		/// </summary>
		protected static VelrilixCore _self;
		protected static bool m_errorShown;

		public bool m_bDebugStartup;

		protected List<VelrilixController> m_baseControllers = new List<VelrilixController>();
		/// <summary>
		/// Holds what Initialize returned during Awake; IsInitialized reports it.
		/// </summary>
		private bool m_bInitialized;

		public static VelrilixCore Get()
		{
			return _self;
		}

		private void Awake()
		{
			_self = this;
			DontDestroyOnLoad(gameObject);
			Create();
			m_bInitialized = Initialize();
		}

		private void Update()
		{
			UpdateGame(Time.deltaTime);
		}

		private void OnApplicationPause(bool paused)
		{
			OnGamePaused(paused);
		}

		private void OnApplicationFocus(bool focus)
		{
			OnGameFocus(focus);
		}

		private void OnApplicationQuit()
		{
			OnGameQuit();
		}

		protected virtual void Create()
		{
		}

		/// <summary>
		/// Controllers are kept in the order they are added, and Initialize, LoadContent,
		/// OnDataUpdated, Update and Cleanup all walk them in that order.
		/// </summary>
		protected virtual void RegisterController(VelrilixController controller)
		{
			if (m_bDebugStartup)
			{
				Debug.Log("VelrilixCore: registered " + controller.GetType().Name);
			}
			m_baseControllers.Add(controller);
		}

		public virtual bool Initialize()
		{
			foreach (VelrilixController controller in m_baseControllers)
			{
				controller.Initialize();
			}
			return true;
		}

		public bool IsInitialized()
		{
			return m_bInitialized;
		}

		/// <summary>
		/// Each controller's LoadContent is called in turn, then onLoadComplete runs on the same
		/// call before this returns true.
		/// </summary>
		public virtual bool LoadContent(Action onLoadComplete = null)
		{
			foreach (VelrilixController controller in m_baseControllers)
			{
				controller.LoadContent();
			}
			if (onLoadComplete != null)
			{
				onLoadComplete();
			}
			return true;
		}

		public virtual void OnDataUpdated()
		{
			foreach (VelrilixController controller in m_baseControllers)
			{
				controller.OnDataUpdated();
			}
		}

		protected virtual bool UpdateGame(float fDeltaTime)
		{
			foreach (VelrilixController controller in m_baseControllers)
			{
				controller.Update(fDeltaTime);
			}
			return true;
		}

		public virtual void Cleanup()
		{
			foreach (VelrilixController controller in m_baseControllers)
			{
				controller.Cleanup();
			}
		}

		/// <summary>
		/// True whenever Unity reports any network route, which does not show that a server can be
		/// reached.
		/// </summary>
		protected virtual bool IsOnline()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		protected virtual void OnGamePaused(bool paused)
		{
		}

		protected virtual void OnGameFocus(bool focus)
		{
		}

		protected virtual void OnGameQuit()
		{
		}
	}
}
