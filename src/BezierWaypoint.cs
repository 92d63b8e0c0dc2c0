using UnityEngine;

/// <summary>
/// A point the curve of a BezierCurveManager passes through, with the control points that shape the
/// curve before it (left) and after it (right), and where those control points started out.
/// </summary>
public class BezierWaypoint : MonoBehaviour
{
	public BezierControlPoint LeftPoint;
	public BezierControlPoint RightPoint;
	public Transform leftPointOriginal;
	public Transform rightPointOriginal;

	void Awake()
	{
		// Control points not set in the scene are found among the waypoint's children by their side.
		foreach (BezierControlPoint point in GetComponentsInChildren<BezierControlPoint>(true))
		{
			if (LeftPoint == null && point.Side == BezierControlPointSide.Left)
			{
				LeftPoint = point;
			}
			else if (RightPoint == null && point.Side == BezierControlPointSide.Right)
			{
				RightPoint = point;
			}
		}
	}
}
