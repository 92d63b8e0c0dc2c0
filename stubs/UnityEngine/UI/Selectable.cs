// Stands in for the Unity engine: UnityEngine.UI.Selectable, the base of the UI controls. It holds whether it
// is interactable and the graphic and sprites it would show; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;
		[SerializeField]
		Graphic m_TargetGraphic;
		[SerializeField]
		SpriteState m_SpriteState;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set { m_SpriteState = value; }
		}

		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null)
			{
				m_TargetGraphic = GetComponent<Graphic>();
			}
		}

		// Interactable unless turned off here or by a CanvasGroup above it, as in Unity.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}
	}
}
