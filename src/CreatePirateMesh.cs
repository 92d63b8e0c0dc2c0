/*
 * Builds a flat strip mesh for a UI canvas renderer along a Bezier path. Positions are sampled at
 * MeshSegments + 1 even steps and moved into this object's local space. Each position is widened
 * by LineThickness along the path's unit perpendicular, and pairs of positions form quads. Every
 * generateMesh call starts a new procedural mesh, so each call replaces the strip instead of
 * extending it.
 */
using UnityEngine;
using Velrilix;

public class CreatePirateMesh : MonoBehaviour
{
    public float LineThickness;
    public int MeshSegments = 30;
    public Material MapLineMaterial;

    // Need this to re-draw meshes, so cache it.
    CanvasRenderer canvas;
    ProceduralMesh procMesh;

    void Awake()
    {
        canvas = GetComponent<CanvasRenderer>();
    }

    public void generateMesh(BezierController mBezier)
    {
        procMesh = new ProceduralMesh(MeshSegments);

        float prct = 1f / MeshSegments;

        Vector3 LastPosition = transform.InverseTransformPoint(mBezier.GetPointOnLine(0));
        Vector3 ThisPosition;
        Vector3 LastTangent = mBezier.GetTangentOnLine(0);
        Vector3 ThisTangent;
        // Starts at step 1 because the path's start is read before the loop.
        for (int i = 1; i < MeshSegments + 1; i++)
        {
            ThisPosition = transform.InverseTransformPoint(mBezier.GetPointOnLine(prct * i));
            ThisTangent = mBezier.GetTangentOnLine(prct * i);
            BuildQuadForCanvas(LastPosition, LastTangent, ThisPosition, ThisTangent);
        }
        canvas.SetMaterial(MapLineMaterial, null);
        canvas.SetMesh(procMesh.BuildMesh());
    }

    void BuildQuadForCanvas(Vector3 lastPosition, Vector3 lastTangent, Vector3 thisPosition, Vector3 thisTangent)
    {
        Vector3 vertIndex1, vertIndex0;
        int quadCount = procMesh.quadIndex * 4;
        // The first quad builds its start edge from lastPosition. Later quads reuse the last two
        // stored vertices, four per quad, so each quad begins on the previous quad's end edge.
        if(procMesh.quadIndex == 0) 
        {
            vertIndex0 = lastPosition - LineThickness * lastTangent;
            vertIndex1 = lastPosition + LineThickness * lastTangent;
        }
        else
        {
            vertIndex0 = procMesh.verts[quadCount-1];
            vertIndex1 = procMesh.verts[quadCount-2];
        }

        Vector3 point2 = thisPosition + LineThickness * thisTangent;
        Vector3 point3 = thisPosition - LineThickness * thisTangent;

        procMesh.AddQuad(vertIndex0,vertIndex1,point2,point3);
    }
}
