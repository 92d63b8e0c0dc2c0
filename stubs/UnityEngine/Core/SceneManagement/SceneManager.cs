// Stands in for the Unity engine: scenes. Scenes are not written, so loading one creates no objects: it
// destroys the objects not kept with DontDestroyOnLoad (in the next frame, as Unity), records the active
// scene and raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal string m_name;
		internal int m_handle;

		public string name
		{
			get { return m_name; }
		}

		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_handle == m_handle; }
		public override int GetHashCode() { return m_handle; }
	}

	public static class SceneManager
	{
		// The game reloads its first scene, "StartUp", to restart (BingoPop).
		const string FirstSceneName = "StartUp";

		static readonly List<Scene> s_loaded = new List<Scene>();
		static Scene s_active;
		static int s_nextHandle = 1;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		static SceneManager()
		{
			ResetScenes();
		}

		// A fresh start: only the first scene, and no handlers left from earlier objects.
		internal static void ResetScenes()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
			s_loaded.Clear();
			s_active = NewScene(FirstSceneName, 0);
			s_loaded.Add(s_active);
		}

		static Scene NewScene(string name, int buildIndex)
		{
			Scene scene = new Scene();
			scene.m_name = name;
			scene.m_handle = s_nextHandle++;
			return scene;
		}

		internal static bool IsLoaded(Scene scene)
		{
			return s_loaded.Contains(scene);
		}

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!IsLoaded(scene))
			{
				return false;
			}
			Scene previous = s_active;
			s_active = scene;
			Action<Scene, Scene> handler = activeSceneChanged;
			if (handler != null)
			{
				handler(previous, scene);
			}
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Queue(sceneName, -1, mode, new AsyncOperation());
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			Queue(null, sceneBuildIndex, mode, new AsyncOperation());
		}

		// The load happens at the start of the next frame (held while allowSceneActivation is false).
		static void Queue(string name, int buildIndex, LoadSceneMode mode, AsyncOperation op)
		{
			op.m_progress = 0.9f;
			Action load = null;
			load = () =>
			{
				if (!op.allowSceneActivation)
				{
					EngineLoop.AtFrameStart(load);
					return;
				}
				Load(name ?? "Scene" + buildIndex, buildIndex, mode);
				op.Complete();
			};
			EngineLoop.AtFrameStart(load);
		}

		static void Load(string name, int buildIndex, LoadSceneMode mode)
		{
			Scene scene = NewScene(name, buildIndex);
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineLoop.AllGameObjects().ToArray())
				{
					if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
					{
						EngineLoop.DestroyNow(go);
					}
				}
				Scene[] unloaded = s_loaded.ToArray();
				s_loaded.Clear();
				foreach (Scene old in unloaded)
				{
					Action<Scene> unloadedHandler = sceneUnloaded;
					if (unloadedHandler != null)
					{
						unloadedHandler(old);
					}
				}
				s_loaded.Add(scene);
				Time.LevelLoaded();
				SetActiveScene(scene);
			}
			else
			{
				s_loaded.Add(scene);
			}
			Action<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler != null)
			{
				handler(scene, mode);
			}
		}
	}
}
