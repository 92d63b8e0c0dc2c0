// Stands in for the Unity engine: Resources, reading files under <AppContext.BaseDirectory>/Resources/.
// Text files (.json/.txt/.bytes/...) load as TextAsset; art (Sprite, Texture2D, AudioClip, Material, Font) is a
// blank placeholder; prefabs are not written, so a GameObject path loads nothing (null).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		internal static void ClearCache()
		{
			s_loaded.Clear();
		}

		// The file for a Resources path (no extension), or null.
		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string name = Path.GetFileName(full);
			foreach (string file in Directory.GetFiles(dir))
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
				{
					return file;
				}
			}
			return null;
		}

		static bool IsText(string file)
		{
			return Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object loaded;
			if (s_loaded.TryGetValue(key, out loaded) && loaded != null)
			{
				return loaded;
			}
			loaded = LoadNew(path, systemTypeInstance);
			if (loaded != null)
			{
				loaded.name = Path.GetFileName(path);
				s_loaded[key] = loaded;
			}
			return loaded;
		}

		static Object LoadNew(string path, Type type)
		{
			string file = FindFile(path);
			if (file != null && IsText(file) && type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new TextAsset(File.ReadAllBytes(file));
			}
			// Any Sprite, Texture, Texture2D, AudioClip, Material or Font request gets a fresh
			// blank object even when no file exists at the path, unlike Unity, which returns null
			// for a missing asset.
			if (type == typeof(Sprite))
			{
				return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			}
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				return new Texture2D(1, 1);
			}
			if (type == typeof(AudioClip))
			{
				return new AudioClip();
			}
			if (type == typeof(Material))
			{
				return new Material((Shader)null);
			}
			if (type == typeof(Font))
			{
				return new Font();
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_loaded.Clear();
			return AsyncOperation.Completed();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(s_loaded))
			{
				if (entry.Value == (object)assetToUnload)
				{
					s_loaded.Remove(entry.Key);
				}
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		internal float m_progress;

		public event Action<AsyncOperation> completed;

		public bool isDone
		{
			get { return m_isDone; }
		}

		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_isDone = true;
			m_progress = 1f;
			Action<AsyncOperation> handler = completed;
			if (handler != null)
			{
				handler(this);
			}
		}

		internal static AsyncOperation Completed()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
