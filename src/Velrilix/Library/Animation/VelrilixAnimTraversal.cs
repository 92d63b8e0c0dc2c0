using UnityEngine;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// Points along a path at normalized time t (0 = first point, 1 = last point).
	/// </summary>
	public static class VelrilixAnimTraversal
	{
		/// <summary>
		/// Straight lines between the points, each segment taking an equal share of t.
		/// </summary>
		public static Vector3 LinearVector(Vector3[] points, float t)
		{
			if (points.Length == 1)
			{
				return points[0];
			}
			float scaled = Mathf.Clamp01(t) * (points.Length - 1);
			int index = Mathf.Min((int)scaled, points.Length - 2);
			return Vector3.LerpUnclamped(points[index], points[index + 1], scaled - index);
		}

		/// <summary>
		/// The Bezier curve with the points as control points (De Casteljau).
		/// </summary>
		public static Vector3 BezierVector(Vector3[] points, float t)
		{
			Vector3[] work = (Vector3[])points.Clone();
			for (int count = work.Length - 1; count > 0; count--)
			{
				for (int i = 0; i < count; i++)
				{
					work[i] = Vector3.LerpUnclamped(work[i], work[i + 1], t);
				}
			}
			return work[0];
		}
	}
}
