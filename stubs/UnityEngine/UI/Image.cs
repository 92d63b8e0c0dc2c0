// Stands in for the Unity engine: UnityEngine.UI.Image. It holds its sprite, type and fill; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public enum OriginHorizontal
		{
			Left,
			Right
		}

		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		Type m_Type = Type.Simple;
		[SerializeField]
		bool m_PreserveAspect;
		[SerializeField]
		float m_FillAmount = 1f;
		[SerializeField]
		int m_FillOrigin;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite != value)
				{
					m_Sprite = value;
					SetAllDirty();
				}
			}
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public int fillOrigin
		{
			get { return m_FillOrigin; }
			set { m_FillOrigin = value; }
		}

		public override Texture mainTexture
		{
			get { return m_Sprite == null ? null : m_Sprite.texture; }
		}

		// The sprite's size in pixels, as the layout would ask for it; 0 without a sprite.
		public virtual float preferredWidth
		{
			get { return m_Sprite == null ? 0f : m_Sprite.rect.width; }
		}

		public virtual float preferredHeight
		{
			get { return m_Sprite == null ? 0f : m_Sprite.rect.height; }
		}

		public void SetNativeSize()
		{
			if (m_Sprite == null)
			{
				return;
			}
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
		}
	}
}
