// Stands in for the Unity engine: built-in components. They hold their values (Animator parameters and
// states, AudioSource clip and play state, particle counts, ...); nothing is animated, heard or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPath;
		internal int m_Name;
		internal float m_Length;

		public int fullPathHash { get { return m_FullPath; } }
		public float length { get { return m_Length; } }

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_FullPath || hash == m_Name;
		}
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
		{
		}
	}

	// Holds its parameters and the state last played; with no animator controller asset there are no
	// clips and no state machine behaviours.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
		readonly HashSet<int> m_triggers = new HashSet<int>();
		int m_stateHash;

		public float speed { get; set; } = 1f;

		public bool isInitialized
		{
			get { return m_gameObject != null && m_gameObject.activeInHierarchy; }
		}

		// Unity hashes names to ints; any stable hash serves (FNV-1a).
		public static int StringToHash(string name)
		{
			unchecked
			{
				// These values differ from Unity's own hashes, so ids taken from a Unity build do
				// not match; only ids made by this method agree with the names passed to the
				// string overloads.
				uint hash = 2166136261;
				foreach (char c in name)
				{
					hash = (hash ^ c) * 16777619;
				}
				return (int)hash;
			}
		}

		T Get<T>(int id, T fallback)
		{
			object value;
			return m_parameters.TryGetValue(id, out value) && value is T ? (T)value : fallback;
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return Get(id, false); }
		public void SetFloat(int id, float value) { m_parameters[id] = value; }
		public float GetFloat(int id) { return Get(id, 0f); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		/// <summary>
		/// Triggers stay in their own set until ResetTrigger, and GetBool does not see them; in
		/// Unity a transition that fires consumes the trigger.
		/// </summary>
		public void SetTrigger(int id) { m_triggers.Add(id); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { m_triggers.Remove(id); }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_stateHash = stateNameHash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// The layer is ignored and length stays 0; both hashes hold the one Play stored, so
			// IsName matches only the exact string that was played, not both the short name and
			// the "Layer.State" path as in Unity.
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_FullPath = m_stateHash;
			info.m_Name = m_stateHash;
			return info;
		}

		public bool IsInTransition(int layerIndex)
		{
			// No state machine runs, so no transition is ever under way.
			return false;
		}

		public string GetLayerName(int layerIndex)
		{
			return layerIndex == 0 ? "Base Layer" : null;
		}

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			// Always null; Unity returns the matching behaviour from the animator controller.
			return null;
		}

		public void StopPlayback()
		{
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }

		public bool Play()
		{
			// True whenever a clip is set; nothing plays.
			return clip != null;
		}
	}

	public class AnimationClip : Object
	{
	}

	// Holds its clip and play state; a playing clip ends after its length (0 for placeholder clips) unless looping.
	public class AudioSource : Behaviour
	{
		float m_playEnd = -1f;
		bool m_playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return m_playing && (loop || Time.time < m_playEnd); }
		}

		public void Play()
		{
			m_playing = clip != null;
			m_playEnd = Time.time + (clip == null ? 0f : clip.length);
		}

		public void Stop()
		{
			m_playing = false;
		}
	}

	// A camera looking down +z at the screen: world x/y map to screen pixels with the screen centre at the
	// camera's position (orthographic, size = half the screen height in world units).
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get
			{
				GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
				Camera camera = tagged == null ? null : tagged.GetComponent<Camera>();
				// Falls back to the first enabled camera when none is tagged MainCamera; Unity
				// returns null in that case.
				return camera != null ? camera : current;
			}
		}

		public static Camera current
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					if (((Camera)o).enabled)
					{
						return (Camera)o;
					}
				}
				return null;
			}
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		float PixelsPerUnit
		{
			get { return Screen.height / (2f * orthographicSize); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + c.x, (position.y - Screen.height / 2f) / PixelsPerUnit + c.y, c.z + position.z);
		}
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;

		public bool isRootCanvas
		{
			get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
		}

		// Layout is not computed here: nothing to bring up to date.
		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	// Holds what the UI sets on it for drawing.
	public sealed class CanvasRenderer : Component
	{
		Color m_color = Color.white;
		Material m_material;
		Texture m_texture;
		Mesh m_mesh;

		public void SetColor(Color color) { m_color = color; }
		public void SetMaterial(Material material, Texture texture) { m_material = material; m_texture = texture; }
		public void SetTexture(Texture texture) { m_texture = texture; }
		public void SetMesh(Mesh mesh) { m_mesh = mesh; }
	}

	public class Renderer : Component
	{
		Material m_material;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (m_material == null)
				{
					m_material = new Material((Shader)null);
				}
				return m_material;
			}
			set { m_material = value; }
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds local = sprite.bounds;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, scale));
			}
		}
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];

		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int positionCount
		{
			get { return m_positions.Length; }
			set { Array.Resize(ref m_positions, value); }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public Font font { get; set; }
	}

	public class Collider2D : Behaviour
	{
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	// Holds the particles it emits; with no simulation they live until SetParticles replaces them.
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public float size { get; set; }
			public Color32 color { get; set; }
			public Color32 startColor { get; set; }
		}

		List<Particle> m_particles = new List<Particle>();

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;

		public void Emit(int count)
		{
			for (int i = 0; i < count && m_particles.Count < maxParticles; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.startSize = startSize;
				p.size = startSize;
				p.startLifetime = startLifetime;
				p.remainingLifetime = startLifetime;
				p.lifetime = startLifetime;
				p.color = startColor;
				p.startColor = startColor;
				m_particles.Add(p);
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_particles.Count);
			m_particles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new List<Particle>(particles);
			m_particles.RemoveRange(size, m_particles.Count - size);
		}
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	// Editor-only drawing aids: the colour is held, nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawIcon(Vector3 center, string name)
		{
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = cam == null ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			worldPoint.z = rect.position.z;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world;
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
