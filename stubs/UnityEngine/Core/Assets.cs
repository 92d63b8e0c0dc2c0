// Stands in for the Unity engine: assets. Text assets hold their text; art (textures, sprites, sounds,
// materials, fonts, meshes) holds only its plain values: nothing is decoded, played or drawn.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text
		{
			get
			{
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public virtual int width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual int height
		{
			get { return m_height; }
			set { m_height = value; }
		}
	}

	// Holds its pixels in memory; image files are not decoded (LoadImage leaves a blank 8x8 texture, as Unity
	// does for data it cannot read).
	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
			this.format = format;
		}

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public bool Resize(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_pixels = new Color[width * height];
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_width - 1);
			y = Mathf.Clamp(y, 0, m_height - 1);
			return m_pixels[y * m_width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height)
			{
				m_pixels[y * m_width + x] = color;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])m_pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
		}

		// Pixels live in memory only: nothing to upload.
		public void Apply()
		{
		}

		public bool LoadImage(byte[] data)
		{
			Resize(8, 8);
			// Reports success for any non-empty data without decoding it, while Unity returns
			// false for bytes that are not a PNG or JPG image.
			return data != null && data.Length > 0;
		}
	}

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1
	}

	public sealed class Sprite : Object
	{
		Texture2D m_texture;
		Rect m_rect;
		Vector2 m_pivot;
		float m_pixelsPerUnit;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite sprite = new Sprite();
			sprite.m_texture = texture;
			sprite.m_rect = rect;
			sprite.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.m_pixelsPerUnit = pixelsPerUnit;
			return sprite;
		}

		public Texture2D texture
		{
			get { return m_texture; }
		}

		public Rect rect
		{
			get { return m_rect; }
		}

		public Bounds bounds
		{
			get
			{
				Vector2 size = m_rect.size / m_pixelsPerUnit;
				Vector2 center = (m_rect.size * 0.5f - m_pivot) / m_pixelsPerUnit;
				return new Bounds(center, size);
			}
		}
	}

	public sealed class AudioClip : Object
	{
		public float length
		{
			// Always 0, so a non-looping AudioSource stops counting as playing at once; Unity
			// gives the clip's duration in seconds.
			get { return 0f; }
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Returns a new shader for any name, where Unity returns null for a shader it cannot
			// find.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	// Holds the values set on it.
	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			m_values = new Dictionary<string, object>(source.m_values);
			name = source.name;
		}

		public Shader shader { get; set; }

		internal override Object CloneAsset()
		{
			return new Material(this);
		}

		T Get<T>(string name, T fallback)
		{
			object value;
			return m_values.TryGetValue(name, out value) && value is T ? (T)value : fallback;
		}

		public void SetFloat(string name, float value) { m_values[name] = value; }
		public void SetColor(string name, Color value) { m_values[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture value) { m_values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public sealed class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public int fontSize
		{
			get { return 16; }
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public struct Hash128 : IEquatable<Hash128>
	{
		readonly ulong m_u64_0;
		readonly ulong m_u64_1;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
		{
			m_u64_0 = ((ulong)u32_1 << 32) | u32_0;
			m_u64_1 = ((ulong)u32_3 << 32) | u32_2;
		}

		public bool Equals(Hash128 other) { return m_u64_0 == other.m_u64_0 && m_u64_1 == other.m_u64_1; }
		public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
		public override int GetHashCode() { return m_u64_0.GetHashCode() ^ m_u64_1.GetHashCode(); }

		public override string ToString()
		{
			return ((uint)m_u64_0).ToString("x8") + ((uint)(m_u64_0 >> 32)).ToString("x8") + ((uint)m_u64_1).ToString("x8") + ((uint)(m_u64_1 >> 32)).ToString("x8");
		}
	}

	// Asset bundles hold the assets they were built with; none are built here, so a bundle holds nothing.
	public sealed class AssetBundle : Object
	{
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			return binary == null || binary.Length == 0 ? null : new AssetBundle();
		}

		public Object LoadAsset(string name, Type type)
		{
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return null;
		}

		public Object[] LoadAllAssets()
		{
			return new Object[0];
		}

		public Object[] LoadAllAssets(Type type)
		{
			return new Object[0];
		}

		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_destroyed = true;
		}
	}

	public sealed class AssetBundleManifest : Object
	{
		readonly Dictionary<string, Hash128> m_hashes = new Dictionary<string, Hash128>();

		public string[] GetAllAssetBundles()
		{
			// m_hashes is never filled, so this is always empty and GetAssetBundleHash always
			// gives the default hash; Unity lists the bundles the manifest was built with.
			return new List<string>(m_hashes.Keys).ToArray();
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Hash128 hash;
			return m_hashes.TryGetValue(assetBundleName, out hash) ? hash : default(Hash128);
		}
	}

	// The download cache of asset bundles: WWW.LoadFromCacheOrDownload records what it fetched.
	public static class Caching
	{
		static readonly HashSet<string> s_cached = new HashSet<string>();

		internal static void Add(string url, string version)
		{
			lock (s_cached)
			{
				s_cached.Add(url + "#" + version);
			}
		}

		public static bool IsVersionCached(string url, int version)
		{
			return s_cached.Contains(url + "#" + version);
		}
	}

	public enum CursorMode
	{
		Auto = 0,
		ForceSoftware = 1
	}

	public static class Cursor
	{
		public static Texture2D texture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
		}
	}
}
