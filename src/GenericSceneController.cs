using UnityEngine;

/// <summary>
/// A grouping of views that can be easily faded in/out based on window controller transitions, 
/// provided as a simple means of having "scene" fading.
/// </summary>
public class GenericSceneController : StackableViewController
{
    public TransitionView[] transitionableViews;

    protected float transitionInTime = 1.2f;
    protected float transitionOutTime = 1.2f;

    /// <summary>
    /// Completion fires after the fixed transition time, not when the views report they have
    /// finished.
    /// </summary>
    public override void TransitionIn(System.Action completion, bool animated)
    {
        TransitionInStart();
        TransitionViewsIn();
        BPTimerController.ScheduleTimer(transitionInTime, () =>
        {
            // during transition, window controller could be closed
            if (this != null)
            {
                TransitionInComplete(completion);
            }
            else
            {
                completion?.Invoke();
            }
        });
    }

    public override void TransitionOut(System.Action completion, bool animated)
    {
        TransitionOutStart();
        TransitionViewsOut();
        BPTimerController.ScheduleTimer(transitionOutTime, () =>
        {
            // during transition, window controller could be closed
            if (this != null)
            {
                TransitionOutComplete(completion);
            }
            else
            {
                completion?.Invoke();
            }
        });
    }

    /// <summary>
    /// Throws if transitionableViews has not been assigned.
    /// </summary>
    public virtual void TransitionViewsIn()
    {
        foreach (TransitionView view in transitionableViews)
        {
            view.TransitionIn(true);
        }
    }

    public virtual void TransitionViewsOut()
    {
        foreach (TransitionView view in transitionableViews)
        {
            view.TransitionOut();
        }
    }
}
