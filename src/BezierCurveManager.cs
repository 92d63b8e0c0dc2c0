using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path of cubic Bezier segments through its child waypoints, travelled in SecondsForFullLoop:
/// each segment runs from a waypoint through its right control point and the next waypoint's left
/// control point to that next waypoint, and takes an equal share of the time. Positions are in this
/// object's local space.
/// </summary>
public class BezierCurveManager : MonoBehaviour
{
	public float SecondsForFullLoop = 1f;
	public bool DrawControlPoints;
	public List<BezierWaypoint> waypoints = new List<BezierWaypoint>();

	void Awake()
	{
		if (waypoints.Count == 0)
		{
			waypoints.AddRange(GetComponentsInChildren<BezierWaypoint>(true));
		}
	}

	public BezierWaypoint GetWaypoint(int index)
	{
		return waypoints[index];
	}

	/// <summary>
	/// Time wraps at SecondsForFullLoop, so the full loop time itself is the start of the path.
	/// </summary>
	public Vector3 GetPositionAtTime(float time)
	{
		int segments = waypoints.Count - 1;
		if (segments < 1)
		{
			return segments == 0 ? LocalPosition(waypoints[0].transform) : Vector3.zero;
		}

		float progress = Mathf.Repeat(time, SecondsForFullLoop) / SecondsForFullLoop * segments;
		int segment = Mathf.Min((int)progress, segments - 1);
		float t = progress - segment;

		BezierWaypoint from = waypoints[segment];
		BezierWaypoint to = waypoints[segment + 1];
		Vector3 p0 = LocalPosition(from.transform);
		Vector3 p1 = from.RightPoint != null ? LocalPosition(from.RightPoint.transform) : p0;
		Vector3 p3 = LocalPosition(to.transform);
		Vector3 p2 = to.LeftPoint != null ? LocalPosition(to.LeftPoint.transform) : p3;

		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}

	private Vector3 LocalPosition(Transform point)
	{
		return transform.InverseTransformPoint(point.position);
	}
}
