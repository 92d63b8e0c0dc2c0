/*
 * Builds a random treasure trail over a set of child anchor points and draws it as step images
 * along a Bezier curve. Awake gathers the child RectTransforms. GenerateTreasureLine rebuilds that
 * list, drops three points at random, may reverse it and hands it to the BezierController.
 * RenderPath must come after it, because it samples that curve to place and turn eleven steps plus
 * a final cross. AnimateIn then reveals them one at a time, and GetFinalPosition returns the same
 * curve point as the cross.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Core;
using UnityEngine;
using UnityEngine.UI;

public class PiratesPathController : MonoBehaviour
{
    private BezierController Bezier;
    private List<RectTransform> Points = new List<RectTransform>();
    private List<GameObject> Steps = new List<GameObject>();
    private const string StepPrefab = "Prefabs/CollectionView/Pirates/Step";
    private const string CrossString = "Assets/Bundles/Auto/Sprites/Pirates/MapPieces/map-asset_X.png";

    void Awake()
    {
        Points.AddRange(GetComponentsInChildren<RectTransform>());
        // GetComponentsInChildren also returns this object's own RectTransform, so it is removed
        // to keep only the child anchors.
        Points.Remove(this.GetRectTransform());
        Bezier = GetComponent<BezierController>();
    }

    //pick 6 points on the map to trace.
    public void GenerateTreasureLine(System.Random _random)
    {
        Reset();

        for (int i = 0; i < 3; i++)
        {
            // Each removal shrinks Points, so the next index is drawn from the reduced count.
            int _index = _random.Next(0, Points.Count);
            Points.RemoveAt(_index);
        }

        // Reversing swaps which anchor the trail starts from, while the cross always sits near
        // curve parameter 1.
        if (_random.NextDouble() > 0.5)
        {
            Points.Reverse();
        }

        Bezier.BezierPoints = Points.ToArray();
    }

    public Vector3 GetFinalPosition()
    {
        return Bezier.GetPointOnLine(0.99f);
    }

    public void RenderPath()
    {
        // Steps sit at progress 0, 1/11 and so on up to 10/11, so none lands on the end point used
        // by the cross.
        var stepCount = 11;
        var stepProgress = 1.0f / stepCount;

        for (int i = 0; i < stepCount; i++)
        {
            var progress = stepProgress * i;
            var step = (GameObject)Instantiate(Resources.Load(StepPrefab));
            step.GetRectTransform().SetParent(this.transform.parent);

            step.transform.position = Bezier.GetPointOnLine(progress);
            step.transform.localScale = Vector3.one * 0.35f;

            // Point plus velocity minus point leaves only the velocity, which is the curve's
            // tangent direction here.
            var velocity = Bezier.GetPointOnLine(progress) + Bezier.GetVelocityOnLine(progress) - Bezier.GetPointOnLine(progress);
            velocity.Normalize();
            // Atan2(x, -y) in degrees, plus 90, turns the step to follow the tangent. For a
            // tangent along +x this gives 90 + 90 = 180 degrees.
            float rotation = Mathf.Atan2(velocity.x, -velocity.y) * 180.0f / Mathf.PI;
            step.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation + 90.0f));

            Steps.Add(step);
        }

        var cross = (GameObject)Instantiate(Resources.Load(StepPrefab));
        cross.GetRectTransform().SetParent(this.transform.parent);
        // Uses 0.99 like GetFinalPosition, so that method reports where the cross sits.
        cross.transform.position = Bezier.GetPointOnLine(0.99f);
        cross.transform.localScale = Vector3.one;
        cross.GetComponent<BPDynamicImage>().SetBaseSprite(CrossString);
        Steps.Add(cross);

        //hide the steps initially.
        foreach (var step in Steps)
        {
            step.GetComponent<BPDynamicImage>().image.color = Color.clear;
        }

        VelrilixSubroutineController.StartCoroutine(AnimateIn());
    }

    IEnumerator AnimateIn()
    {
        // Because durationDelta is 0, every wait stays at 0.16 s, and the eleven steps and the
        // cross appear over about 1.9 s.
        float longestDuration = 0.16f;
        float durationDelta = 0f;

        for (int i = 0; i < Steps.Count; i++)
        {
            var delay = new VelrilixDelay(longestDuration);
            while (delay.Run()) { yield return null; }

            longestDuration -= durationDelta;

            Steps[i].GetComponent<BPDynamicImage>().image.color = Color.white;
        }
    }

    void Reset()
    {
        // Only coroutines started on this component stop here; AnimateIn runs on
        // VelrilixSubroutineController.
        this.StopAllCoroutines();
        Points.Clear();
        Points.AddRange(GetComponentsInChildren<RectTransform>());
        Points.Remove(this.GetRectTransform());

        // Leaves the curve with six empty slots until GenerateTreasureLine assigns the new points.
        Bezier.BezierPoints = new RectTransform[6];

        //remove the old steps.
        for (int i = 0; i < Steps.Count; i++)
        {
            // Steps are parented to this object's parent, not to this object, so they are
            // destroyed one by one here.
            GameObject.Destroy(Steps[i].gameObject);
        }
        Steps.Clear();
    }
}
