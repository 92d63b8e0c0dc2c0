/*
 * Keeps which side of a Bezier waypoint this control point belongs to and reads or writes its
 * position through the RectTransform's anchored position. In the editor it draws an icon at that
 * position when the grandparent's BezierCurveManager has DrawControlPoints enabled.
 */
using UnityEngine;
using Velrilix.Core;

public class BezierControlPoint : MonoBehaviour 
{
	public BezierControlPointSide side;
	
	public BezierControlPointSide Side {
		get {
			return side;
		}
	}
	
	public Vector3 CurrentPosition {
		// The Vector2 anchored position becomes a Vector3 with z set to 0. The setter converts
		// back to Vector2, so any z value given is dropped.
		get { return  (Vector3) gameObject.GetRectTransform().anchoredPosition; }
		set { gameObject.GetRectTransform().anchoredPosition = value; }
	}
	
	void OnDrawGizmos() {
		if (transform.parent.parent != null) {
			BezierCurveManager bm = transform.parent.parent.GetComponent(typeof(BezierCurveManager)) as BezierCurveManager;
			if (bm.DrawControlPoints) {
				Gizmos.DrawIcon (gameObject.GetRectTransform().anchoredPosition, "/Bezier/BezierControlPoint.png"); 
			}
		}
	}
	
	void OnDrawGizmosSelected() {
		if (transform.parent != null) {
			Component component = transform.parent.GetComponent(typeof( BezierWaypoint));
			if ((component != null) && (component is BezierWaypoint)) {
			}
		}
	}
}
