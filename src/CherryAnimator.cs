/*
 * Flies cherry icons along a three-point path, with the start, a middle control point and the end.
 * The path values come from static defaults copied into the base path animator when the object
 * wakes. StartAnimations staggers a number of single animations over time. Each one gets its own
 * copy of the path with a randomly shifted middle point, so the icons spread out instead of
 * following one curve.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CherryAnimator : PathAnimator
{
    private static List<Vector3> pointsStatic = new List<Vector3>()
    {
        Vector3.zero,
        new Vector3(-10.0f, 4.0f, 0.0f),
        new Vector3(0.0f,8.0f,0.0f)
    };

    private static float durationOfEachAnimationStatic = 1.0f;
    private static float durationBetweenStartOfAnimationsStatic = 0.2f;
    private static bool relativeStatic = true;

    /// <summary>
    /// Random offset range for the middle point: the first entry is the x range and the second is
    /// the y range.
    /// </summary>
    private static List<Vector2> middlePointRangesStatic = new List<Vector2>()
    {
        new Vector2(-5.0f,5.0f),
        new Vector2(-5.0f,5.0f)
    };

    private void Awake()
    {
        points = pointsStatic;
        durationOfEachAnimation = durationOfEachAnimationStatic;
        durationBetweenStartOfAnimations = durationBetweenStartOfAnimationsStatic;
        relative = relativeStatic;
        // Loads and instantiates a cherry prefab to act as the template for each flying icon.
        iconTemplate = (GameObject)Instantiate(Resources.Load("Prefabs/LobbyView/Cherry"));
        easingType = Velrilix.Library.Animation.VelrilixAnimEaseType.EaseInOutSin;
    }

    public void SetAnimationEndLocation(Vector3 endPosition)
    {
        // Replaces the third path point, the destination. Call this before StartAnimations so the
        // scheduled animations use it.
        points[2] = endPosition;
    }

    public override void StartAnimations(Action onFinish = null)
    {
        iconTemplate.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        for (int i = 0; i < numberOfAnimations; ++i)
        {
            // Animation i starts after i times the interval. With 0.2 s, animations 0, 1 and 2
            // start at 0, 0.2 and 0.4 s.
            BPTimerController.ScheduleTimer(durationBetweenStartOfAnimations * i, () =>
            {
                List<Vector3> pointsWithRandomness = new List<Vector3>(points);
                // The middle point (-10, 4) becomes x in -15..-5 and y in -1..9. The z value is
                // kept.
                pointsWithRandomness[1] = new Vector3(pointsWithRandomness[1].x + UnityEngine.Random.Range(middlePointRangesStatic[0].x, middlePointRangesStatic[0].y),
                                                    pointsWithRandomness[1].y + UnityEngine.Random.Range(middlePointRangesStatic[1].x, middlePointRangesStatic[1].y),
                                                    pointsWithRandomness[1].z);
                StartAnimation(pointsWithRandomness);
            }, 0, "_timer");
        }
    }
}
