/*
 * Builds a Unity Mesh from quads written into arrays sized up front. The constructor allocates
 * four vertices and six indices per quad, each Add call fills the slot at quadIndex and advances
 * it, and BuildMesh hands the arrays to a new Mesh. Any slot never filled keeps zeroed indices, so
 * its triangles collapse onto vertex 0.
 */
using UnityEngine;

public class ProceduralMesh
{
    public ProceduralMesh(int numQuads, bool useColours = false)
    {
        // Sizes the arrays for the quad count. For example, 10 quads give 40 vertices and 60
        // triangle indices.
        verts   = new Vector3[numQuads*4];
        tris    = new int[numQuads*6];
        uvs     = new Vector2[numQuads*4];
        uv2s    = new Vector2[numQuads*4];
        normals = new Vector3[numQuads*4];

        if (useColours)
        {
            // Colours are allocated only on request. No Add method writes them, so callers fill
            // this public array themselves.
            colours = new Color32[numQuads*4];
        }

        quadIndex = 0;
    }

    public Mesh BuildMesh()
    {
        // Each call creates a new Mesh and replaces the mesh field. The arrays are read as they
        // stand at this moment.
        mesh = new Mesh
        {
            vertices = verts,
            triangles = tris,
            uv = uvs,
            uv2 = uv2s,
            normals = normals,
        };

        if( colours != null )
        {
            mesh.colors32 = colours;
        }

        return mesh;
    }

    public void AddQuad(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        int vertOffset = quadIndex*4;
        int triOffset = quadIndex*6;

        verts[vertOffset + 0] =  p1;
        verts[vertOffset + 1] =  p2;
        verts[vertOffset + 2] =  p3;
        verts[vertOffset + 3] =  p4;

        // Splits the quad into the triangles p1-p2-p3 and p3-p4-p1, so the corners must be passed
        // in order around the quad.
        tris[triOffset + 0] = vertOffset + 0;
        tris[triOffset + 1] = vertOffset + 1;
        tris[triOffset + 2] = vertOffset + 2;
        tris[triOffset + 3] = vertOffset + 2;
        tris[triOffset + 4] = vertOffset + 3;
        tris[triOffset + 5] = vertOffset + 0;

        // Maps the texture corners p1 to (0,0), p2 to (1,0), p3 to (1,1) and p4 to (0,1). This
        // method leaves uv2 untouched.
        uvs[vertOffset + 0] = Vector2.zero;
        uvs[vertOffset + 1] = Vector2.right;
        uvs[vertOffset + 2] = Vector2.one;
        uvs[vertOffset + 3] = Vector2.up;

        // Every vertex faces -Z.
        normals[vertOffset + 0] = normals[vertOffset + 1] = normals[vertOffset + 2] = normals[vertOffset +3] = -Vector3.forward;

        // No bounds check is made, so callers must add at most the number of quads given to the
        // constructor.
        ++quadIndex;
    }

    public void AddQuadUVOverride(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float LowUV, float HighUV)
    {
        int vertOffset = quadIndex*4;
        int triOffset = quadIndex*6;

        verts[vertOffset + 0] =  p1;
        verts[vertOffset + 1] =  p2;
        verts[vertOffset + 2] =  p3;
        verts[vertOffset + 3] =  p4;

        tris[triOffset + 0] = vertOffset + 0;
        tris[triOffset + 1] = vertOffset + 1;
        tris[triOffset + 2] = vertOffset + 2;
        tris[triOffset + 3] = vertOffset + 2;
        tris[triOffset + 4] = vertOffset + 3;
        tris[triOffset + 5] = vertOffset + 0;

        // Keeps u from 0 to 1 but limits v to the range LowUV to HighUV. For example, 0.25 and
        // 0.75 give p1 (0,0.25), p2 (1,0.25), p3 (1,0.75) and p4 (0,0.75).
        uvs[vertOffset + 0] = Vector2.up * LowUV;
        uvs[vertOffset + 1] = Vector2.right + Vector2.up * LowUV;
        uvs[vertOffset + 2] = Vector2.right + Vector2.up * HighUV;
        uvs[vertOffset + 3] = Vector2.up * HighUV;

        // Copies the corner values back from uvs, so uv2 ends up equal to uv for this quad.
        uv2s[vertOffset + 0].x = uv2s[vertOffset + 3].x = uvs[vertOffset + 3].x;
        uv2s[vertOffset + 1].x = uv2s[vertOffset + 2].x = uvs[vertOffset + 2].x;

        uv2s[vertOffset + 0].y = uv2s[vertOffset + 1].y = uvs[vertOffset + 1].y;
        uv2s[vertOffset + 2].y = uv2s[vertOffset + 3].y = uvs[vertOffset + 2].y;

        normals[vertOffset + 0] = normals[vertOffset + 1] = normals[vertOffset + 2] = normals[vertOffset +3] = -Vector3.forward;

        ++quadIndex;
    }

    public Mesh mesh;
    /// <summary>
    /// Counts the quads written so far, which is also the next slot to fill.
    /// </summary>
    public int quadIndex;
    
    public Vector3[] verts;
    public int[] tris;
    public Vector2[] uvs;
    public Vector2[] uv2s;
    public Vector3[] normals;
    public Color32[] colours;
}
