/*
 * State watcher that animates instead of simply toggling. When the item moves between this
 * watcher's states and a partner set of states, the object squashes vertically out or grows back
 * in. Awake records the full scale. AnimateOut flattens the y scale to 0 and then deactivates the
 * object, unless an AnimateIn has started in the meantime. AnimateIn always starts from the
 * flattened scale.
 */
using Velrilix.Library.Animation;
using UnityEngine;

public class DauberListViewAnimatedStateWatcher : DauberListViewStateWatcher
{
    public DauberListViewItem.State[] partnerState;

    protected float backgroundRadius;

    private static float AnimationDuration = 0.4f;

    /// <summary>
    /// Full scale captured in Awake; each animation runs between this value and outScale.
    /// </summary>
    private Vector3 inScale;
    /// <summary>
    /// Set by AnimateIn and cleared when it finishes, so a pending AnimateOut completion does not
    /// deactivate a growing object.
    /// </summary>
    private bool animatingIn;

    /// <summary>
    /// Keeps the x scale and flattens y to 0, with z fixed at 1.
    /// </summary>
    private Vector3 outScale
    {
        get { return new Vector3(inScale.x, 0f, 1f); }
    }

    void Awake()
    {
        this.inScale = transform.localScale;
        this.backgroundRadius = this.GetRectTransform().rect.height;
    }

    public virtual void AnimateIn(float duration, float delay = 0f)
    {
        this.animatingIn = true;

        // Snaps flat first, so the grow always starts from the collapsed scale wherever the object
        // currently is.
        transform.localScale = outScale;
        VelrilixAnim.Get().Scale(
            gameObject,
            gameObject.transform.localScale,
            inScale,
            duration,
            () => animatingIn = false,
            delay,
            VelrilixAnimEaseType.EaseOutQuad);
    }

    public virtual void AnimateOut(float duration, float delay = 0f)
    {
        transform.localScale = inScale;
        VelrilixAnim.Get().Scale(
            gameObject,
            gameObject.transform.localScale,
            outScale,
            duration,
                () =>
                {
                    // Deactivates only if no AnimateIn started after this out-animation began.
                    if (!this.animatingIn) this.gameObject.SetActive(false);
                },
            delay,
            VelrilixAnimEaseType.EaseInQuad);
    }

    public override void OnStateChanged(DauberListViewItem.State state, DauberListViewItem.State oldState)
    {
        bool showObject = false;
        bool wasShowingObject = false;
        bool showObjectPartner = false;
        bool wasShowingObjectPartner = false;

        // else-if means an entry equal to the new state is never also counted as the old one;
        // other entries may match oldState.
        foreach (DauberListViewItem.State s in showForState)
        {
            if (s == state)
            {
                showObject = true;
            }
            else if (s == oldState)
            {
                wasShowingObject = true;
            }
        }

        foreach (DauberListViewItem.State s in partnerState)
        {
            if (s == state)
            { 
                showObjectPartner = true;
            }
            else if (s == oldState)
            {
                wasShowingObjectPartner = true;
            }
        }

        // Example: moving from a partner state into one of this watcher's states activates the
        // object and grows it over 0.2 s after a 0.2 s delay, while the partner collapses during
        // that delay.
        if (showObject)
        {
            gameObject.SetActive(true);
            if (wasShowingObjectPartner)
            {
                AnimateIn(AnimationDuration / 2f, AnimationDuration / 2f);
            }
        }
        else if (showObjectPartner && wasShowingObject)
        {
            // Leaving for a partner state collapses the object over 0.2 s; the completion callback
            // deactivates it.
            AnimateOut(AnimationDuration / 2f); // no delay
        }
        else
        {
            // Every other transition hides the object at once, with no animation.
            gameObject.SetActive(false);
        }
    }
}
