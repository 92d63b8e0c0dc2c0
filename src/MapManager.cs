/*
 * Generates a map from a seed. One seeded random generator is used, in a fixed order, by the
 * border mesh, the two point-of-interest controllers and the treasure path, so the same seed gives
 * the same map. For the border, each Bezier point is pulled toward the path object's center and
 * the displaced path is meshed. The points are then put back, so the Bezier path itself is left
 * unchanged.
 */
using UnityEngine;
using System;

public class MapManager : MonoBehaviour
{
    public BezierController Bezier;
    public CreatePirateMesh Line;
    public POIController POIController;
    public POIController WaveController;
    public PiratesPathController PathController;

    float MaxDisplacement = 0.2f;
    System.Random MapGenRandom;
    Vector3[] oldpositions;

    public void CreateMap(int seedNumber)
    {
        MapGenRandom = new System.Random(seedNumber);
        oldpositions = new Vector3[Bezier.BezierPoints.Length];
        // Call order matters: the border takes one random number per Bezier point first, so
        // changing the point count shifts every later result.
        RandomMapBorders();
        POIController.SetPOIs(MapGenRandom);
        WaveController.SetPOIs(MapGenRandom);
        PathController.GenerateTreasureLine(MapGenRandom);
    }

    public void ShowMapPath()
    {
        PathController.RenderPath();

    }

    public Vector3 GetMapPathEndPoint()
    {
        return PathController.GetFinalPosition();
    }


    private void RandomMapBorders()
    {
        Vector2 Center = (Vector2)Bezier.gameObject.transform.position;
        float OriginalZ = Bezier.gameObject.transform.position.z;
        for (int i = 0; i < Bezier.BezierPoints.Length; i++)
        {
            oldpositions[i] = Bezier.BezierPoints[i].position;
            Vector2 CenterToPoint = (Vector2)Bezier.BezierPoints[i].position - Center;
            float Magnitude = CenterToPoint.magnitude;
            Vector2 Direction = CenterToPoint.normalized;
            // Scales the point's XY distance from the center by a factor between 0.8 and 1; a
            // point 10 units out with a draw of 0.5 lands 9 units out, at the path object's Z.
            Vector2 newRandom = Center + Direction * (Magnitude * Mathf.Lerp(1f - MaxDisplacement, 1f, (float)MapGenRandom.NextDouble()));
            Vector3 FinalPosition = new Vector3(newRandom.x, newRandom.y, OriginalZ);
            Bezier.BezierPoints[i].position = FinalPosition;
        }
        Line.generateMesh(Bezier);

        for(int i = 0; i < Bezier.BezierPoints.Length; i++)
        {
            Bezier.BezierPoints[i].position = oldpositions[i];
        }
    }

    void OnDrawGizmos()
    {
        float OriginalZ = Bezier.gameObject.transform.position.z;
        Vector2 Center = (Vector2)Bezier.gameObject.transform.position;
        foreach (Transform Point in Bezier.BezierPoints)
        {
            Vector2 CenterToPoint = (Vector2)Point.position - Center;
            float Magnitude = CenterToPoint.magnitude;
            Vector2 Direction = CenterToPoint.normalized;
            // Marks the largest inward pull, the 0.8 factor, as a line from each point.
            Vector2 newRandom = Center + Direction * (Magnitude * Mathf.Lerp(1f - MaxDisplacement, 1f, 0f));
            Vector3 FinalPosition = new Vector3(newRandom.x, newRandom.y, OriginalZ);
            Gizmos.DrawLine(Point.position, FinalPosition);
        }
    }
}
