using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Velrilix.Framework.Casual.Goals
{
	/// <summary>
	/// Tints a graphic from a bottom colour to a top colour (a goal node's silhouette while it is
	/// enabled).
	/// </summary>
	public class GradientEffect : BaseMeshEffect
	{
		public Color32 top = Color.black;
		public Color32 bottom = Color.black;

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive() || vh.currentVertCount == 0)
			{
				return;
			}

			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			float minY = verts[0].position.y;
			float maxY = verts[0].position.y;
			foreach (UIVertex vertex in verts)
			{
				minY = Mathf.Min(minY, vertex.position.y);
				maxY = Mathf.Max(maxY, vertex.position.y);
			}

			for (int i = 0; i < verts.Count; i++)
			{
				UIVertex vertex = verts[i];
				float y = (maxY > minY) ? (vertex.position.y - minY) / (maxY - minY) : 0f;
				vertex.color = Color32.Lerp(bottom, top, y);
				verts[i] = vertex;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
