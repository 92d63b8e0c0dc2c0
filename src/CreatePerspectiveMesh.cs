/*
 * Builds a canvas mesh strip between two Bezier curves. Both curves are sampled at evenly spaced
 * steps remapped through DensityGraph, and the samples are converted to local space. One quad is
 * added between each consecutive pair of samples, and the finished mesh and material go to the
 * CanvasRenderer cached in Awake. A context menu entry runs it with the two assigned curves.
 */
using UnityEngine;

public class CreatePerspectiveMesh : MonoBehaviour {

	public Material MapLineMaterial;
	public int MeshSegments = 30;
	public AnimationCurve DensityGraph;
	CanvasRenderer canvas;
	
	public BezierController _lineLeft;
	public BezierController _lineRight;
	void Awake()
	{
		canvas = GetComponent<CanvasRenderer>();
	}
	
	ProceduralMesh procMesh;
	[ContextMenu("GO")]
	private void MakeMesh() {
		generateMesh(_lineLeft, _lineRight);
	}

	float LastDistance = 0f;
	public void generateMesh(BezierController leftBezier, BezierController rightBezier) {
		procMesh = new ProceduralMesh(MeshSegments, false);
		// Samples fall at i / MeshSegments, and the loop stops at i = MeshSegments - 1. With the
		// default of 30, the last sample is at 29/30 before remapping, giving 29 quads.
		float intervalSize = 1f / MeshSegments;
		
		Vector3 rightV3o = transform.InverseTransformPoint(rightBezier.GetPointOnLine(DensityGraph.Evaluate(0)));
		Vector3 leftV3o = transform.InverseTransformPoint(leftBezier.GetPointOnLine(DensityGraph.Evaluate(0)));
		LastDistance = 0f;
		Vector3 leftV3, rightV3;
		for (int i = 1; i < MeshSegments; i++) {
			leftV3 = transform.InverseTransformPoint(leftBezier.GetPointOnLine(DensityGraph.Evaluate(intervalSize * i)));
			rightV3 = transform.InverseTransformPoint(rightBezier.GetPointOnLine(DensityGraph.Evaluate(intervalSize * i)));
			BuildQuadForCanvas (rightV3o,leftV3o,leftV3,rightV3, DensityGraph.Evaluate(intervalSize * i) );
			// Carries this sample's curve value forward as the starting texture coordinate of the
			// next quad, so texture runs along the DensityGraph values.
			LastDistance = DensityGraph.Evaluate(intervalSize * i);
		}
		canvas.SetMaterial (MapLineMaterial, null);
		canvas.SetMesh(procMesh.BuildMesh());
	}

	void BuildQuadForCanvas( Vector3 lastLeftPosition, Vector3 lastRightPosition, Vector3 thisLeftPosition, Vector3 thisRightPosition, float _distance) {
		// function for canvas mesh.
		Vector3 lastVertLeft,lastVertRight;
		// Each quad adds four vertices, so the previous quad's final two vertices sit just below
		// this index.
		int vertIndex = procMesh.quadIndex*4;

		// The first quad starts from the initial sample pair; each later quad reuses the previous
		// quad's last two vertices, so neighbouring quads share an edge.
		if (procMesh.quadIndex == 0) {
			lastVertLeft = lastRightPosition;
			lastVertRight = lastLeftPosition;
		}
		else {
			lastVertLeft = procMesh.verts[vertIndex - 1];
			lastVertRight = procMesh.verts[vertIndex - 2];
		}
		Vector3 thisVertLeft = thisRightPosition;
		Vector3 thisVertRight = thisLeftPosition;
		Debug.Log( LastDistance + " " + _distance );
		procMesh.AddQuadUVOverride(lastVertLeft,lastVertRight, thisVertLeft, thisVertRight, LastDistance, _distance );
	}

}
