/*
 * Evaluates a path of quadratic Bezier curves laid through an array of points, with even indices
 * as on-curve anchors and odd indices as the control point between two anchors. One path parameter
 * t is wrapped into [0,1), split into equal slices with one slice per curve, and turned into a
 * point index and a local ratio. Position, velocity and a unit perpendicular are then read from
 * that curve. A curve that runs past the last point wraps to point 0. In the editor, gizmos draw
 * the curves plus a marker at DebugGetLinePoint.
 */
using UnityEngine;

public class BezierController : MonoBehaviour
{
    //This script allows us to create a list of points for our bezier path
    public RectTransform[] BezierPoints;
    public bool PointsLoop;
    public float DebugScale;
    public int DebugLineSegments;
    public float DebugGetLinePoint;
    public Color DebugColor;

    private struct SegmentDistance
    {
        public int Segment;
        public float Distance;
    }

    private void OnDrawGizmos()
    {
        //In Editor Debug the Bezier path, these are biproducts and are not called during a real game
        if (BezierPoints != null && BezierPoints.Length > 2)
        {
            for (int i = 0; i < BezierPoints.Length; i++)
            {
                // Even indices are anchors (red) and odd ones are controls (blue); each anchor
                // after the first draws the curve from the anchor two back, through the control
                // between them, to itself.
                if (i % 2 == 0)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(BezierPoints[i].position, DebugScale);
                    if (i > 1)
                    {
                        DebugDrawLine(BezierPoints[i - 2].position, BezierPoints[i].position, BezierPoints[i - 1].position);
                    }
                    else if (i == 0 && PointsLoop)
                    {
                        // With PointsLoop, index 0 also draws the curve from the second-to-last
                        // point, through the last point, back to point 0.
                        DebugDrawLine(BezierPoints[BezierPoints.Length - 2].position, BezierPoints[i].position, BezierPoints[BezierPoints.Length - 1].position);
                    }
                }
                else
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawSphere(BezierPoints[i].position, DebugScale);
                }
            }
            DebugDrawPosition();
            DebugDrawPositionOrientation();
        }
    }

    private void DebugDrawPosition()
    {
        Vector3 Array = GetPointOnLine(DebugGetLinePoint);
        Gizmos.color = Color.cyan;
        Gizmos.DrawCube(Array, Vector3.one * DebugScale);
    }

    private void DebugDrawPositionOrientation()
    {
        Vector3 Array = GetVelocityOnLine(DebugGetLinePoint);
        Gizmos.color = Color.cyan;
        // The cyan line is the raw velocity, so its length grows with curve speed; the yellow line
        // is unit length.
        Gizmos.DrawLine(GetPointOnLine(DebugGetLinePoint), GetPointOnLine(DebugGetLinePoint) + Array);
        Array = GetTangentOnLine(DebugGetLinePoint);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(GetPointOnLine(DebugGetLinePoint), GetPointOnLine(DebugGetLinePoint) + Array);
    }

    private void DebugDrawLine(Vector3 _p1, Vector3 _p2, Vector3 _control)
    {
        Gizmos.color = DebugColor;
        Vector3 LineStart = GetPoint(_p1, _control, _p2, 0);
        // Draws DebugLineSegments straight chords between samples at i/DebugLineSegments, each
        // starting where the previous one ended; zero or less draws nothing.
        for (int i = 1; i <= DebugLineSegments; i++)
        {
            Vector3 Array = GetPoint(_p1, _control, _p2, (float)i / DebugLineSegments);
            Gizmos.DrawLine(LineStart, Array);
            LineStart = Array;
        }
    }

    private Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // Outside values are pinned to the curve's ends. Example t = 0.5: weights 0.25, 0.5 and
        // 0.25, so the control point pulls twice as hard as either anchor.
        t = Mathf.Clamp01(t);
        float Inverse = 1 - t;
        return (Inverse * Inverse * p0) + (2f * Inverse * t * p1) + (t * t * p2);
    }

    private Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // Unlike GetPoint, t is not clamped here.
        return 2f * (1f - t) * (p1 - p0) + 2f * t * (p2 - p1);
    }

    private SegmentDistance SegmentDistanceForDistance(float t)
    {
        SegmentDistance Distance;
        // t = 1 wraps back to 0, the start of the path.
        float DistanceLeft = Mathf.Repeat(t, 1f);
        // Integer division gives one curve per pair of points. Example with 6 points: 3 curves,
        // and t = 0.5 gives SegmentTime 1.5, curve 1, point index 2 and local ratio 0.5.
        float SegmentDistance = 1f / (BezierPoints.Length / 2);
        float SegmentTime = DistanceLeft / SegmentDistance;
        int SegmentIndex = Mathf.FloorToInt(SegmentTime);
        float SegmentRatio = Mathf.Repeat(SegmentTime, 1f);
        SegmentIndex *= 2;

        Distance.Segment = SegmentIndex;
        Distance.Distance = SegmentRatio;
        return Distance;
    }

    public Vector3 GetTangentOnLine(float t)
    {
        Vector3 VelocityOnLine = GetVelocityOnLine(t);
        // Crossing with the Z axis turns a velocity in the XY plane into a perpendicular in that
        // plane; velocity (1,0,0) gives (0,-1,0).
        Vector3 Tangent = Vector3.Cross(VelocityOnLine, Vector3.forward);
        // A velocity along Z or of zero length gives a zero cross product, so the Y axis is tried
        // next.
        if (Tangent.magnitude == 0)
        {
            Tangent = Vector3.Cross(VelocityOnLine, Vector3.up);
        }
        return Tangent.normalized;
    }

    public Vector3 GetVelocityOnLine(float t)
    {
        SegmentDistance SegmentDistance = SegmentDistanceForDistance(t);

        Vector3 ThirdVector = Vector3.zero;
        // When the point count is even, the last curve's end index is one past the array, so point
        // 0 is used and the loop closes.
        if (SegmentDistance.Segment + 2 >= BezierPoints.Length)
        {
            ThirdVector = BezierPoints[0].position;
        }
        else
        {
            ThirdVector = BezierPoints[SegmentDistance.Segment + 2].position;
        }
        Vector3 Derivative = GetFirstDerivative(BezierPoints[SegmentDistance.Segment].position, BezierPoints[SegmentDistance.Segment + 1].position, ThirdVector, SegmentDistance.Distance);
        return Derivative;
    }

    public Vector3 GetPointOnLine(float t)
    {
        SegmentDistance SegmentDistance = SegmentDistanceForDistance(t);
        Vector3 ThirdVector = Vector3.zero;
        if (SegmentDistance.Segment + 2 >= BezierPoints.Length)
        {
            ThirdVector = BezierPoints[0].position;
        }
        else
        {
            ThirdVector = BezierPoints[SegmentDistance.Segment + 2].position;
        }
        Vector3 Derivative = GetPoint(BezierPoints[SegmentDistance.Segment].position, BezierPoints[SegmentDistance.Segment + 1].position, ThirdVector, SegmentDistance.Distance);
        return Derivative;
    }
}
