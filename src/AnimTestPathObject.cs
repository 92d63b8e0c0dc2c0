/*
 * Draws editor gizmos for the path made by the TestPath objects' world positions. Bezier mode
 * samples VelrilixAnimTraversal.BezierVector, and any other mode samples LinearVector. With
 * DrawBuilder set, it also shows how the curve point is built from the first three points at the
 * scrubbed value subLineTrack.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using System.Collections.Generic;
using System.Linq;

public class AnimTestPathObject : MonoBehaviour
{

	public List<GameObject> TestPath = new List<GameObject>();
	public float LineDensity = 30;
	public bool DrawBezier = true;
	private List<Vector3> PathConverted = new List<Vector3>();
	public float subLineTrack = 0;
	public bool DrawBuilder = false;

	public VelrilixAnimTraversalType traversalType;
	void OnDrawGizmos()
	{
		// At least three entries are needed, because the builder section below indexes TestPath[0]
		// to TestPath[2] directly.
		if(TestPath.Count > 2)
		{
			PathConverted.Clear();
			for(int i = 0; i < TestPath.Count; i++)
			{
				if(TestPath[i] != null)
				   PathConverted.Add(TestPath[i].transform.position);
			}
			Gizmos.color = Color.magenta;
			if(traversalType == VelrilixAnimTraversalType.Bezier)
			{
				if(DrawBezier)
				{
					if(DrawBuilder)
					{
						Gizmos.color = Color.white;
					}
					// Each step draws one segment from i/LineDensity to (i+1)/LineDensity. For
					// example, a density of 30 gives 30 segments covering t from 0 to 1.
					for(float i = 0; i < LineDensity; i += 1)
					{
						Gizmos.DrawLine(VelrilixAnimTraversal.BezierVector(PathConverted.ToArray(), i / LineDensity), VelrilixAnimTraversal.BezierVector(PathConverted.ToArray(), ( i + 1 ) / LineDensity));
					}
				}
				if(DrawBuilder)
				{
					Gizmos.color = Color.yellow;
					Gizmos.DrawLine(TestPath[0].transform.position, TestPath[1].transform.position);
					Gizmos.DrawLine(TestPath[1].transform.position, TestPath[2].transform.position);

					Gizmos.color = Color.cyan;
					// Clamped so the lerps below stay between the points rather than extrapolating
					// past them.
					subLineTrack = Mathf.Clamp01(subLineTrack);
					// Lerps along the first leg and the second leg by the same amount, then lerps
					// between those two results. The white sphere marks that final point, and the
					// magenta line joins the two intermediate points.
					Vector3 lerp1 = Vector3.Lerp(TestPath[0].transform.position, TestPath[1].transform.position, subLineTrack);
					Vector3 lerp2 = Vector3.Lerp(TestPath[1].transform.position, TestPath[2].transform.position, subLineTrack);
					Gizmos.DrawSphere(lerp1, 20);
					Gizmos.DrawSphere(lerp2, 20);
					Gizmos.color = Color.white;
					Gizmos.DrawSphere(Vector3.Lerp(lerp1, lerp2, subLineTrack), 20);

					Gizmos.color = Color.magenta;
					Gizmos.DrawLine(lerp1, lerp2);
				}
			}
			else
			{
				// Starting at 1 makes the last segment end exactly at i/LineDensity = 1.
				for(int i = 1; i <= LineDensity; i++)
				{
					Gizmos.DrawLine(VelrilixAnimTraversal.LinearVector(PathConverted.ToArray(), ( i - 1 ) / LineDensity), VelrilixAnimTraversal.LinearVector(PathConverted.ToArray(), ( i ) / LineDensity));
				}
			}
		}
	}
}
