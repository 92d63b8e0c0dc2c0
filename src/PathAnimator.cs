/*
 * Spawns copies of a template object under the scene canvas and moves each along a list of points,
 * destroying it when the move ends. StartAnimations staggers a number of single runs with the
 * timer controller and can fire one callback after a fixed total delay. StartAnimation and
 * StartAnimationBezier each run one copy, along a point path or a three-point curve. PrepareObject
 * does the cloning and placement that both single-run methods share.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Library.Animation;
using UnityEngine;

public class PathAnimator : MonoBehaviour {
    public int numberOfAnimations = 1;
    public float durationOfEachAnimation = 1f;
    public float durationBetweenStartOfAnimations = 0.1f;

    private GameObject _iconTemplate;
    
    public GameObject iconTemplate
    {
        get
        {
            return _iconTemplate;
        }
        set
        {
            // Setting the template deactivates it, so only the clones, activated when a run
            // starts, are visible.
            _iconTemplate = value;
            _iconTemplate.SetActive(false);
        }
    }
    
    public Vector3 startPoint;
    public List<Vector3> points;
    public bool relative;
    public VelrilixAnimEaseType easingType;
    
    protected virtual GameObject StartAnimation(List<Vector3> points = null, System.Action completion = null)
    {
        if (points == null)
        {
            points = new List<Vector3>(this.points); // Make a copy so points won't be shared for future animations
        }
        // An empty path spawns nothing and returns null.
        if (points.Count == 0) { return null; }

        GameObject icon = PrepareObject();
        icon.SetActive(true);

        VelrilixAnim.Get().TranslatePath(icon,
            points, 
            durationOfEachAnimation, 
            () =>
        {
            if (completion != null) { completion(); }
            Destroy(icon);
        }, 0f, easingType, null);

        return icon;
    }
    
    protected virtual GameObject StartAnimationBezier(List<Vector3> points, System.Action completion)
    {
        if (points == null)
        {
            points = new List<Vector3>(this.points); // Make a copy so points won't be shared for future animations
        }
        // Anything but exactly three points is logged and returns null without spawning.
        if (points.Count != 3) { Debug.Log("Trying to Start Bezier Animation with !3 points"); return null; }

        GameObject icon = PrepareObject();
        icon.SetActive(true);

        VelrilixAnim.Get().TranslatePathBezier(icon, points[0], points[1], points[2], durationOfEachAnimation, () => {
            if (completion != null) { completion(); }
            Destroy(icon);
        }, 0f, easingType, null);

        return icon;
    }
    
    public virtual void StartAnimations(System.Action onFinish = null)
    {
        for (int i = 0; i < numberOfAnimations; i++)
        {
            // Start times are i times the gap; e.g. 3 runs with a 0.1 gap start at 0, 0.1 and 0.2
            // seconds.
            BPTimerController.ScheduleTimer(durationBetweenStartOfAnimations * i, () =>
            {
                StartAnimation();
            }, 0f, "_timer");
        }

        if (onFinish != null)
        {
            // The finish delay is (gap + duration) times the count; with the numbers above and a 1
            // second duration that is 3.3 seconds, while the last run ends at 1.2.
            BPTimerController.ScheduleTimer((durationBetweenStartOfAnimations + durationOfEachAnimation) * numberOfAnimations, () =>
            {
                onFinish();
            }, 0f, "_timer");
        }
    }
    
    protected virtual GameObject PrepareObject()
    {
        GameObject icon = Instantiate(iconTemplate);
        // Parented without keeping world position, so the clone takes the template's local
        // placement under the canvas; only in relative mode is it then moved to startPoint.
        icon.GetRectTransform().SetParent(CasualSceneManager.GetCanvas().transform, false);
        if (relative)
        {
            icon.transform.position = startPoint;
        }
        icon.SetActive(true);
        return icon;
    }
}
