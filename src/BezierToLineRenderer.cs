/*
 * Copies the Bezier path into a LineRenderer as Resolution + 1 evenly spaced world-space samples.
 */
using UnityEngine;

public class BezierToLineRenderer : MonoBehaviour
{
    //This generates a linerenderer along our bezier path between our points
    public int Resolution;
    public float LineWidth;
    LineRenderer Line;

    void Awake()
    {
        Line = GetComponent<LineRenderer>();
    }

    public void GenerateLine(BezierController _bezier)
    {
        Line.SetVertexCount(Resolution + 1);
        Line.useWorldSpace = true;
        Line.SetWidth(LineWidth, LineWidth);
        // The last sample is at t = 1, which the path wraps back to its start, so the line ends
        // where it began.
        for (int i = 0; i <= Resolution; i++)
        {
            Debug.Log(((float)1 / Resolution) * i);
            Line.SetPosition(i, _bezier.GetPointOnLine(((float)1 / Resolution)*i));
        }

    }
}
