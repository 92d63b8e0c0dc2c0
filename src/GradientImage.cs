using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours a graphic with a four-corner gradient: each vertex takes the corner colours blended
/// by where it sits in the graphic.
/// </summary>
public class GradientImage : BaseMeshEffect
{
	public Color32 TopLeft = Color.white;
	public Color32 TopRight = Color.white;
	public Color32 BottomLeft = Color.white;
	public Color32 BottomRight = Color.white;

	/// <summary>
	/// Rebuilds the graphic's mesh with the current corner colours.
	/// </summary>
	public void UpdateGradient()
	{
		if (graphic != null)
		{
			graphic.SetVerticesDirty();
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || vh.currentVertCount == 0)
		{
			return;
		}

		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);
		Vector2 min = verts[0].position;
		Vector2 max = verts[0].position;
		foreach (UIVertex vertex in verts)
		{
			min = Vector2.Min(min, vertex.position);
			max = Vector2.Max(max, vertex.position);
		}

		for (int i = 0; i < verts.Count; i++)
		{
			UIVertex vertex = verts[i];
			float x = (max.x > min.x) ? (vertex.position.x - min.x) / (max.x - min.x) : 0f;
			float y = (max.y > min.y) ? (vertex.position.y - min.y) / (max.y - min.y) : 0f;
			Color bottom = Color.Lerp(BottomLeft, BottomRight, x);
			Color top = Color.Lerp(TopLeft, TopRight, x);
			vertex.color = Color.Lerp(bottom, top, y);
			verts[i] = vertex;
		}
		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
}
