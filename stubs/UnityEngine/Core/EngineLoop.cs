// Stands in for the Unity engine's player loop. Stand-in-only API (not Unity's): the host and the tests
// run frames with it. A frame: Time advances; a pending scene load; pending Starts; Updates; Invoke timers;
// coroutines; LateUpdates; end-of-frame coroutines; deferred Destroys.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float due;
			public float repeat;
		}

		class DestroyEntry
		{
			public Object target;
			public float due;
		}

		static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_pendingStarts = new List<MonoBehaviour>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<DestroyEntry> s_destroys = new List<DestroyEntry>();
		static readonly List<Action> s_frameStartActions = new List<Action>();

		public static float FixedDeltaTime = 1f / 30f;

		public static bool InFrame { get; private set; }

		// Set by Quit() and Application.Quit(): the host stops running frames.
		public static bool QuitRequested { get; private set; }

		public static void RunFrame()
		{
			InFrame = true;
			try
			{
				ProcessDestroys();
				// The step given to Time.Advance is FixedDeltaTime on every frame, 1/30 s unless
				// changed, whatever time really passed; in Unity each frame's delta follows the
				// real time the frame took.
				Time.Advance(FixedDeltaTime);
				foreach (Action action in s_frameStartActions.ToArray())
				{
					s_frameStartActions.Remove(action);
					action();
				}
				RunStarts();
				// Only Update and LateUpdate are sent to behaviours each frame; this loop sends no
				// FixedUpdate or OnGUI, both of which Unity's player loop calls on enabled
				// behaviours.
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started && mb.isActiveAndEnabled)
					{
						Messages.Call(mb, "Update");
					}
				}
				RunInvokes();
				Coroutines.Resume(false);
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started && mb.isActiveAndEnabled)
					{
						Messages.Call(mb, "LateUpdate");
					}
				}
				Coroutines.Resume(true);
				ProcessDestroys();
			}
			finally
			{
				InFrame = false;
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				RunFrame();
			}
		}

		// Runs frames until done() holds or maxFrames have run; sleeps ~1 ms a frame so real HTTP can finish.
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				RunFrame();
				Thread.Sleep(1);
			}
			return done();
		}

		// Back to a fresh start (for tests): destroys every object, clears PlayerPrefs in memory (the next use
		// reads the saved file again, as a new run would), time, timers, coroutines, scene state and the
		// handlers of sceneLoaded/sceneUnloaded/activeSceneChanged and Application.logMessageReceived.
		public static void Reset()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
			{
				if (go.m_transform.m_parent == null)
				{
					DestroyNow(go);
				}
			}
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_pendingStarts.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_frameStartActions.Clear();
			Coroutines.Clear();
			PlayerPrefs.ResetMemory();
			Resources.ClearCache();
			Time.ResetTime();
			SceneManagement.SceneManager.ResetScenes();
			Application.ResetHandlers();
			QuitRequested = false;
			FixedDeltaTime = 1f / 30f;
		}

		public static void SendApplicationPause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		public static void SendApplicationFocus(bool focused)
		{
			SendToAll("OnApplicationFocus", focused);
		}

		// OnApplicationQuit to all (once), and PlayerPrefs saved, as Unity does when the player quits.
		public static void Quit()
		{
			if (QuitRequested)
			{
				return;
			}
			QuitRequested = true;
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
				{
					Messages.Call(mb, "OnApplicationQuit");
				}
			}
			// Quitting here ends with the save: objects stay alive and get no OnDisable or
			// OnDestroy, whereas Unity goes on to tear down the scene after OnApplicationQuit and
			// sends those messages.
			PlayerPrefs.Save();
		}

		static void SendToAll(string message, bool value)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
				{
					Messages.Call(mb, message, value);
				}
			}
		}

		internal static void AtFrameStart(Action action)
		{
			s_frameStartActions.Add(action);
		}

		internal static void Register(GameObject go)
		{
			s_gameObjects.Add(go);
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		internal static List<GameObject> AllGameObjects()
		{
			return s_gameObjects;
		}

		internal static void QueueStart(MonoBehaviour mb)
		{
			if (!mb.m_started && !s_pendingStarts.Contains(mb))
			{
				s_pendingStarts.Add(mb);
			}
		}

		static void RunStarts()
		{
			while (s_pendingStarts.Count > 0)
			{
				MonoBehaviour[] pending = s_pendingStarts.ToArray();
				s_pendingStarts.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_started || !mb.isActiveAndEnabled)
					{
						continue;
					}
					mb.m_started = true;
					System.Collections.IEnumerator routine = Messages.Call(mb, "Start") as System.Collections.IEnumerator;
					if (routine != null && mb.isActiveAndEnabled)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			if (Messages.Find(target.GetType(), method, -1) == null)
			{
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			s_invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.target.m_destroyed)
				{
					s_invokes.Remove(e);
					continue;
				}
				if (Time.time < e.due || !s_invokes.Contains(e))
				{
					continue;
				}
				if (e.repeat > 0f)
				{
					e.due += e.repeat;
				}
				else
				{
					s_invokes.Remove(e);
				}
				Messages.Call(e.target, e.method);
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			if (target.m_destroyQueued && delay <= 0f)
			{
				return;
			}
			target.m_destroyQueued = delay <= 0f;
			s_destroys.Add(new DestroyEntry { target = target, due = Time.time + delay });
		}

		static void ProcessDestroys()
		{
			foreach (DestroyEntry e in s_destroys.ToArray())
			{
				if (e.due <= Time.time || e.target.m_destroyQueued)
				{
					s_destroys.Remove(e);
					DestroyNow(e.target);
				}
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (target.m_destroyed)
			{
				return;
			}
			GameObject go = target as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component component = target as Component;
			if (component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				Lifecycle.Deactivate(component);
				SendDestroy(component);
				component.m_gameObject.m_components.Remove(component);
				return;
			}
			target.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> subtree = Lifecycle.Subtree(go);
			foreach (GameObject g in subtree)
			{
				if (g.activeInHierarchy)
				{
					foreach (Component c in g.m_components.ToArray())
					{
						Lifecycle.Deactivate(c);
					}
				}
			}
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					SendDestroy(c);
				}
			}
			foreach (GameObject g in subtree)
			{
				g.m_destroyed = true;
				s_gameObjects.Remove(g);
			}
			Transform parent = go.m_transform.m_parent;
			if (parent != null)
			{
				parent.m_children.Remove(go.m_transform);
			}
		}

		static void SendDestroy(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Coroutines.Stop(mb, r => true);
				CancelInvoke(mb, null);
				if (mb.m_awoken)
				{
					Messages.Call(mb, "OnDestroy");
				}
				s_behaviours.Remove(mb);
				s_pendingStarts.Remove(mb);
			}
			c.m_destroyed = true;
		}
	}
}
