// Stands in for the Unity engine: UnityEngine.UI mesh effects (BaseMeshEffect, Shadow, Outline) and the
// VertexHelper they work on. Nothing is drawn, so no mesh is built for them; given one, they change it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<UIVertex> m_Stream = new List<UIVertex>();

		public int currentVertCount
		{
			get { return m_Stream.Count; }
		}

		public void Clear()
		{
			m_Stream.Clear();
		}

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			stream.AddRange(m_Stream);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			m_Stream.AddRange(verts);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic
		{
			get { return GetComponent<Graphic>(); }
		}

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField]
		Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField]
		Vector2 m_EffectDistance = new Vector2(1f, -1f);

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = value; }
		}

		// Copies of the glyph vertices, moved by the offset and coloured, drawn under the originals.
		protected void ApplyShadow(List<UIVertex> verts, List<UIVertex> output, Vector2 offset)
		{
			foreach (UIVertex vertex in verts)
			{
				UIVertex copy = vertex;
				copy.position = copy.position + (Vector3)offset;
				copy.color = m_EffectColor;
				output.Add(copy);
			}
		}

		protected virtual Vector2[] Offsets()
		{
			return new Vector2[] { m_EffectDistance };
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			List<UIVertex> output = new List<UIVertex>();
			foreach (Vector2 offset in Offsets())
			{
				ApplyShadow(verts, output, offset);
			}
			output.AddRange(verts);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}

	public class Outline : Shadow
	{
		protected override Vector2[] Offsets()
		{
			Vector2 d = effectDistance;
			return new Vector2[] { d, new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), -d };
		}
	}
}
